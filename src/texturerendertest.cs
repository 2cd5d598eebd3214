/*
 * Setting go pauses the editor once, after first creating the stamper singleton through its
 * Instance getter.
 */
using UnityEngine;

public class texturerendertest : MonoBehaviour {

	public GameObject objectToTexture;
	public float texsize = 1.5f;
	Camera cam;

	public bool go;
	
	
	void Update () {
		
		if (go && renderTextureStamperScript.Instance != null) {
			go = false;
			Debug.Break();
		}
	}
}
