/*
 * Each frame pushes the Rigidbody along direction, rotated into this object's frame and scaled by
 * pattern. The curve is sampled at a time that wraps every repeatAfter seconds. While the body
 * sleeps, forceIfStatic replaces force.
 */
using UnityEngine;

public class occasionalImpulseScript : MonoBehaviour {

	public AnimationCurve pattern;
	public Vector3 direction;
	private float time;
	public float forcepos;
	public float force=1;
	public float forceIfStatic=2;
	public float repeatAfter=1;

	// Use this for initialization
	void Start () {
		time=0;
	}
	
	// Update is called once per frame
	void Update () {
		time+=Time.deltaTime;
		// With repeatAfter 1, a time of 2.3 samples the curve at 0.3. A repeatAfter of zero or
		// less samples the raw elapsed time.
		float pos= repeatAfter>0f ? (time%repeatAfter) : time;
		forcepos=pos;
		Vector3 dir = transform.rotation*direction*pattern.Evaluate(pos)*force;
		if (GetComponent<Rigidbody>().IsSleeping ()) dir=transform.rotation*direction*pattern.Evaluate(pos)*forceIfStatic;
		GetComponent<Rigidbody>().AddForce (dir);
	}
}
