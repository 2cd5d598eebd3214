/*
 * Assigns mat to the Collider returned by GetComponent on this object and on each descendant,
 * walking the hierarchy recursively in Start.
 */
using UnityEngine;

public class setPhysicMaterialScript : MonoBehaviour {

	public PhysicMaterial mat;

	// Use this for initialization
	void Start () {
		setPhysicMaterial (gameObject);
	}

	void setPhysicMaterial(GameObject g) {
		if (g.GetComponent<Collider>()) {
			g.GetComponent<Collider>().material=mat;
		}
		for (int i=0;i<g.transform.GetChildCount();i++) {
			setPhysicMaterial (g.transform.GetChild(i).gameObject);
		}
	}

}
