/*
 * Holds one GameObject reference, location, and has no behavior of its own.
 */
using UnityEngine;

public class bodyPartIsNowElsewhereScript : MonoBehaviour {

	public GameObject location;

}
