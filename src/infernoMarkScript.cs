/*
 * Plays a whistle whose volume rises over four seconds and pitch over five. It then switches on
 * the toggleEffectScript, stops the sound and parks the timer at -1, so nothing repeats.
 */
using UnityEngine;

public class infernoMarkScript : MonoBehaviour {

	private float timer;
	
	private SoundScript whistle;
	
	// Use this for initialization
	void Start () {
		whistle = SoundScript.getAttached("WHISTLE", gameObject);
		whistle.Play();
	}
	
	// Update is called once per frame
	void Update () {
		if(timer >= 0) {
			timer += Time.deltaTime;
		}
		if(timer > 5) {
			GetComponent<toggleEffectScript>().on = true;
			whistle.Stop();
			timer = -1;
		} else if(timer >= 0) {
			
			whistle.volume = 0.2f*Mathf.Clamp01(timer/4.0f);
			whistle.pitch = 0.2f + (Mathf.Clamp01(timer/5.0f));
		}
	}
}
