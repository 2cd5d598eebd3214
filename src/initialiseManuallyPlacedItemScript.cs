using UnityEngine;

public class initialiseManuallyPlacedItemScript : MonoBehaviour {

	//this script automatically initializes the save script
	public saveItemScript.TYPE t;
	public string resourceLocation;

    // Use this for initialization
    void Start() {
        // Needs a saveItemScript on the same object and passes it the type and resource path set
        // here.
        GetComponent<saveItemScript>().initialize(t,resourceLocation);
	}
	
}
