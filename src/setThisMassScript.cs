/*
 * Rescales only this object's own Rigidbody mass so that, read through conversionfactor, it
 * matches set_weight_kgs. It records the measured weight before and after.
 */
using UnityEngine;

public class setThisMassScript : MonoBehaviour {

	public float set_weight_kgs;
	protected float original_measured_kgs;
	protected float final_measured_kgs;
	/// <summary>
	/// Divides mass by 0.05, i.e. multiplies by 20, to get kilograms: a mass of 2 reads as 40 kg.
	/// </summary>
	private float conversionfactor=0.05f;

	// Use this for initialization
	void Start () {
		//find the current mass
		original_measured_kgs=totalMass (gameObject)/conversionfactor;
		//if we want to change it then do so
		if (set_weight_kgs>0f) {
			// With mass 2 (40 kg) and set_weight_kgs 60, the ratio is 1.5, giving mass 3.
			setMassToRatio(gameObject,set_weight_kgs/original_measured_kgs);
		}
		final_measured_kgs=totalMass (gameObject)/conversionfactor;
	}

	float totalMass(GameObject g) {
		float mass=0f;
		if (g.GetComponent<Rigidbody>()) {
			mass+=g.GetComponent<Rigidbody>().mass;
		}
		return mass;
	}

	void setMassToRatio(GameObject g,float ratio) {
		if (g.GetComponent<Rigidbody>()) {
			float mass=g.GetComponent<Rigidbody>().mass;
			mass*=ratio;
			// Clamped to 0.1–10 mass, i.e. 2–200 kg, so final_measured_kgs can differ from the
			// requested weight.
			if (mass>10) mass=10; if (mass<0.1f) mass=0.1f;
			g.GetComponent<Rigidbody>().mass=mass;
		}
	}

}
