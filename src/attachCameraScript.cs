/*
 * Loads a camera prefab from Resources under "cameras/" for the chosen type and instantiates it at
 * this object's position and rotation. It then parents the prefab here and keeps its first child
 * Camera in cam. Load acts at most once, and only when gameData's Oculus flag matches whether type
 * is OCULUS_CAM.
 */
using UnityEngine;

public class attachCameraScript : MonoBehaviour {

	//camera will get attached (or instantiated) on gameobject preferably to own scripting
	[System.NonSerialized]
	public Camera cam;

	public enum CAMERATYPE {PLAYERCAM=0, TITLECAM=1, LOADINGCAM=2, OCULUS_CAM=3};
	public CAMERATYPE type;
	/// <summary>
	/// Indexed by (int)type, so the order must follow CAMERATYPE's values 0 to 3.
	/// </summary>
	private string[] camNames = new string[]{"player_camera","titlescreen_camera","loading_camera", "oculus_camera"};

	private bool loaded=false;

	// Use this for initialization
	void Start () {
		if (!loaded) {
			Load();
		}
	}
	
	public void Load() {
		// Reads as (type==OCULUS_CAM) == OCULUS_MODE. It is true for the Oculus camera in Oculus
		// mode, or for any other camera outside it.
		bool correctType = type==attachCameraScript.CAMERATYPE.OCULUS_CAM == gameData.Instance.OCULUS_MODE;
		if (!loaded && correctType) {
			loaded=true;
			GameObject g = Instantiate(Resources.Load ("cameras/"+camNames[(int)type]),transform.position,transform.rotation) as GameObject;

			g.transform.parent=this.transform;
			cam=g.GetComponentInChildren<Camera>();
		}
		
	}
	
}
