using UnityEngine;

public class physicsDebugScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnDrawGizmos() {
		// Only tests for a Rigidbody. The branch is empty.
		if(GetComponent<Rigidbody>()) {
		}
	}
}
