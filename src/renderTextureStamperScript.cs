/*
 * Renders objects in the layer mask from layers.TEMP_STAMP into a new square render texture. A
 * lazily created singleton on its own GameObject owns a disabled orthographic camera. Stamp
 * positions that camera, renders once and records the texture, so Release or the singleton's
 * destruction frees it.
 */
using UnityEngine;
using System.Collections.Generic;

public class renderTextureStamperScript : MonoBehaviour {

	// singleton
	static renderTextureStamperScript _instance;
	public static renderTextureStamperScript Instance {
		get {
			if (_instance == null) {
				renderTextureStamperScript.Create();
			}
			return _instance;
		}
	}

	Camera cam;
	
	List<RenderTexture> createdTextures;
	
	void OnDestroy () {
	    if(_instance == this)
	    {
	        foreach(RenderTexture r in createdTextures)
			{
				r.Release();
			}
			createdTextures = null;
			_instance = null;
	    }
	}
	
	
	static void Create () {
		GameObject g = new GameObject();
		g.name = "stamper";
		g.AddComponent<renderTextureStamperScript>();
		_instance = g.GetComponent<renderTextureStamperScript>();
		_instance.Initialize();
	}
	
	
	public void Initialize () {
		cam = gameObject.AddComponent<Camera>();
		
		cam.backgroundColor = new Color(256, 256, 256, 0);
		cam.cullingMask = layers.TEMP_STAMP();
		cam.orthographic = true;
		cam.nearClipPlane = 0;
		cam.farClipPlane = 1;
		// Disabled so it renders only when Stamp calls Render, not every frame.
		cam.enabled = false;

		createdTextures = new List<RenderTexture>();
	}


	public void Release (RenderTexture r) {
		createdTextures.Remove(r);
		
		r.Release();
		Object.Destroy(r);

	}
	
	public RenderTexture Stamp (Vector3 pos, Quaternion rot, float renderSize, int resolution, Color cambg) {
		
		RenderTexture r = new RenderTexture(resolution, resolution, 0);
		r.wrapMode = TextureWrapMode.Clamp;
		r.anisoLevel = 0;
		r.Create();
		
		cam.backgroundColor = cambg;
		// Orthographic size is half the view height, so the square texture spans renderSize world
		// units.
		cam.orthographicSize = renderSize/2;
		cam.targetTexture = r;
		
		this.transform.position = pos;
		float translateAmount = .001f * renderSize; // prevents clipping
		// Nudges the camera by 0.1% of renderSize along world X and Z; for renderSize 10 that is
		// 0.01 units on each axis.
		this.transform.Translate(translateAmount, 0, translateAmount, Space.World);
		this.transform.rotation = rot;
		
		cam.enabled = true;
		cam.Render();
		cam.enabled = false;

		createdTextures.Add(r);
		
		return r;
	}

}
