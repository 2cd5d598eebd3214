/*
 * Drives a zombie on top of standardMonsterScript. Start names its animations, finds the sensory
 * and attack zones, moves the attack zone under the left wrist bone, plugs the zombie's sensing
 * rules into the sensory zone, registers clip properties and timed events, and turns ragdoll off.
 * Each Update plays random idle noises, picks a random close attack, and runs a state machine:
 * PATROL moves to MOVETOMELEE, which alternates with TRACK and leads to ATTACK, while COLLAPSED
 * handles ragdolling. Afterwards it blends the look animations, aims, and calls base.Update.
 */
using UnityEngine;



 
public class zombieScript : standardMonsterScript
{

	protected float creepyNoiseTimer;



	void Start()
	{

		anim_idle = "idle";
		anim_walk = "walk";
		// Random.Range(0,100) returns 0 to 99, so values 51 to 99 pick walk_fast2, which is 49
		// chances in 100.
		anim_track_move = "walk_fast"+(Random.Range(0,100)>50?"2":"");

		anim_search = "idle";
		anim_giveup = "idle";
		anim_closeAttack="attack1";
		
		makesNoiseMoving=false;
		makesSlightNoiseMoving=true;
		
		senseZone = gameObject.transform.Find("sensoryZone").gameObject.GetComponent<sensoryZoneScript>();
		attackZone = new attackZoneScript[1];
		attackZone[0] = gameObject.transform.Find("attackZone").gameObject.GetComponent<attackZoneScript>();
		// Parenting the attack zone to the wrist bone makes it follow the swinging arm.
		attackZone[0].gameObject.transform.parent = gameObject.transform.Find("splatterzombie/SZRIG_Root/SZRIG_Spine1/SZRIG_Spine2/SZRIG_Spine3/SZRIG_LeftCollar/SZRIG_LeftShoulder/SZRIG_LeftElbow/SZRIG_LeftWrist").transform;
		attackZone[0].creatureScript = this;
		
		
		anims = gameObject.transform.Find("splatterzombie").gameObject.GetComponent<Animation>();
		
		base.Start ();
		
		senseZone.isInteresting=holdsAttention;
		senseZone.examinationSpeed = examinationSpeed; 
		senseZone.isDistraction = isDistractionForZombie;
		senseZone.isFirstMoreInteresting = zombieIsFirstTargetMoreInteresting;
	
	
		input = new characterInput(characterInput.ControllerType.NONE, 0);
		walktest = new connectionChecker(0.5f, 0.7f);
		walktest.selfGameObject = gameObject;
		walktest.onlyTestTheFirstFewPoints = true;
		
		rig_root = gameObject.transform.Find("splatterzombie/SZRIG_Root").gameObject;
		assignParts(rig_root, this);
		
		AnimationSetProperties("walk",200.48f,new Vector3(0,0,1),animProps.locktype.OFF); 
		// These event names match animationCallbacksScript's walk_footstep and attack handlers.
		// Each walking clip fires two footsteps per cycle.
		AnimationAddEvent("walk","walk_footstep",0.63333330f,"");
		AnimationAddEvent("walk","walk_footstep",1.63333330f,"2");

		AnimationSetProperties("walk_fast",200.48f,new Vector3(0,0,2),animProps.locktype.OFF); 
		AnimationAddEvent("walk_fast","walk_footstep",0.366666666f,"");
		AnimationAddEvent("walk_fast","walk_footstep",0.8333333333f,"2");
		
		AnimationSetProperties("walk_fast2",200.48f,new Vector3(0,0,2.5f),animProps.locktype.OFF); 
		AnimationAddEvent("walk_fast2","walk_footstep",0.366666666f,"");
		AnimationAddEvent("walk_fast2","walk_footstep",0.8333333333f,"2");
		
		AnimationSetProperties("stalk",200.48f,new Vector3(0,0,1.4f),animProps.locktype.OFF);
		AnimationAddEvent("stalk","walk_footstep",0.566666666f,"");
		AnimationAddEvent("stalk","walk_footstep",1.266666666f,"2");

		AnimationSetProperties("idle",0.0f,new Vector3(0,0,0),animProps.locktype.OFF);
		
		AnimationSetProperties("attack1",200.48f,new Vector3(0,0,0),animProps.locktype.MOVEMENT);
		AnimationAddEvent("attack1","attack",0.433333333f,"");

		AnimationSetProperties("attack_2",200.48f,new Vector3(0,0,0),animProps.locktype.MOVEMENT);
		AnimationAddEvent("attack_2","attack",0.533333333f,"");

		AnimationSetProperties("attack_3",200.48f,new Vector3(0,0,0),animProps.locktype.MOVEMENT);
		AnimationAddEvent("attack_3","attack",0.2f,"");

		AnimationSetProperties("attack_4",200.48f,new Vector3(0,0,0),animProps.locktype.MOVEMENT);
		AnimationAddEvent("attack_4","attack",0.4f,"");
		
		

		AnimationSetProperties("attack_ground",200.48f,new Vector3(0,0,0),animProps.locktype.MOVEMENT);
		

		AnimationSetProperties("look_horizontal",0.0f,new Vector3(0,0,0),animProps.locktype.OFF);
		AnimationSetProperties("look_vertical",0.0f,new Vector3(0,0,0),animProps.locktype.OFF);

		disableRagDoll();

		resetCreepyNoiseTimer();

		flammable= interestingobjectscript.gameObject.GetComponent<isFlammableScript>();
	}
	
	/// <summary>
	/// Only items that are both locatable and hostile hold attention.
	/// </summary>
	public override bool holdsAttention(sensoryItem script) 
	{

		
		bool interesting = true;
		
		if (script.isLocatable==false) interesting = false;
		
		if (script.isHostile==false) interesting=false;
		
		return interesting;

	}
	
	/// <summary>
	/// Visible or audible items are examined at 0.25. Anything else, or an item whose script is in
	/// look-for-more mode, gets 0.
	/// </summary>
	public float examinationSpeed (sensoryItem script)
	{
		float result = 0.25f;
		
		if (script.script.isLookForMore) return 0;
		
		
		if ((script.isVisible) || (script.isAudible)) return result;
		
		return 0;
	}
	
	/// <summary>
	/// Each rule decides only when the two items differ on it, otherwise it falls through to the
	/// next. For example, with both positions known, a hostile item beats a closer non-hostile one.
	/// Distance breaks the final tie.
	/// </summary>
	static public bool zombieIsFirstTargetMoreInteresting (sensoryItem s1, sensoryItem s2)
	{
		
		// A very loud sound outranks everything else, also once it has been heard and gone quiet.
		if ((s1.wasAudible && s1.script.isVeryLoud)!=(s2.wasAudible && s2.script.isVeryLoud)) return (s1.wasAudible && s1.script.isVeryLoud);
		
		if (s1.isUnknownPosition != s2.isUnknownPosition) return (s1.isUnknownPosition==false);
		
		if (s1.isHostile != s2.isHostile) return (s1.isHostile);
		
		if (s1.isAudible != s2.isAudible) return (s1.isAudible==true);
		
		
		if ((s1.isAudible && s1.script.isNoisy) != (s2.isAudible && s2.script.isNoisy)) return (s1.isAudible && s1.script.isNoisy);
		
		if (s1.isLocatable != s2.isLocatable) return s1.isLocatable;
		
		return (s1.sdistance < s2.sdistance);
		
	}

	static public bool isDistractionForZombie(sensoryItem s)
	{
		// Hostile items count as distractions only when nearer than 16. Very loud items always
		// count, whatever their distance.
		return (s.isHostile && s.sdistance<16) || (s.script.isVeryLoud);
	}

	void resetCreepyNoiseTimer()
	{
		// Random.Range with floats gives a wait of 10 to 100 seconds before the next idle noise.
		creepyNoiseTimer = Random.Range(10f,100f);

	}
	/// <summary>
	/// Stops all attack zones and idles while ragdolling. switchStateTimer keeps growing on every
	/// call, and once it passes 300 while ragdolling without a fatal body part loss, the zombie is
	/// extinguished, loses its attention, stands up and returns to PATROL.
	/// </summary>
	void Collapse()
	{
		pathfinder.reset();

		
		foreach (attackZoneScript zone in attackZone)
		{
		    if (zone!=null) zone.attacking=false;
		}

		isDoingSomethingEnergetic=false;

		if (isRagDolling) Animate(anim_idle);

		switchStateTimer+=Time.deltaTime;

		if ((switchStateTimer>300) && (isRagDolling==true)&&(fatal_bodypart_loss==false))
		{
			flammable.extinguishImmediate();
			flammable.burningTimer=0;
			switchStateTimer=0;
			attention=null;
			AnimateImmediate(anim_idle);
			disableRagDoll();
			state = STATE.PATROL;
		}

	}
	

	void Update()
	{ 



		interestingobjectscript.Clear();
		// The noise timer pauses while ragdolling.
		if (!isRagDolling) creepyNoiseTimer-=Time.deltaTime;
		if (creepyNoiseTimer<0)
		{
			// Integer Random.Range excludes the maximum, so this plays TALK1 or TALK2.
			soundTrigger("TALK"+Random.Range(1,3));
			resetCreepyNoiseTimer();
		}
		
		
		if (controller==null) state=STATE.COLLAPSED;

		
		if (state == STATE.DEFAULT) state = STATE.PATROL;

		if (state!=STATE.COLLAPSED)
		{
			// Burning for more than 20 forces a ragdoll collapse. A collapsed zombie is not
			// checked again.
			if (flammable.burningTimer > 20)
			{
				enableRagDoll();
				state = STATE.COLLAPSED;
			}
		}



		float MINIMUMATTACKRANGE = 1.2f;
		float MINIMUMATTACKRANGE_BLUNT = 1.4f;

		if (attention!=null)
		{
			string[] animset = { "attack1", "attack_2", "attack_3", "attack_4" };

			if (attention.script.isUnconscious)
			{
				anim_closeAttack = "attack_ground";
			}
			else
			{
				// Flooring a value from 0 up to 3.999 gives indices 0 to 3, each about equally
				// likely and never out of range.
				anim_closeAttack = animset[Mathf.FloorToInt(Random.Range(0, animset.Length - 0.001f))];
			}
		}

		switch (state)
		{
			
		case STATE.PATROL:
			avoidTraps = true;

			Patrol();

			// Patrol gives way to chasing only for an audible target that is hostile or not yet
			// identified, is conscious, and is not an unidentified friendly.
			if (attention!=null)
			{
				if (attention.isAudible)
				{
					if ((attention.isHostile) || (attention.isIdentified==false))
					{
						if ((attention.script.isUnconscious==false) && (!attention.isUnidentifiedFriendly))
						{
							pathfinder.reset();
							state=STATE.MOVETOMELEE;
						}
					}
				}
			}

			break;



		case STATE.COLLAPSED:
			
			Collapse();
			break;
			
		case STATE.MOVETOMELEE:

			avoidTraps = false;

			if (attention.isAudible)
			{
				anim_track_move = "walk_fast";
			}
			else
			{
				anim_track_move = "stalk";
			}
				
			bool goalreached = MoveToMelee();
	
			// The zombie gives up when attention is gone, when the target proves friendly, or when
			// the target can't be located and it is already within 1.4 of the last known spot.
			if ((attention==null)||
				((attention.isIdentified && !attention.isHostile) || 
				((attention.isLocatable==false) && (inAttackRange(attention.lastKnownPosition, MINIMUMATTACKRANGE_BLUNT))))) giveUp();
			else
			if ((attention.isLocatable) && (inAttackRange(attention.lastKnownPosition, MINIMUMATTACKRANGE)) && attention.isHostile)
			{
				pathfinder.reset();
				state = STATE.ATTACK;
			}
			else
			if (!goalreached)
			{ 
				state = STATE.TRACK;  // if movetomelee couldn't reach position, maybe by track it could!
				pathfinder.reset();
			}
			else
			if (attention.isIdentified && attention.isHostile == false)
			{

				giveUp();

			}


			break;


		case STATE.TRACK:
			avoidTraps = false;
			TrackTarget();
			
			if ((attention.isLocatable) && (inAttackRange(attention.lastKnownPosition, MINIMUMATTACKRANGE)) && attention.isHostile)
			{
				
				pathfinder.reset();
				state = STATE.ATTACK;
				
			}
			else
			


			if ((attention!=null) && (attention.isLocatable) &&
				(walktest.canWalkToThrough(lookaxis.transform.position, attention.lastKnownPosition, layers.ALLSCENERYOBSTRUCTIONS()))&&(attention.script.isLookForMore==false))
			{
				
				// The zombie returns to MOVETOMELEE only after more than one second in total of a
				// clear walkable line to the target.
				switchStateTimer+=Time.deltaTime;
				if (switchStateTimer>1)
				{
					switchStateTimer=0;
					looktime=0;
					state=STATE.MOVETOMELEE;
					pathfinder.reset();

				}
			}
			else
			if ((attention==null) || (attention.isIdentified && attention.isHostile == false))
			{
					
					looktime = 0;

					giveUp();

			}
			
			break;

		case STATE.ATTACK:


			// Each clip's first timing value matches the attack event time registered for it in
			// Start, for example 0.4333 for attack1 and 0.2 for attack_3.
			if (currentanim == "attack1")
			{
				meleeAttack(0.43333330f, 0.60f, "attack1");
			}
			else
			if (currentanim == "attack_2")
			{
				meleeAttack(0.53333330f, 0.7f, "attack_2");
			}
			else
			if (currentanim == "attack_3")
			{
				meleeAttack(0.2f, 0.333333333f, "attack_3");
			}
			else
			if (currentanim == "attack_4")
			{
				meleeAttack(0.4f, 0.566666666f, "attack_4");
			}
			else
			{
				meleeAttack(0.43333330f, 0.60f);
			}

			attackTimer+=Time.deltaTime;

			// Every 4 seconds in ATTACK, awareness is refreshed and the zombie gives up with about
			// a 70% chance, when the roll exceeds 0.3.
			if (attackTimer>4)
			{
				AwareOfSurroundings();

				attackTimer=0;
				
				if (Random.Range(0f,1f)>0.3f)
				 giveUp();
			}
			else
			if ((attention==null)||(!attention.isVisible && (inAttackRange(attention.lastKnownPosition, MINIMUMATTACKRANGE_BLUNT))) )
			{

				giveUp();
				attackTimer = 0;

			}
			else 
			if (inAttackRange(attention.lastKnownPosition, MINIMUMATTACKRANGE_BLUNT)==false)
			{

				pathfinder.reset();
				state = STATE.MOVETOMELEE;

				attackTimer=0;

			}


			break;
			
			
		default:
			state = STATE.PATROL;
			break;
			
		}

		


	
		// Converts the radian facing offset to degrees and scales it by lookextents. For example,
		// PI/6 is 30 degrees, which with an extent of 60 gives a blend of 0.5.
		AnimationBlendStatic("look_horizontal", 11, facinglookingdelta/Mathf.PI*180.0f/lookextents, Time.deltaTime);
		
		// DeltaAngle maps the 0–360 pitch to -180..180, so 350 becomes -10 and blends at -10/60 ≈
		// -0.17.
		float angle = Mathf.DeltaAngle(0,lookaxis.transform.rotation.eulerAngles.x);

  		AnimationBlendStatic("look_vertical", 10, angle/60.0f, Time.deltaTime);

		

		AimAtDestination();




		base.Update();


	}

}
