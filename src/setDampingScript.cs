/*
 * Applies drag and angularDrag to every Rigidbody on this object and its descendants, recursing
 * through the hierarchy once in Start.
 */
using UnityEngine;

public class setDampingScript : MonoBehaviour {

	public float drag=0.05f;
	public float angularDrag=0.05f;

	// Use this for initialization
	void Start () {
		setDamping (gameObject);
	}

	void setDamping(GameObject g) {
		if (g.GetComponent<Rigidbody>()) {
			g.GetComponent<Rigidbody>().drag=drag;
			g.GetComponent<Rigidbody>().angularDrag=angularDrag;
		}
		// Recurses into each child even when the current object has no Rigidbody.
		for (int i=0;i<g.transform.GetChildCount();i++) {
			setDamping (g.transform.GetChild(i).gameObject);
		}
	}

}
