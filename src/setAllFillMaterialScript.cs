/*
 * Recursively walks the whole hierarchy below this object and gives every severable joint it finds
 * the same fill material.
 */
using UnityEngine;

public class setAllFillMaterialScript : MonoBehaviour {

	public Material fillMaterial;

	// Use this for initialization
	void Start () {
		setFillMaterial (gameObject, fillMaterial);
	}

	void setFillMaterial(GameObject g, Material mat)
	{
		severableDollJointScript sd = g.GetComponent<severableDollJointScript> ();
		if (sd) {
			sd.fillMaterial = mat;
		}
		foreach(Transform t in g.transform)
		{
			setFillMaterial (t.gameObject, mat);
		}
	}
	
}
