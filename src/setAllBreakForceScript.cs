/*
 * Sets breakForce and breakTorque on every Joint on this object and its descendants. Start applies
 * the inspector values, which default to infinity so joints never break.
 */
using UnityEngine;

public class setAllBreakForceScript : MonoBehaviour {

	public float force=Mathf.Infinity;
	public float torque=Mathf.Infinity;

	// Use this for initialization
	void Start () {
		setBreakForces (force,torque);
	}
	
	public void setBreakForces(float _force, float _torque) {
		Joint[] joints= gameObject.transform.GetComponentsInChildren<Joint>();
		foreach(Joint joint in joints) {
			joint.breakForce=_force;
			joint.breakTorque=_torque;
		}
	}
	
}
