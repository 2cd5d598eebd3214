using UnityEngine;

public class enablePhysicsWhenStruckScript : MonoBehaviour {

	//this script will enable physics when struck
	//if it was disabled when spawned
	public bool enable;
	/// <summary>
	/// enablePhysics is refused until this counts down to zero.
	/// </summary>
	public float holdingPeriod;

	/// <summary>
	/// Starts true so that the disablePhysics call in Start actually runs.
	/// </summary>
	private bool enabled=true;

	// Use this for initialization
	void Start () {
		disablePhysics();
	}
	
	// Update is called once per frame
	void Update () {
		if (enable) {
			enablePhysics(Vector3.zero);
			enable=false;
		}
		if (holdingPeriod>0) holdingPeriod-=Time.deltaTime;
	}

	public bool isRendered(GameObject g) {
		return (g.GetComponent<SkinnedMeshRenderer>() || g.GetComponent<MeshRenderer>());
	}

	public void enablePhysics(Vector3 velocity) {
		// Runs at most once per disable. It acts only once holdingPeriod has reached zero.
		if (!enabled && holdingPeriod<=0) {
			enabled=true;
			Collider[] colliders=gameObject.transform.GetComponentsInChildren<Collider>();
			foreach (Collider collider in colliders) {
				// Only unrendered colliders on the animated skeleton layer change: they become
				// non-kinematic, get the given velocity and move to the dynamic layer.
				// disablePhysics reverses exactly this set.
				if (!isRendered(collider.gameObject) && collider.gameObject.layer==layers.ID_ANIMATEDSKELETONS()) {
					// Each such collider needs its own Rigidbody.
					collider.GetComponent<Rigidbody>().isKinematic=false;
					collider.GetComponent<Rigidbody>().velocity=velocity;
                    collider.gameObject.layer=layers.ID_DYNAMICCOLLIDERS();
                }
			}
		}
	}
	
	public void disablePhysics() {
		if (enabled) {
			enabled=false;
			Collider[] colliders=gameObject.transform.GetComponentsInChildren<Collider>();
			foreach (Collider collider in colliders) {
                if (!isRendered(collider.gameObject) && collider.gameObject.layer == layers.ID_DYNAMICCOLLIDERS())
                {
					collider.GetComponent<Rigidbody>().isKinematic=true;
					collider.gameObject.layer=layers.ID_ANIMATEDSKELETONS();
				}
			}
		}
	}
}
