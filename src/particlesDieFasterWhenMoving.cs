/*
 * Makes a legacy ParticleEmitter emit more, shorter-lived particles the faster its object moves,
 * scaling the values read in Start and restoring them when the object is still.
 */
using UnityEngine;

public class	particlesDieFasterWhenMoving : MonoBehaviour {
	private ParticleEmitter	pe;
	private float		defaultMinEn;
	private	float		defaultMaxEn;
	private	float		defaultMaxEm;
	private float		defaultMinEm;
	private Vector3		lastPosition;
	
	// Use this for initialization
	void Start () {
		pe	= GetComponent<ParticleEmitter>();
		defaultMinEn	= pe.minEnergy;
		defaultMaxEn	= pe.maxEnergy;
		defaultMaxEm	= pe.maxEmission;
		defaultMinEm	= pe.minEmission;
		lastPosition	= transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Factor is 1 plus speed in units per second; moving 0.1 in a 0.02 second frame gives 6,
		// so energies are divided by 6 and emissions multiplied by 6. With no movement it is
		// exactly 1 and the defaults are restored.
		float factor =1f + ((lastPosition - transform.position).magnitude / Time.deltaTime);
		if (factor > 1.0f) {
			pe.minEnergy	= defaultMinEn / factor;
			pe.maxEnergy	= defaultMaxEn / factor;
			pe.maxEmission	= defaultMaxEm * factor;
			pe.minEmission	= defaultMinEm * factor;
		} else {
			pe.minEnergy	= defaultMinEn ;
			pe.maxEnergy	= defaultMaxEn ;
			pe.minEmission	= defaultMinEm ;
			pe.maxEmission	= defaultMaxEm ;
		}
		lastPosition	= transform.position;
	}
}
