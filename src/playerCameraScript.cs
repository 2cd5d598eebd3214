using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's camera: attachCameraScript loads it under the player, the player's mounts under
/// lookAxis carry its views, and updateCamera places it every frame.
/// </summary>
public class playerCameraScript : MonoBehaviour {

	// 1 to 4; the camera shows layers.VISIBLETOCAM(cameraID): of the per-player UI layers, only this one's.
	public int cameraID;
	public bool intro = true;
	public bool aim;
	public bool lean;
	public bool hideClosePlayer;
	public bool backview;
	public cameraMountScript aimMount;
	public cameraMountScript closeMount;

	private cameraMountScript introMount;
	private List<cameraMountScript> mounts;
	// AdjustMounts can come before the mounts exist (before the player's Start); kept until then.
	private Vector3 pendingOffset = Vector3.zero;
	private Camera cam;
	private Transform lookAxis;
	private playerScript player;
	// Nearer the head than this, the player's own body would fill the view.
	private const float CLOSE = 0.5f;
	// The renderables' own layers, kept while they sit on this camera's hidden layer.
	private Dictionary<GameObject,int> shownLayers = new Dictionary<GameObject,int>();

	public Camera getCamera() {
		// Loads the camera now instead of waiting for attachCameraScript's Start. Load is guarded:
		// only the type that fits the Oculus mode loads, and only once.
		foreach (attachCameraScript attach in GetComponentsInChildren<attachCameraScript>()) {
			attach.Load();
		}
		return GetComponentInChildren<Camera>();
	}

	public void setupCameraMounts() {
		cam = getCamera();
		player = GetComponent<playerScript>();
		lookAxis = transform.Find("lookAxis");
		// Found under lookAxis, or made there where the prefab has none (over the shoulder, in front
		// looking back); there they turn with the player's look.
		closeMount = findOrMakeMount("closeMount", new Vector3(0.4f, 0.25f, -1.2f), Quaternion.identity);
		introMount = findOrMakeMount("introMount", new Vector3(0, 0, 1.5f), Quaternion.Euler(0, 180, 0));
		mounts = new List<cameraMountScript>() {closeMount, introMount};
		AdjustMounts(Vector3.zero); // applies what was asked before the mounts existed
	}

	private cameraMountScript findOrMakeMount(string name, Vector3 position, Quaternion rotation) {
		Transform mount = lookAxis.Find(name);
		if (mount == null) {
			mount = new GameObject(name).transform;
			mount.parent = lookAxis;
			mount.localPosition = position;
			mount.localRotation = rotation;
			mount.gameObject.AddComponent<cameraMountScript>();
		}
		return mount.GetComponent<cameraMountScript>();
	}

	/// <summary>
	/// Moves every mount by offset along its own axes, so a negative z moves each view back.
	/// </summary>
	public void AdjustMounts(Vector3 offset) {
		pendingOffset += offset;
		if (mounts == null) {
			return;
		}
		foreach (cameraMountScript mount in mounts) {
			mount.transform.Translate(pendingOffset, Space.Self);
		}
		pendingOffset = Vector3.zero;
	}

	public void updateCamera(bool intro) {
		cam.cullingMask = layers.VISIBLETOCAM(cameraID);

		cameraMountScript mount = closeMount;
		if (aim) {
			mount = aimMount;
		}
		cameraMountScript roomMount = null;
		if (backview) {
			// The death view, from the room camera behind the body; none on a floor without them.
			roomMount = roomCamMountManager.Instance.getClosest(transform);
			if (roomMount) {
				mount = roomMount;
			}
		}
		if (intro) {
			mount = introMount;
		}
		cam.transform.position = mount.transform.position;
		cam.transform.rotation = mount.transform.rotation;
		if (mount == roomMount) {
			cam.transform.LookAt(transform.position);
		}

		// Close to the head, the body goes on layer cameraID+9, the bit of layers.CAMHIDDEN(cameraID):
		// only this camera leaves it out, so the other players still see it.
		bool hide = hideClosePlayer && (cam.transform.position - lookAxis.position).magnitude < CLOSE;
		foreach (GameObject g in player.renderables) {
			if (hide && !shownLayers.ContainsKey(g)) {
				shownLayers[g] = g.layer;
				g.layer = cameraID + 9;
			} else if (!hide && shownLayers.ContainsKey(g)) {
				g.layer = shownLayers[g];
				shownLayers.Remove(g);
			}
		}
	}
}
