/*
 * Darkens each material on this object's mesh and skinned mesh renderers toward black while a
 * child isFlammableScript is lit. That script's burningTimer drives the blend. Start stores the
 * materials and their starting colors in two parallel lists, which Update walks by the same index.
 */
using UnityEngine;
using System.Collections.Generic;

public class burningDarkensMaterialsScript : MonoBehaviour {

	List<Material> materials;
	List<Color> originalColors;
	isFlammableScript f;
	/// <summary>
	/// At 1/6 per second the blend reaches max after about 5.9 seconds of burning (0.98 / (1/6) =
	/// 5.88).
	/// </summary>
	float speed=1f/6f;
	float max=0.98f;

	// Use this for initialization
	void Start () {
		f=GetComponentInChildren<isFlammableScript>();
		materials=new List<Material>();
		originalColors=new List<Color>();
		SkinnedMeshRenderer[] renderers=GetComponentsInChildren<SkinnedMeshRenderer>();
		MeshRenderer[] meshes=GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer renderer in meshes) {
			foreach (Material mat in renderer.materials) {
				if (mat!=null) {
					materials.Add (mat);
					originalColors.Add (mat.color);
				}
			}
		}
		foreach (SkinnedMeshRenderer renderer in renderers) {
			foreach (Material mat in renderer.materials) {
				if (mat!=null) {
					materials.Add (mat);
					originalColors.Add (mat.color);

				}
			}
		}


	}

	void Update() {
		if (f!=null && f.isLit) {
			for (int i=0;i<materials.Count; i++) {
				// Once burningTimer*speed reaches max, the last color set stays, so materials end
				// just short of pure black rather than at it.
				if (f.burningTimer*speed<max)
				materials[i].color=Color.Lerp(originalColors[i],Color.black,Mathf.Clamp(f.burningTimer*speed,0f,max));
			}
		}
	}
	
}
