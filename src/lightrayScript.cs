/*
 * Keeps a ray's length matched to what it hits. Each frame it casts up to 100 units forward and
 * sets the Z scale to the distance over ten, so an unblocked ray gets a scale of 10.
 */
using UnityEngine;

public class lightrayScript : MonoBehaviour {
	
	public void updateColor(Color c) { //colored rays, different from their light source
		LineRenderer l = gameObject.GetComponent<LineRenderer>();
		l.material.SetColor("_TintColor", c);
	}
	
	 public void updateLength() {
		Vector3 desiredpos = transform.position + transform.rotation*(new Vector3(0,0,100));
		RaycastHit hit;
		
		Vector3 diff = desiredpos - transform.position;
		float nextLength = 100.0f;
		// The | 1 adds Unity's Default layer (layer 0) to the mask.
		if(Physics.Raycast(transform.position, diff, out hit, diff.magnitude, layers.COLLIDERS() | 1)) {
				nextLength = (transform.position - hit.point).magnitude;
		} 
		transform.localScale = new Vector3(1,1,nextLength/10.0f);
	}
	
	public void Update() {
		updateLength();
	}
}
