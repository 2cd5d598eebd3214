using UnityEngine;

/// <summary>
/// Requires a CharacterJoint on the same object. Its methods are empty.
/// </summary>
[RequireComponent(typeof(CharacterJoint))]
public class EnhanceCharacterJoint : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
