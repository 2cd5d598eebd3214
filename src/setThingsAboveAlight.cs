using UnityEngine;

public class setThingsAboveAlight : MonoBehaviour {

	protected whenStruckScript s = null;
	protected float timer= 0.0f;
	public float deadZone = 0.1f;
	public float length = 0.5f;
	
	// Use this for initialization
	void Start () {
		s = GetComponent<whenStruckScript> ();
		timer = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
        // Logs every frame while attached.
        Debug.Log("remove references to this code it is depreciated" + gameObject.name);
	}
}
