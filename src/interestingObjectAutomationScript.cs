using UnityEngine;

//this script automates certain features of the interestingObjectScript including
//updating isMoving
//making static noises

public class interestingObjectAutomationScript : MonoBehaviour {

	protected Vector3 lastposition=Vector3.zero;

	//quick efects
	public bool makesSlightNoiseWhenLit; 
	public bool makesNoiseWhenLit; 
	public bool isVeryBrightWhenLit; 

	public bool burnSoundControl;
	public float shortNoise=0;

	//movement
	public bool automateMovement=true;


	protected interestingObjectScript script;

	// Use this for initialization
	void Start () {
		script=gameObject.GetComponent<interestingObjectScript>();
		lastposition=transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		//movement
		if (automateMovement) {
			// Speed in units per second from this frame's displacement. Above 0.4 counts as
			// moving, above 3 as very fast.
			float movement = (lastposition-transform.position).magnitude/Time.deltaTime;
			script.isMoving=movement>0.4f;
			script.isVeryFast=movement>3f;
			lastposition=transform.position;
		}

		//noise
		if (shortNoise>0) {
			// shortNoise counts down the seconds of forced noise.
			shortNoise-=Time.deltaTime;
			if (shortNoise<=0) {
				// On expiry it jumps to -2, so the next frame clears isNoisy and isBarelyAudible
				// and resets it to 0.
				shortNoise=-2;
			}
			script.isNoisy=true;
		}
		else if (shortNoise<=-1) {
			script.isNoisy=false;
			script.isBarelyAudible=false;
			shortNoise=0;

		}
		// These lit-driven flags are set after the countdown, so when enabled they override it.
		if (makesSlightNoiseWhenLit) {
			script.isBarelyAudible=script.isLit;
		}
		if (makesNoiseWhenLit) {
			script.isNoisy=script.isLit;
		}

		if (isVeryBrightWhenLit) {
			script.isVeryBright=script.isLit;
		}
	}
}
