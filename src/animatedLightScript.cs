using UnityEngine;

// simple animated light: rocks out some specified brightness over the course of the animation curve
public class animatedLightScript : MonoBehaviour {
	public AnimationCurve intensity ;
	public bool loop ;
	
	/// <summary>
	/// Seconds since start; with loop on it wraps into 0..1, so the curve should span one second.
	/// </summary>
	protected float time ;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime ;
		if (loop) {
			time = time % 1 ;
		}
		GetComponent<Light>().intensity = intensity.Evaluate(time) ;
	}
}
