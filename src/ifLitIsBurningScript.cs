using UnityEngine;

/// <summary>
/// Update only logs a message with this object's name, every frame.
/// </summary>
public class ifLitIsBurningScript : MonoBehaviour {

	interestingObjectScript i;
	whenStruckScript w;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        Debug.Log("remove references to this code it is depreciated"+ gameObject.name  );
    }
}
