/*
 * Registers a listener with multiSoundManager. The primary keeps its layer at the world origin.
 * Every other listener shifts its inner layer by its own negated position and turns its outer
 * layer by the primary's rotation times its own inverse. Sounds near that listener are therefore
 * heard as if the primary stood in its place.
 */
using UnityEngine;

public class multiListenerScript : MonoBehaviour {
	[System.NonSerialized]
	public bool isPrimary = false;
	[System.NonSerialized]
	public GameObject outerContainer;
	[System.NonSerialized]
	public GameObject innerContainer;
	void Start() {
		multiSoundManager.Instance.addListener(this);
		// Runs once at start so the containers are placed before the first frame.
		Update();
	}
	void OnDestroy() {
		multiSoundManager.Instance.removeListener(this);
	}
	void Update() {
		if (isPrimary) {
			// set the global position
			outerContainer.transform.position = Vector3.zero;
			outerContainer.transform.rotation = Quaternion.identity;
		} else if (gameObject) {
			multiListenerScript primary = multiSoundManager.Instance.getPrimary();
			innerContainer.transform.localPosition = -transform.position;
			outerContainer.transform.rotation = primary.transform.rotation*Quaternion.Inverse(transform.rotation);
		}
	}
}
