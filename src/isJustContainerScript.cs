using UnityEngine;

/// <summary>
/// Has no behaviour; other code may check for its presence.
/// </summary>
public class isJustContainerScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}
}
