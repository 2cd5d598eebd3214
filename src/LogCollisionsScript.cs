/*
 * Logs every trigger and collision this object enters or leaves, naming both objects. Each frame
 * it also logs the rigidbody position while the body is not kinematic; messages starting with
 * "tobject" come from triggers.
 */
using UnityEngine;

public class LogCollisionsScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider c) {
		Debug.Log("tobject " + gameObject.name + " has struck " + c.gameObject.name);
	}

	void OnTriggerExit(Collider c) {
		Debug.Log("tobject " + gameObject.name + " has left " + c.gameObject.name);
	}

	void OnCollisionEnter(Collision c) {
		Debug.Log("object " + gameObject.name + " has struck " + c.collider.gameObject.name);
	}

	void OnCollisionExit(Collision c) {
		Debug.Log("object " + gameObject.name + " has left " + c.collider.gameObject.name);
	}

	
	// Update is called once per frame
	void Update () {
		// A Rigidbody must be attached, since it is fetched here every frame.
		if(!gameObject.GetComponent<Rigidbody>().isKinematic) {
			Debug.Log("active " + gameObject.GetComponent<Rigidbody>().position);
		}
	
	}
}
