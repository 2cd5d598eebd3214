using UnityEngine;

/// <summary>
/// Empty behaviour; it only marks an object and carries no logic yet.
/// </summary>
public class filamentRuneScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
