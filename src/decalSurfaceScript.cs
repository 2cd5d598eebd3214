/*
 * Paints red marks into a 256×256 decal texture over a child mesh. Start creates the transparent
 * texture, switches Bumped Specular materials to a decal shader that samples it, and writes uv2
 * from each vertex's place inside the mesh bounds. draw maps a world point the same way to one
 * pixel.
 */
using UnityEngine;
using System;

public class decalSurfaceScript : MonoBehaviour {

	private Texture2D tex;
	private int texsize = 256;

	// Use this for initialization
	void Start () {
		initialize ();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void draw(Vector3 pos) {
		if (tex) {
			MeshRenderer r = gameObject.GetComponentInChildren<MeshRenderer>();
			Mesh m = r.gameObject.GetComponent<MeshFilter> ().mesh;
			
			// The point is made local with w=1 and scaled to 0..1 inside the bounds. It is then
			// transformed with w=0, which applies rotation and scale without translation, as
			// initialize does.
			Vector3 v = r.gameObject.transform.worldToLocalMatrix * new Vector4 (pos.x, pos.y, pos.z, 1);
			v -= m.bounds.min;
			Vector3 size = m.bounds.max - m.bounds.min;
			v.x /= size.x;
			v.y /= size.y;
			v.z /= size.z;
			v = r.gameObject.transform.localToWorldMatrix * v;
			
			tex.SetPixel ((int)Mathf.Floor (v.x * texsize), (int)Mathf.Floor (v.z * texsize), Color.red);
			tex.Apply ();
		}
	}

	private void initialize() {
		MeshRenderer r = gameObject.GetComponentInChildren<MeshRenderer>();
		Mesh m = r.gameObject.GetComponent<MeshFilter> ().mesh;
		
		Vector2[] U = m.uv;
		Vector3[] V = m.vertices;

		if (!tex) {
			tex = new Texture2D (texsize,texsize, TextureFormat.ARGB32, true);
			for (int i=0; i<texsize; i++) {
				for (int j=0; j<texsize; j++) {
					tex.SetPixel(i,j,new Color(0,0,0,0));
				}
			}
			tex.Apply ();
		}
		
		// Renderer.materials returns instance copies, so the edited array is assigned back.
		Material[] mats = r.materials;
		for (int i=0; i<mats.Length; i++) {
			if (mats[i].shader.name.Contains("Bumped Specular")) {
				mats[i].shader = Shader.Find("Quarora/Bumped Specular Decal");
				mats[i].SetTexture("_DecalTex",tex);
			}
		}
		r.materials = mats;

		for (int i=0; i<U.Length; i++) {
			Vector3 v = V[i];
			v -= m.bounds.min;
			Vector3 size = m.bounds.max - m.bounds.min;
			v.x /= size.x;
			v.y /= size.y;
			v.z /= size.z;
			v = r.gameObject.transform.localToWorldMatrix * v;
			
			U[i].x = v.x;
			U[i].y = v.z;
		}

		m.uv2 = U;
	}
}
