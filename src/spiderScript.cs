/*
 * Drives a spider monster's behaviour as a per-frame state machine on top of
 * standardMonsterScript. Start attaches the attack and sensory zones to child objects, registers
 * the sense-zone callbacks and sets up the animations, building the run from the walk. Update then
 * moves the spider between PATROL, RANGEATTACK, TRACK, MOVETOMELEE, ATTACK and COLLAPSED, sharing
 * the attention item, pathfinder and switchStateTimer across states, and calls base.Update last.
 * It prefers spitting volleys at an audible hostile target; it closes to melee when the target is
 * blinded, or when tracking brings the target within reach.
 */
using UnityEngine;
using System;

public class spiderScript : standardMonsterScript
{
	
	/// <summary>
	/// Counts down only while the spider is not ragdolling and is rerolled to 10–100 seconds
	/// whenever it drops below zero.
	/// </summary>
	protected float creepyNoiseTimer=0;
	/// <summary>
	/// Starts at 4 rather than 0, so the first spit is not held back by the 1.5 second cooldown
	/// checked in RANGEATTACK.
	/// </summary>
	private float spitTimer=4f;
	
	
	/// <summary>
	/// Finds and assigns attackZone, senseZone and anims before base.Start runs, and registers the
	/// sense-zone callbacks only after it.
	/// </summary>
	private void Start()
	{
		ignoreWebs=true;
		
		anim_idle="idle";
		anim_walk="run";
		anim_track_move="run";
		anim_search="idle";
		anim_giveup="idle";
		anim_closeAttack="attack1";
		
		
		makesNoiseMoving=false;
		makesSlightNoiseMoving=true;
		
		attackZone=new attackZoneScript[1]; 
		attackZone[0]=gameObject.transform.Find("attackZone").gameObject.GetComponent<attackZoneScript>();
		senseZone=gameObject.transform.Find("sensoryZone").gameObject.GetComponent<sensoryZoneScript>();
		
		// Reparenting the attack zone to the spine bone makes it follow the animated body instead
		// of the root transform.
		attackZone[0].gameObject.transform.parent=gameObject.transform.Find("spider/SpiderRIG_Spine 01").transform;
		attackZone[0].creatureScript=this;
		anims=gameObject.transform.Find("spider").gameObject.GetComponent<Animation>(); 
		
		base.Start();
		senseZone.isInteresting=holdsAttention;
		senseZone.examinationSpeed=examinationSpeed;
		
		input=new characterInput(characterInput.ControllerType.NONE,0);
		
		// Uses a wider first parameter than the stickman and the ghost, which both pass 0.2; it is
		// used in TRACK to test whether the target's last known position is reachable.
		walktest=new connectionChecker(0.5f,0.7f);
		walktest.selfGameObject=this.gameObject;
		walktest.onlyTestTheFirstFewPoints=true;
		
		rig_root=gameObject.transform.Find("spider/SpiderRIG_Spine 01").gameObject; 
		assignParts(rig_root,this);		
		
		AnimationSetProperties("walk",57.28f,new Vector3(0f,0f,1.92f),animProps.locktype.OFF);
		// run copies walk's settings, then doubles both its movement and its turn rate, and plays
		// at double speed so the feet keep pace.
		AnimationSetProperties("run","walk",null,"walk");		
		animproperties["run"].movement*=2;
		animproperties["run"].maxturnpersec*=2;
		AnimationSetSpeed("run",2.0f);
		// Footstep volume starts silent; Update raises it only while a walking animation plays.
		SoundScript.soundVol("FOOT_WALK",0f,gameObject);
		
		AnimationSetProperties("idle",0f,new Vector3(0,0,0),animProps.locktype.OFF);
		AnimationSetProperties("attack1",200.48f,new Vector3(0,0,0),animProps.locktype.MOVEMENT);
		AnimationSetProperties("spit",200.48f,new Vector3(0,0,0),animProps.locktype.MOVEMENT);
		// The turn rate is 45 degrees divided by the clip length, so a 0.5 second clip turns at 90
		// degrees per second and covers exactly 45 degrees in one play.
		AnimationSetProperties("turn45_left",45f/AnimLen("turn45_left"),new Vector3(0,0,0),animProps.locktype.MOVEMENT); 
		AnimationSetLooping("turn45_left",false);
		AnimationSetProperties("turn45_right",45f/AnimLen("turn45_right"),new Vector3(0,0,0),animProps.locktype.MOVEMENT); 
		AnimationSetLooping("turn45_right",false);


		disableRagDoll();
		resetCreepyNoiseTimer();
		
		flammable=interestingobjectscript.gameObject.GetComponent<isFlammableScript>();		
		
	}
	
	/// <summary>
	/// Only hostile items keep the spider's attention; unidentified ones do not.
	/// </summary>
	public override bool holdsAttention(sensoryItem script)
	{
		return script.isHostile;
	}
	
	/// <summary>
	/// Visible items are examined at 0.25 per call; invisible items, or items whose script has
	/// isLookForMore set, get 0.
	/// </summary>
	public float examinationSpeed(sensoryItem script)
	{
		float normalSpeed=0.25f;
		if (script.script.isLookForMore) return 0;
		if (script.isVisible) return normalSpeed;
		return 0;
	}
	
	
	void resetCreepyNoiseTimer()
	{
		creepyNoiseTimer=UnityEngine.Random.Range(10f,100f);
	}	
	
	
	
	/// <summary>
	/// Runs every frame while COLLAPSED: stops pathing and all attack zones, then counts
	/// switchStateTimer toward recovery.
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
		// After more than 300 accumulated seconds ragdolled, and only if no fatal body part was
		// lost, the spider is put out, forgets its target and returns to PATROL.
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

	
	void Update()
	{
		interestingobjectscript.Clear();
		if (!isRagDolling) creepyNoiseTimer-=Time.deltaTime;
		if (creepyNoiseTimer<0) resetCreepyNoiseTimer();
		
		// A missing controller forces COLLAPSED every frame, overriding any other state.
		if (controller==null) state=STATE.COLLAPSED;
		if (state==STATE.DEFAULT) state=STATE.PATROL;
		
		// Burning for more than 20 seconds ragdolls the spider; the COLLAPSED check keeps this
		// from re-triggering once collapsed.
		if ((state!=STATE.COLLAPSED) && (flammable.burningTimer>20)) { enableRagDoll(); state=STATE.COLLAPSED; }
		
		// Attacks start inside 0.9 and end only beyond 1.1, so a target at 1.0 keeps the spider in
		// ATTACK rather than flipping states each frame.
		const float attackRange=0.9f;
		const float attackEndRange=1.1f; //to avoid oscillating between attack and MTM state.
		
		if (!isRagDolling)
		{
			if (currentanim==anim_walk || currentanim==anim_walkturnleft || currentanim==anim_walkturnright)
			{
				SoundScript.soundVol("FOOT_WALK",0.2f,gameObject);
			} else
			{
				SoundScript.soundVol("FOOT_WALK",0,gameObject);
			}
		} else
		{
			SoundScript.soundVol("FOOT_WALK",0,gameObject);
		}
		
		
		
		switch (state)
		{
			// Patrol is broken off for RANGEATTACK only when the target is audible, hostile or
			// unidentified, conscious, and not an unidentified friendly.
			case STATE.PATROL:
			avoidTraps=false;
			Patrol();
			//look for a victim while out on patrol. Then break off from the patrol.
			
			if (attention!=null && attention.isAudible)
			{
				
				if (attention.isHostile || attention.isIdentified==false)
				{
					if (!attention.script.isUnconscious)
					{
						if (!attention.isUnidentifiedFriendly)
						{
							pathfinder.reset();
							state=STATE.RANGEATTACK;
						}
					}
				}
			}			
			
			break;
			case STATE.COLLAPSED:
			Collapse();
			break;
			case STATE.RANGEATTACK:
			AwareOfSurroundings();
			spitTimer+=Time.deltaTime;
			// A spit needs both 1.5 seconds since the last one and the spit clip past about 0.83
			// seconds.
			if (spitTimer>1.5 && anims["spit"].time>1f/1.2f)
			{
				spitTimer=0;
				
				Vector3 firespoint;
				// Every link of this chain must be non-null before a trajectory is computed; when
				// CalculateTrajectory fails, nothing is fired.
				if (attention!=null && attention.gameobject.GetComponent<whenStruckScript>() && attention.gameobject.GetComponent<whenStruckScript>().rootScript.gameObject.GetComponent<basicCreatureScript>() && attention.gameobject.GetComponent<whenStruckScript>().rootScript.gameObject.GetComponent<basicCreatureScript>().headObject!=null && attention.creature!=null && attention.creature.headObject!=null)
				if (ballistics.CalculateTrajectory(attackZone[0].transform.position, attention.creature.headObject.transform.position, 13f,true, out firespoint)==true)
				{
					SoundScript.triggerAttached("SPIT",gameObject);
					// Eight projectiles are scattered up to 2 units on each axis around
					// firespoint, and a ninth is aimed exactly at it.
					for (int firecount=0; firecount<8; firecount++)
					{
						projectileScript.fireProjectile("effect_prefabs/spider_projectile",attackZone[0].transform.position,firespoint+new Vector3(UnityEngine.Random.Range(-2f,2f),UnityEngine.Random.Range(-2f,2f),UnityEngine.Random.Range(-2f,2f)));
					}
					projectileScript.fireProjectile("effect_prefabs/spider_projectile",attackZone[0].transform.position,firespoint);
				}
			}
			
			// Gives up with no target, with a target identified as non-hostile, or when the target
			// cannot be located and its last known position is within 2 metres, since sqrMagnitude
			// 4 is 2 squared.
			if (attention==null || (attention.isIdentified && attention.isHostile==false) || (attention.isLocatable==false && (attention.lastKnownPosition-transform.position).sqrMagnitude<4f) )  { giveUp(); }
				else 
			{
				if (attention.isVisible==false) { state=STATE.TRACK; pathfinder.reset(); }
				else 
				{
					// A blinded target is approached for melee instead of spat at.
					if (attention!=null && attention.creature!=null && attention.creature.geteffect(basicCreatureScript.creatureEffect.BLINDED)==true) 
					{ state=STATE.MOVETOMELEE; pathfinder.reset(); }
					else
				{
					// Spitting only starts once turnIfNeeded reports no turn is needed.
					if (turnIfNeeded(anim_walkturnleft,anim_walkturnright)==false)
					AnimateImmediate("spit");
				}
				
				}
			}
			
			
			break;
			case STATE.MOVETOMELEE:
			avoidTraps=false;
			
			if (turnIfNeeded(anim_walkturnleft,anim_walkturnright)==false)
			{
				// Runs toward an audible target, otherwise walks.
				if (attention!=null && attention.isAudible==true) anim_track_move="run";
					else anim_track_move="walk";
			}
			
			// A false result sends the spider to TRACK after the give-up and attack checks below.
			bool pathExists=MoveToMelee();
			if (attention==null || (attention.isIdentified && attention.isHostile==false) || (attention.isLocatable==false && (attention.lastKnownPosition-transform.position).sqrMagnitude<4f) )
			{
				giveUp();
			} else 
			
			if (attention.isLocatable && inAttackRange(attention.lastKnownPosition,attackRange) && attention.isHostile==true) { pathfinder.reset(); state=STATE.ATTACK; }
			else if (pathExists==false) { state=STATE.TRACK; pathfinder.reset(); }
			else if (attention.isIdentified && attention.isHostile==false) { giveUp(); }
			break;
			case STATE.TRACK:
			avoidTraps=false;
			TrackTarget();
			if (attention!=null && attention.isLocatable && inAttackRange(attention.lastKnownPosition,attackRange) && attention.isHostile==true) { pathfinder.reset(); state=STATE.ATTACK; }
			else if (attention!=null && attention.isLocatable && walktest.canWalkToThrough(lookaxis.transform.position,attention.lastKnownPosition,layers.ALLSCENERYOBSTRUCTIONS()) && (attention.script.isLookForMore==false))
			{				
				// The target must stay walkable-to for over one second before RANGEATTACK resumes,
				// which avoids switching on a single frame's test.
				switchStateTimer+=Time.deltaTime; if (switchStateTimer>1) { switchStateTimer=0; looktime=0; state=STATE.RANGEATTACK; pathfinder.reset(); }
			} else if (attention==null || (attention.isIdentified && attention.isHostile==false)) { looktime=0; giveUp(); }
			break;
			case STATE.ATTACK:
			meleeAttack(0.1f,0.9f,String.Empty);
			attackTimer+=Time.deltaTime;
			// Every 4 seconds of attacking, the spider re-senses its surroundings and gives up
			// with 70 percent chance.
			if (attackTimer>4)
			{				
				AwareOfSurroundings();
				attackTimer=0;
				
				if (UnityEngine.Random.Range(0f,1f)>0.3f)
				{
					giveUp(); //animate a "taunt" then go away.
				}
				
				
			}
			else
			if (attention==null || (attention.isVisible==false && (attention.lastKnownPosition-transform.position).sqrMagnitude<attackEndRange*attackEndRange) ) { giveUp(); attackTimer=0; }
			else if (inAttackRange(attention.lastKnownPosition,attackEndRange)==false) { pathfinder.reset(); state=STATE.MOVETOMELEE; attackTimer=0; }
			break;
			default:
			state=STATE.PATROL;
			break;
		}
		// Aiming runs after the state logic so this frame's destination is used, and base.Update
		// runs last.
		AimAtDestination();	
		base.Update();
		
	}
	
	
	
}
