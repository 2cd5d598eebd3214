using UnityEngine;

public class rareObjectScript : MonoBehaviour {

	/// <summary>
	/// Read elsewhere; this script does nothing on its own.
	/// </summary>
	public int max_objects = 1;

	// Use this for initialization
	void Start () {

	}

}
