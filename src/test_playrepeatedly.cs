using UnityEngine;

public class test_playrepeatedly : MonoBehaviour {

	public float interval = 1;
	float timer = 0;


	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (timer > interval) {
			timer = 0;
			// Needs a multiSoundScript on the same object. The timer resets to zero, so the
			// overshoot is dropped and the period is slightly longer than interval.
			this.GetComponent<multiSoundScript>().Play();
		}
	}
}
