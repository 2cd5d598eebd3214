/*
 * Simulates breathing for the creature found by setup, which must run before the first Update. The
 * breath rate climbs toward its maximum while the creature is energetic and sinks back to its base
 * otherwise. A breath value swings between 0 and 1, and each completed breath plays a sound and
 * drives the idle animations' speed and position. The particle emitter emits only while breathing
 * out.
 */
using UnityEngine;

public class breathingScript : MonoBehaviour {
	
	public string[] idleAnimNames;
	public float breathsPerMin;
	public float base_breathsPerMin=12f;
	public float max_breathsPerMin=100f;
	public float timeFromBaseToMax=60f;
	public int breathsPerAnimCycle=2;
	
	private ParticleEmitter emitter;
	private basicCreatureScript creature;
	
	private float breath;
	private bool isBreathingOut = true;
	
	private int breathcounter = 0;
	
	private float emitterSetting_minEmission;
	private float emitterSetting_maxEmission;
	
	// Use this for initialization
	void Start () {
		breathsPerMin = base_breathsPerMin;
		emitter = GetComponent<ParticleEmitter>();
		emitterSetting_maxEmission = emitter.maxEmission;
		emitterSetting_minEmission = emitter.minEmission;
	}
	
	public void setup(){
		creature = transform.parent.gameObject.GetComponent<basicCreatureScript>();
	}
	
	void CalculateBreathing(){
		// Rate change per second is the full range over timeFromBaseToMax. With the defaults that
		// is (100-12)/60, about 1.47 breaths per minute each second.
		float delta = ((max_breathsPerMin-base_breathsPerMin)/(timeFromBaseToMax)*Time.deltaTime);
		if(!creature.isDoingSomethingEnergetic){
			breathsPerMin -= delta;
		}else{
			breathsPerMin += delta;
		}
		if(breathsPerMin > max_breathsPerMin){
			breathsPerMin = max_breathsPerMin;
		}
		if(breathsPerMin < base_breathsPerMin){
			breathsPerMin = base_breathsPerMin;
		}
		
		
        // An in-and-out pass covers 2 units of breath, hence the factor 2. At 12 breaths per
        // minute each half lasts 2.5 s, so one breath takes 5 s.
        float breath_amount=breathsPerMin/60f*Time.deltaTime* 2f;
		
        if(isBreathingOut) breath+=breath_amount;
        else breath-=breath_amount;
        
        if(breath >=1) {
			breath = 1;
			isBreathingOut = false;
        }
        if(breath <=0) {
			breath = 0;
			isBreathingOut = true;
			
            breathcounter++;
			creature.soundTrigger(creature.breath_sfx);
        }
        if(breathcounter >breathsPerAnimCycle-1) breathcounter = 0;
		
        // The phase within the animation cycle is found from which breath it is plus progress
        // within that breath. With 2 breaths per cycle, counter 1, breathing out and breath 0.5,
        // the position is 0.5 + 0.5/4 = 0.625.
        float position = (float)breathcounter / breathsPerAnimCycle;
		
        if(isBreathingOut) position+= breath/(2f*breathsPerAnimCycle);
        else position += 1/(float)breathsPerAnimCycle-breath/(2f*breathsPerAnimCycle);
		
        foreach(string anim in idleAnimNames){
			creature.AnimationSetSpeedAndPosition(anim, (breathsPerMin/(60*breathsPerAnimCycle)), position);
        }
	}
	
	// Update is called once per frame
	void Update () {
		CalculateBreathing();
		if(isBreathingOut){
			emitter.maxEmission = emitterSetting_maxEmission;
			emitter.minEmission = emitterSetting_minEmission;
		}else{	
			emitter.maxEmission = 0;		
			emitter.minEmission = 0;		
		}
	}
}
