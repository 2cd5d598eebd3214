/*
 * Gives newly placed objects a random yaw, but not while loading or building.
 */
using UnityEngine;

public class randomOrientationScript : MonoBehaviour {


	public bool occasionallyUpset = true;
	// Use this for initialization
	void Start () {
		if (!gameData.Instance.isLoading && !gameData.Instance.isBuilding) {
			transform.RotateAround(Vector3.up, Random.Range(0,360));
			// The integer range excludes 6, so this hits about one time in six; the body turns
			// physical, shifts -0.2 to 0.18 sideways and 0 to 0.9 up, then tips over.
			if (occasionallyUpset && Random.Range(0,6) == 1) {
				GetComponent<Rigidbody>().isKinematic = false;
                transform.Translate(Random.Range(-10, 10 ) / 50.0f, Random.Range(0,10) / 10.0f, Random.Range(-10, 10)/50.0f);
				transform.RotateAround(Vector3.forward, Random.Range(0,360));
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
