using UnityEngine;

public class setCentreOfMass : MonoBehaviour {


	public Vector3 center = new Vector3(0,0,0);


	// Use this for initialization
	void Start () {
		// center is in the Rigidbody's local space. A Rigidbody must be on this object.
		GetComponent<Rigidbody>().centerOfMass=center;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
