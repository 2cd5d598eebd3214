using UnityEngine;

public class setTotalMassScript : MonoBehaviour {

	public float set_weight_kgs;
	protected float original_measured_kgs;
	protected float final_measured_kgs;
	private float conversionfactor=0.05f;

	// Use this for initialization
	void Start () {
		//find the current mass
		original_measured_kgs=totalMass (gameObject)/conversionfactor;
		//if we want to change it then do so
		if (set_weight_kgs>0f) {
			// Every body is scaled by the same ratio: a 40 kg target over a measured 20 kg doubles
			// each body.
			setMassToRatio(gameObject,set_weight_kgs/original_measured_kgs);
		}
		final_measured_kgs=totalMass (gameObject)/conversionfactor;
	}

	/// <summary>
	/// Sums Rigidbody masses over this object and all descendants.
	/// </summary>
	float totalMass(GameObject g) {
		float mass=0f;
		if (g.GetComponent<Rigidbody>()) {
			mass+=g.GetComponent<Rigidbody>().mass;
		}
		for (int i=0;i<g.transform.GetChildCount();i++) {
			mass+=totalMass (g.transform.GetChild(i).gameObject);
		}
		return mass;
	}

	void setMassToRatio(GameObject g,float ratio) {
		if (g.GetComponent<Rigidbody>()) {
			float mass=g.GetComponent<Rigidbody>().mass;
			mass*=ratio;
			// Each body is clamped to 0.1–10 (2–200 kg), which can leave the total off target.
			// final_measured_kgs records what was reached.
			if (mass>10) mass=10; if (mass<0.1f) mass=0.1f;
			g.GetComponent<Rigidbody>().mass=mass;
		}
		for (int i=0;i<g.transform.GetChildCount();i++) {
			setMassToRatio (g.transform.GetChild(i).gameObject,ratio);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
