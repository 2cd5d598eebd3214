using UnityEngine;

// this script allows the static environment settings to be defined per-level.
public class changeSceneSettingsScript : MonoBehaviour {
	public Material skybox; //assign this.
	public Color ambientLight; //low number = black. higher number = white ambience
	public bool fog = true;
	public float farClip = 1000;
	
	public static changeSceneSettingsScript activeInstance;
	
	/// <summary>
	/// The settings are applied once on Start, so changing these fields later has no effect on the
	/// scene.
	/// </summary>
	void Start () {
		RenderSettings.fog = fog;
		RenderSettings.skybox = skybox;
		RenderSettings.ambientLight = ambientLight;
		activeInstance = this;
	}
	/// <summary>
	/// Clears the static reference only if it still points to this instance, so a newer instance
	/// stays registered.
	/// </summary>
	void OnDestroy(){
		if(activeInstance == this){
			activeInstance = null;
		}
	}
}
