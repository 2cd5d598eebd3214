using UnityEngine;

// this component makes its owner always have its forward vector pointing forward on the horizontal plane
[ExecuteInEditMode]
public class alwaysUpScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Flattens forward onto the horizontal plane; if it points straight up or down, tmp is
		// zero and LookAt has no direction to use.
		Vector3 tmp = transform.rotation * Vector3.forward ;
		tmp.y = 0 ;
		transform.LookAt(transform.position + tmp) ;
	}
}
