using UnityEngine;

public class sleepOnStartScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Lets props rest until something disturbs them.
		GetComponent<Rigidbody>().Sleep();
	}
	
	
}
