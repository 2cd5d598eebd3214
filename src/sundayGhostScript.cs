/*
 * Drives a translucent ghost that wanders, flickers and points, with no attack behaviour. Start
 * finds the sensory zone, the animation and the mesh's alpha component, sets the starting
 * transparency, and registers callbacks so that nothing counts as a distraction. It also sets up
 * movement and pointing animations. Each Update drifts the alpha randomly within 0.05–0.2, plays a
 * stop clip when a fast gait ends, and runs only PATROL, WATCH and COLLAPSED, sending any other
 * state back to PATROL. Pointing or head-look animations are then blended from the look direction
 * before base.Update.
 */
using UnityEngine;
using System;

public class sundayGhostScript : standardMonsterScript
{
	setShaderAlphaScript alpha; 
	
	protected float creepyNoiseTimer=0;	
	public float walkTimer=0;
	/// <summary>
	/// Holds last frame's fast-gait flag so the stop clip plays once, on the frame the gait
	/// changes.
	/// </summary>
	public bool wasMovingFast=false;
	/// <summary>
	/// Alpha change per second, rerolled whenever alphaDeltaTimer runs out.
	/// </summary>
	public float alphaDelta=0;
	public float alphaDeltaTimer=0;
	
	private void Start()
	{
		anim_idle="Idle";
		anim_walk="Walk";
		anim_track_move="Walk";
		anim_search="Idle";
		anim_giveup="Idle";
		anim_closeAttack="Idle";
		
		
		makesNoiseMoving=false;
		makesSlightNoiseMoving=false;
		
		senseZone=gameObject.transform.Find("sensoryZone").gameObject.GetComponent<sensoryZoneScript>();
		
		anims=gameObject.transform.Find("Sunday04").gameObject.GetComponent<Animation>();
		
		alpha=gameObject.transform.Find("Sunday04/SundayMesh").GetComponent<setShaderAlphaScript>();
		// Starts partly visible, inside the 0.05–0.2 range that Update keeps the alpha in.
		alpha.alpha=0.132f;
		
		base.Start();
		senseZone.isInteresting=holdsAttention;
		senseZone.examinationSpeed=examinationSpeed;
		senseZone.isDistraction=isDistractionForGhost;
		
		input=new characterInput(characterInput.ControllerType.NONE,0);
		
		walktest=new connectionChecker(0.2f,0.7f);
		walktest.selfGameObject=this.gameObject;
		walktest.onlyTestTheFirstFewPoints=true;
		
		rig_root=gameObject.transform.Find("Sunday04/Sunday_RIG_Root").gameObject; 
		
		assignParts(rig_root,this);			
		
		
		
		
		AnimationSetProperties("Walk",200.48f,new Vector3(0f,0f,0.87f),animProps.locktype.OFF);
		AnimationSetProperties("Jog",57.28f,new Vector3(0f,0f,2.29f),animProps.locktype.OFF);
		AnimationSetProperties("Skip",57.28f,new Vector3(0f,0f,2.58f),animProps.locktype.OFF);
		AnimationSetProperties("Run",57.28f,new Vector3(0f,0f,5.3f),animProps.locktype.OFF);
		
		AnimationSetProperties("Stops fast moving",0,new Vector3(0,0,0),animProps.locktype.MOVEMENT);	
		AnimationSetLooping("Stops fast moving",false);
		
		AnimationSetProperties("Idle",0f,new Vector3(0,0,0),animProps.locktype.OFF);
		
		
		AnimationSetProperties("Head looking - horizontal",0f,new Vector3(0f,0f,0f),animProps.locktype.OFF);
		AnimationSetProperties("Head looking - vertical",0f,new Vector3(0f,0f,0f),animProps.locktype.OFF);
		
AnimationSetProperties("Points",0,new Vector3(0,0,0),animProps.locktype.MOVEMENT);	
AnimationSetLooping("Points",false);

AnimationSetProperties("Pointing loop",0,new Vector3(0,0,0),animProps.locktype.OFF);


AnimationSetProperties("Pointing look - horizontal",0f,new Vector3(0f,0f,0f),animProps.locktype.OFF);
AnimationSetProperties("Pointing look - vertical",0f,new Vector3(0f,0f,0f),animProps.locktype.OFF);

		disableRagDoll();
		resetCreepyNoiseTimer();
	}
	
	public override bool holdsAttention(sensoryItem script)
	{
		return script.isVisible && (script.isHostile || !script.isIdentified);
	}
	
	public float examinationSpeed(sensoryItem script)
	{
		float normalSpeed=0.25f;
		if (script.script.isLookForMore) return 0;
		if (script.isVisible) return normalSpeed;
		return 0;
	}
	
	/// <summary>
	/// Always false, so the sensory zone treats nothing as a distraction for the ghost.
	/// </summary>
	public static bool isDistractionForGhost(sensoryItem s)
	{
		return false;
	}	
	
	void resetCreepyNoiseTimer()
	{
		creepyNoiseTimer=UnityEngine.Random.Range(10f,100f);
	}
	
	
	
	/// <summary>
	/// Has no fire handling or fatal-part check, so after 300 seconds ragdolled the ghost always
	/// returns to PATROL.
	/// </summary>
	void Collapse()
	{
		isDoingSomethingEnergetic=false;
		
		if (isRagDolling)
		{
			//do some collapsed anim looping here.
			Animate(anim_idle,false);
		}
		
		switchStateTimer+=Time.deltaTime;
		if (switchStateTimer>300 && isRagDolling)
		{
			switchStateTimer=0;
			attention=null;
			AnimateImmediate(anim_idle);
			disableRagDoll();
			state=STATE.PATROL;
		}
		
		
	}
	
	
	
void switchWalkType()
{
	// After a slow gait or Idle, any of the five gaits can follow; after Jog, Skip or Run, only
	// Idle or Walk can, so fast gaits never follow each other directly.
	switch (anim_walk) //picked randomly.
	{
		case "Walk":
			case "Idle":
			default:
		{
			// The integer overload of Random.Range excludes its upper bound, so each index 0–4 can
			// be picked.
			string [] types = {"Idle","Walk","Jog","Skip","Run"};anim_walk= types[UnityEngine.Random.Range(0,types.Length)];break;
		}
	case "Jog":
		case "Skip":
		case "Run":
		{
			string [] types = {"Idle","Walk"};anim_walk= types[UnityEngine.Random.Range(0,types.Length)];break;
		}
	}
}	
	
	
 	//gets hit
	public void impact(Collider c, Vector3 force,Vector3 hit_position,String source)
	{
	}	
	
	void Update()
	{
		if (!isRagDolling) creepyNoiseTimer-=Time.deltaTime;
		if (creepyNoiseTimer<0) resetCreepyNoiseTimer();
		
		if (controller==null) state=STATE.COLLAPSED;
		if (state==STATE.DEFAULT) state=STATE.PATROL;
		
		// The alpha drifts by alphaDelta each second; when the timer expires, a new delta is
		// drawn, at most about 0.23 in size because ln(10) is about 2.3.
		alpha.alpha+=alphaDelta*Time.deltaTime;
		alphaDeltaTimer-=Time.deltaTime;
		if (alphaDeltaTimer<0)
		{
			alphaDeltaTimer=UnityEngine.Random.Range(0.5f,5f); //low is more flickery
			alphaDelta=UnityEngine.Random.Range(-0.1f,0.1f)*Mathf.Log(UnityEngine.Random.Range(1f,10f)); //low is twitchier
			// At or past either limit, the new delta is forced back toward the middle of the
			// range.
			if (alpha.alpha<=0.05f) alphaDelta=Mathf.Abs(alphaDelta);
			if (alpha.alpha>=0.2f) alphaDelta=-Mathf.Abs(alphaDelta);
		}
		// A hard clamp stops the drift from overshooting between rerolls.
		if (alpha.alpha<0.05f) { alphaDelta=0; alpha.alpha=0.05f; }
		if (alpha.alpha>0.2f) { alphaDelta=0; alpha.alpha=0.2f; }
		
		// Leaving Run, Jog or Skip for any other clip plays "Stops fast moving" once.
		bool isFastWalking=(currentanim=="Run" || currentanim=="Jog" || currentanim=="Skip");
		if (isFastWalking==false && wasMovingFast==true)
		{
			AnimateImmediate("Stops fast moving");
		}
		wasMovingFast=isFastWalking;
		
		switch (state)
		{
			case STATE.PATROL:
			
			
			avoidTraps=true;
			Patrol();
			
			walkTimer-=Time.deltaTime;
			if (walkTimer<0)
			{
				switchWalkType();
				// The integer Random.Range gives 10 to 39 whole seconds before the gait changes
				// again.
				walkTimer=UnityEngine.Random.Range(10,40);
			}			
			
			
			break;
			case STATE.WATCH:
			
			Animate("Pointing loop",false);
			
			// WATCH keeps the pointing loop only while there is something to watch.
			if (attention==null) state=STATE.PATROL;
			
			break;
			case STATE.COLLAPSED:
			Collapse();
			break;
			default:
			state=STATE.PATROL;
			break;
		}
		
		
// While pointing, the pointing look clips are blended; otherwise the head clips are, with the same
// degree-per-lookextents and pitch-over-60 weights.
if (currentanim=="Pointing loop" || currentanim=="Points")
{			
		AnimationBlendStatic("Pointing look - horizontal",11,(facinglookingdelta)/Mathf.PI*180f/lookextents,Time.deltaTime);
		float ld=Mathf.DeltaAngle(0,lookaxis.transform.rotation.eulerAngles.x);
		AnimationBlendStatic("Pointing look - vertical",10,ld/60f,Time.deltaTime);

} else
{
AnimationBlendStatic("Head looking - horizontal",11,(facinglookingdelta)/Mathf.PI*180f/lookextents,Time.deltaTime);
		float ld=Mathf.DeltaAngle(0,lookaxis.transform.rotation.eulerAngles.x);
		AnimationBlendStatic("Head looking - vertical",10,ld/60f,Time.deltaTime);

	
}	
	
	
		
		AimAtDestination();	
		base.Update();
	}

}
