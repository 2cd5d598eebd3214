using UnityEngine;

public class placedItemCheckerScript : MonoBehaviour {

	Vector3 originalPosition;
	float timer;
	bool delayedKinematicDisable;

	// Use this for initialization
	void Start () {
		originalPosition = transform.position;
		// A dynamic body is held kinematic for 0.2 s after Start so it does not fall at the moment
		// it is placed, and then released.
		if(GetComponent<Rigidbody>() && GetComponent<Rigidbody>().isKinematic == false) { //NB because of the complications of forcing them into 'useGravity' note that kinematic must be disabled after being enabled for a while, and therefore setActive shouldn't be used on the object afterwards
			delayedKinematicDisable = true;
			GetComponent<Rigidbody>().isKinematic = true;
		}
	}

	void Update () {
		timer += Time.deltaTime;
		if(delayedKinematicDisable && timer > 0.2f) {
			GetComponent<Rigidbody>().isKinematic = false;
			// The body is woken so physics moves it straight away after release.
			GetComponent<Rigidbody>().WakeUp();
			delayedKinematicDisable = false;
		}
		// Anything that falls below -500 is destroyed.
		if(transform.position.y < -500f) {
			Destroy (gameObject);
		}
	}
}
