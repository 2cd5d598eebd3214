/*
 * Sets the light's intensity from how fast the light moves plus three summed sine waves. Intensity
 * eases toward the target at half a unit per second, so the flame dims when moved quickly and
 * flickers when still.
 */
using UnityEngine;

public class flameLightSourceScript : MonoBehaviour {

public float startIntensity;
private Vector3 lastPosition;
private float instability;
private float power; //power is instability that can be lessened slowly

// Use this for initialization
void Start () {
	startIntensity = GetComponent<Light>().intensity;
	lastPosition = transform.position;
	instability = 0.0f;
	power = 1.0f;
}

// Update is called once per frame
void Update () {
	// This is speed in units per second plus one. For example, 5 units/s gives 6, so instability
	// is (6-3)/4 = 0.75 before the flicker terms, which add at most ±0.6.
	float vel = 1.0f + (lastPosition - transform.position).magnitude/Time.deltaTime;
	lastPosition = transform.position;
	instability = 0.0f;
	if(vel > 3.0) {
		instability = (vel-3.0f)/4.0f;
	}
	
	if(instability < 0) {
		instability = 0;
	}
	
	
	if(instability > 1) {
		instability = 1;
	}
	
	instability += 0.3f*Mathf.Sin(Time.realtimeSinceStartup*5.0f);
	instability += 0.2f*Mathf.Sin(Time.realtimeSinceStartup*9.2f + 19.0f);
	instability += 0.1f*Mathf.Sin(Time.realtimeSinceStartup*7.45f + 643.2f);
	
	float minPower = 1.0f - instability;
	
	if(power < minPower) {
		power = Mathf.Min(minPower, power + Time.deltaTime/2.0f);
	}
	
	if(power > minPower) {
		power = Mathf.Max(minPower, power - Time.deltaTime/2.0f);
	}
	
	GetComponent<Light>().intensity = power*startIntensity;
	

}
}
