/*
 * Drives a stickman monster that waits at ambush points and fights hostile targets in melee. Start
 * attaches the attack zone to the left wrist, sets up walk, idle, attack and look animations, and
 * adds an attack event inside attack1. During loading or building it also teleports to an
 * unoccupied ambush point. Update runs a state machine from PATROL through MOVETOMELEE, TRACK and
 * ATTACK using two ranges: 1.8 to start an attack from chasing states and 2 to start one from
 * patrol or keep it going. It then blends the head-look animations from the look axis before
 * base.Update.
 */
using UnityEngine;
using System;

public class stickmanScript : standardMonsterScript
{
	
	protected float creepyNoiseTimer=0;	
	
	/// <summary>
	/// Being smaller than attackMaxRange gives hysteresis: a target at 1.9 keeps an ongoing attack
	/// but does not start one from MOVETOMELEE or TRACK.
	/// </summary>
	private float attackMinRange=1.8f;
	private float attackMaxRange=2; //two metres
	
	private void Start()
	{
		anim_idle="idle";
		anim_walk="walk";
		anim_track_move="walk";
		anim_search="idle";
		anim_giveup="idle";
		anim_closeAttack="attack1";
		
		
		
		makesNoiseMoving=false;
		makesSlightNoiseMoving=true;
		
		attackZone=new attackZoneScript[1];
		attackZone[0]=gameObject.transform.Find("attackZone").gameObject.GetComponent<attackZoneScript>();
		senseZone=gameObject.transform.Find("sensoryZone").gameObject.GetComponent<sensoryZoneScript>();
		
		attackZone[0].gameObject.transform.parent=gameObject.transform.Find("stickman/stickmanRIG_Root/stickmanRIG_Spine1/stickmanRIG_Spine2/stickmanRIG_Spine3/stickmanRIG_Spine4/stickmanRIG_LeftCollar/stickmanRIG_LeftShoulder/stickmanRIG_LeftElbow/stickmanRIG_LeftWrist").transform; //the left wrist.
		attackZone[0].creatureScript=this;
		anims=gameObject.transform.Find("stickman").gameObject.GetComponent<Animation>();
		
		base.Start();
		senseZone.isInteresting=holdsAttention;
		senseZone.examinationSpeed=examinationSpeed;
		
		input=new characterInput(characterInput.ControllerType.NONE,0);
		
		walktest=new connectionChecker(0.2f,0.7f);
		walktest.selfGameObject=this.gameObject;
		walktest.onlyTestTheFirstFewPoints=true;
		
		rig_root=gameObject.transform.Find("stickman/stickmanRIG_Root").gameObject; 
		
		assignParts(rig_root,this);			
		
		AnimationSetProperties("walk",57.28f,new Vector3(0f,0f,0.7f),animProps.locktype.OFF);

		AnimationSetProperties("idle",0f,new Vector3(0,0,0),animProps.locktype.OFF);		
		AnimationSetProperties("attack1",57.28f,new Vector3(0,0,0),animProps.locktype.MOVEMENT);	
		// The attack event sits at 0.38/0.6, about 0.633 of the clip.
		AnimationAddEvent("attack1","attack",0.38f/0.6f,String.Empty);
		
		AnimationSetProperties("look_walk",0f,new Vector3(0f,0f,0f),animProps.locktype.OFF); 
		AnimationSetProperties("look_v",0f,new Vector3(0f,0f,0f),animProps.locktype.OFF);

		disableRagDoll();
		resetCreepyNoiseTimer();
		
		// Only when the game is loading or building does the stickman jump to an unoccupied ambush
		// point and face its focus at once.
		if (gameData.Instance.isLoading || gameData.Instance.isBuilding)
		{
			teleportToUnoccupiedAmbushPoint();
			FaceFocusImmediately();
		}
		
		// A check interval of 0 lets the sensory zone run its checks without a delay between them.
		senseZone.checkInterval=0;
		
		flammable=interestingobjectscript.gameObject.GetComponent<isFlammableScript>();		
		
	}
	
	
	
	/// <summary>
	/// Holds attention only for visible, conscious items that are hostile or still unidentified.
	/// </summary>
	public override bool holdsAttention(sensoryItem script)
	{
		return (script.isHostile || !script.isIdentified) && script.isVisible && !script.script.isUnconscious;
	}
	
	/// <summary>
	/// Any locatable item is examined at 10000, far above the 0.25 used by the other monsters, so
	/// identification is practically instant.
	/// </summary>
	public float examinationSpeed(sensoryItem script)
	{
		float normalSpeed=10000;
		if (script.script.isLookForMore) return 0;
		if (script.isLocatable) return normalSpeed;
		return 0;
	}
	
	void resetCreepyNoiseTimer()
	{
		creepyNoiseTimer=UnityEngine.Random.Range(10f,100f);
	}
	
	
	
	/// <summary>
	/// Same recovery rule as the other monsters: after 300 seconds ragdolled, without fatal body
	/// part loss, it is put out and returns to PATROL.
	/// </summary>
	void Collapse()
	{
		pathfinder.reset();
		foreach (attackZoneScript a in attackZone)
		{
			if (a!=null) a.attacking=false;
		}
		isDoingSomethingEnergetic=false;
		
		if (isRagDolling)
		{
			//do some collapsed anim looping here.
			Animate(anim_idle,false);
		}
		
		switchStateTimer+=Time.deltaTime;
		if (switchStateTimer>300 && isRagDolling && fatal_bodypart_loss==false)
		{
			flammable.extinguishImmediate();
			flammable.burningTimer=0;
			switchStateTimer=0;
			attention=null;
			AnimateImmediate(anim_idle);
			disableRagDoll();
			state=STATE.PATROL;
		}
		
		
	}

	/// <summary>
	/// Draws the 2 metre attackMaxRange as a red circle in the object's local space.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.matrix=transform.localToWorldMatrix;
		Gizmos.color=Color.red;
		QuaroraGizmos.DrawCircle(attackMaxRange,32);
	}
	
	void Update()
	{
		interestingobjectscript.Clear();
		if (!isRagDolling) creepyNoiseTimer-=Time.deltaTime;
		if (creepyNoiseTimer<0) resetCreepyNoiseTimer();
		
		if (controller==null) state=STATE.COLLAPSED;
		if (state==STATE.DEFAULT) state=STATE.PATROL;
		
		if ((state!=STATE.COLLAPSED) && (flammable.burningTimer>20)) { enableRagDoll(); state=STATE.COLLAPSED; }
		
		switch (state)
		{
			case STATE.PATROL:
			
			// In PATROL it waits at its ambush point playing idle while staying aware of its
			// surroundings.
			avoidTraps=true;
			AwareOfSurroundings();
			
			MoveToAmbush();
			Animate(anim_idle,false);
			
			// A hostile, conscious target within 2 is attacked straight away; if it is only
			// visible, the stickman chases it instead.
			if (attention!=null && inAttackRange(attention.lastKnownPosition,attackMaxRange) && attention.isHostile==true && attention.script.isUnconscious==false) { pathfinder.reset(); state=STATE.ATTACK; }
			else if (attention!=null && attention.isVisible && attention.isHostile==true && attention.script.isUnconscious==false && !attention.isUnidentifiedFriendly) { pathfinder.reset(); state=STATE.MOVETOMELEE; }
			
			break;
			case STATE.COLLAPSED:
			Collapse();
			break;
			case STATE.MOVETOMELEE:
			avoidTraps=false;
			
			bool pathExists=MoveToMelee();
			// Gives up with no target, a target identified as non-hostile, or an unlocatable
			// target whose last known position is within 2 metres.
			if (attention==null || (attention.isIdentified && attention.isHostile==false) || (attention.isLocatable==false && (attention.lastKnownPosition-transform.position).sqrMagnitude<4f) ) { giveUp(); }
			else if (inAttackRange(attention.lastKnownPosition,attackMinRange) && attention.isHostile==true && attention.script.isUnconscious==false) { pathfinder.reset(); state=STATE.ATTACK; }
			else if (pathExists==false) { state=STATE.TRACK; pathfinder.reset(); }
			else if (attention.isIdentified && attention.isHostile==false) { giveUp(); }
			break;
			case STATE.TRACK:
			avoidTraps=true;
			TrackTarget();
			if (attention!=null && attention.isLocatable && inAttackRange(attention.lastKnownPosition,attackMinRange) && attention.isHostile==true) { pathfinder.reset(); state=STATE.ATTACK; }
			else if (attention!=null && attention.isLocatable && walktest.canWalkToThrough(lookaxis.transform.position,attention.lastKnownPosition,layers.ALLSCENERYOBSTRUCTIONS()) && (attention.script.isLookForMore==false))
			{				
				// The target must stay reachable for more than one second before the chase
				// resumes.
				switchStateTimer+=Time.deltaTime; 
				if (switchStateTimer>1) 
				{ 
					switchStateTimer=0; 
					looktime=0; 
					state=STATE.MOVETOMELEE; 
					pathfinder.reset(); 
				}
			} else if (attention==null || (attention.isIdentified && (attention.isHostile==false || attention.script.isUnconscious==true)) ) { looktime=0; giveUp(); }
			break;
			case STATE.ATTACK:
			meleeAttack(0,0.73333335f,String.Empty);
			attackTimer+=Time.deltaTime;
			// Every 10 seconds of attacking, it re-senses and gives up with 70 percent chance.
			if (attackTimer>10)
			{				
				AwareOfSurroundings();
				attackTimer=0;
				 
				if (UnityEngine.Random.Range(0f,1f)>0.3f)
				{
					giveUp(); //animate a "taunt" then go away.
				}
				
				
			}
			else
			if (attention==null || attention.script.isUnconscious==true || (attention.isVisible==false && inAttackRange(attention.lastKnownPosition,attackMaxRange)) ) { giveUp(); attackTimer=0; }
			else if (inAttackRange(attention.lastKnownPosition,attackMaxRange)==false) { pathfinder.reset(); state=STATE.MOVETOMELEE; attackTimer=0; }
			break;
			default:
			state=STATE.PATROL;
			break;
		}
		
		
		// facinglookingdelta is converted from radians to degrees, divided by lookextents and
		// negated, giving the horizontal head-look blend weight.
		AnimationBlendStatic("look_walk",11,-(facinglookingdelta/Mathf.PI*180f/lookextents),Time.deltaTime);
		// DeltaAngle maps the pitch into -180..180, so 350 degrees becomes -10, and dividing by 60
		// turns a 30 degree pitch into a weight of 0.5.
		float ld=Mathf.DeltaAngle(0,lookaxis.transform.rotation.eulerAngles.x);
		AnimationBlendStatic("look_v",10,ld/60f,Time.deltaTime);
		AimAtDestination();	
		base.Update();
	}
	
}
