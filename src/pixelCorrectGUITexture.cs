/*
 * Each frame, scales this object's GUITexture to its pixel size times scaling on a camera, using
 * the main camera when none is set.
 */
using UnityEngine;

public class pixelCorrectGUITexture : MonoBehaviour {
    public Camera cam;
    public float scaling = 1f;

	// Use this for initialization
	void Start () {
        if (cam == null) {
            cam = Camera.main;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (cam != null) {
            Texture texture = GetComponent<GUITexture>().texture;
            Vector3 scale = new Vector3();
            // A 128-pixel-wide texture on a 1280-pixel camera gives a scale of 0.1.
            scale.x = (1f / cam.pixelWidth) * texture.width * scaling;
            scale.y = (1f / cam.pixelHeight) * texture.height * scaling;
            transform.localScale = scale;
        }
	}
}
