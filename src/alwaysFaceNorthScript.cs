using UnityEngine;

public class alwaysFaceNorthScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Points world forward once at start. Later rotation is not corrected.
		transform.LookAt(transform.position+Vector3.forward) ;
	}

}
