/*
 * Drives a bear monster that starts posed in an ambush, either holding a tray or growling, and
 * then runs a per-frame state machine over fields shared with standardMonsterScript. Start names
 * the clips, moves the sensory zone and three attack zones onto bones, registers animation timing
 * and picks the ambush variant. Update then steps state through WAIT, RANGEATTACK, PATROL,
 * MOVETOMELEE, TRACK, ATTACK and COLLAPSED. Each frame ends with AimAtDestination and base.Update,
 * so the destination and clip chosen in the switch are acted on in that same frame.
 */
using UnityEngine;

public class bearScript : standardMonsterScript {

	/// <summary>
	/// Clip names for the ambush variant chosen in Start; they are read only in WAIT and
	/// RANGEATTACK.
	/// </summary>
	private string ambush_wait = "";
	private string ambush_attack = "";
	protected float creepyNoiseTimer;
	public GameObject tray;
	public GameObject trayAttachPoint;
	public GameObject[] trayHands;	
	/// <summary>
	/// Seconds spent in WAIT. The tray is released and the ambush attack allowed only once this
	/// passes 1.
	/// </summary>
	private float startTimer;
	
	/// <summary>
	/// Width in degrees of the cone in front of the bear, measured from its facing, inside which it
	/// starts an attack or stays in ATTACK.
	/// </summary>
	static private float ATTACK_ANGLE = 45f;

	
	void Start () {
		anim_idle = "Idle";
		anim_walk = "Walk";
		anim_track_move = "Walk";
		
		anim_search = "Idle";
		anim_giveup = "Idle";
		anim_closeAttack = "Lunge attack";
		anim_walkturnleft = "Turn Left";
		anim_walkturnright = "Turn Right";
		anim_track_turnleft = "Turn Left";
		anim_track_turnright = "Turn Right";
		makesNoiseMoving = false;
		makesSlightNoiseMoving = true;
		senseZone = gameObject.transform.Find("sensoryZone").gameObject.GetComponent<sensoryZoneScript>();
		
		// Each zone is parented to a bone (head, left elbow, right elbow), so its hit area moves
		// with the lunge and arm swings of the animation.
		attackZone = new attackZoneScript[3];
		attackZone[0] = gameObject.transform.Find("attackZone").gameObject.GetComponent<attackZoneScript>();
		attackZone[0].creatureScript = this;
		attackZone[0].gameObject.transform.parent = gameObject.transform.Find("Anim/Bear_Root/Bear_LowerBack/Bear_Chest/Bear_Chest1/Bear_Chest2/Bear_Neck/Bear_Neck01/Bear_Head").transform;

		attackZone[1] = gameObject.transform.Find("attackZoneLArm").gameObject.GetComponent<attackZoneScript>();
		attackZone[1].creatureScript = this;
		attackZone[1].transform.parent = transform.Find ("Anim/Bear_Root/Bear_LowerBack/Bear_Chest/Bear_Chest1/Bear_Chest2/Bear_LeftCollar/Bear_LeftShoulder/Bear_LeftElbow").transform;


		attackZone[2] = gameObject.transform.Find("attackZoneRArm").gameObject.GetComponent<attackZoneScript>();
		attackZone[2].creatureScript = this;
		attackZone[2].transform.parent = transform.Find ("Anim/Bear_Root/Bear_LowerBack/Bear_Chest/Bear_Chest1/Bear_Chest2/Bear_RightCollar/Bear_RightShoulder/Bear_RightElbow").transform;

		anims = gameObject.transform.Find("Anim").gameObject.GetComponent<Animation>();
		base.Start();
		
		// Setting each delegate to null before += drops any handler added earlier, so only this
		// class's tests are used.
		senseZone.isInteresting = null;
		senseZone.isInteresting += holdsAttention;
		senseZone.examinationSpeed = null;
		senseZone.examinationSpeed += examinationSpeed;
		senseZone.transform.parent = gameObject.transform.Find("Anim/Bear_Root/Bear_LowerBack/Bear_Chest/Bear_Chest1/Bear_Chest2/Bear_Neck/Bear_Neck01/Bear_Head").transform;
		input = new characterInput(characterInput.ControllerType.NONE, 0); // we're not controlled by external input
		
		walktest = new connectionChecker(0.5f, 0.7f);
		walktest.selfGameObject = gameObject;
		walktest.onlyTestTheFirstFewPoints = true;
		
		rig_root = gameObject.transform.Find("Anim/Bear_Root").gameObject;
		assignParts(rig_root, this);
		
		AnimationSetProperties("Walk", 57.28f, new Vector3(0,0,1.0f), animProps.locktype.OFF);
		AnimationSetProperties("Fast Walk", 57.28f, new Vector3(0,0,3.0f), animProps.locktype.OFF);

		// The rate is 45 divided by the clip length. For example, a 1.5 s clip gives 30 per
		// second, so one full play adds up to 45.
		AnimationSetProperties ("Turn Left", 45.0f/AnimLen("Turn Left"), new Vector3(0,0,0), animProps.locktype.MOVEMENT);
		AnimationSetLooping("Turn Left", false);

		AnimationSetProperties ("Turn Right", 45.0f/AnimLen("Turn Right"), new Vector3(0,0,0), animProps.locktype.MOVEMENT);
		AnimationSetLooping("Turn Right", false);

		AnimationSetProperties("tray static", 0, new Vector3(0,0,0), animProps.locktype.OFF);
		
		AnimationSetProperties("tray attack", 57.28f, new Vector3(0,0,3.0f), animProps.locktype.MOVEMENT);
		AnimationSetMovetimes("tray attack", 1.0f/3.0f, 1.6f/1.5f);
		
		AnimationSetProperties("growl static", 0, new Vector3(0,0,0), animProps.locktype.OFF);
		
		AnimationSetProperties("growl attack", 57.28f, new Vector3(0,0,3.0f), animProps.locktype.MOVEMENT);
		AnimationSetMovetimes("growl attack", 0.0f, 1.6f/1.5f);
		
		AnimationSetProperties("floor attack", 0, new Vector3(0,0,0), animProps.locktype.MOVEMENT);
		
		AnimationSetProperties("Idle", 0, new Vector3(0,0,0), animProps.locktype.OFF);
		
		AnimationSetProperties("Lunge attack", 57.28f, new Vector3(0,0,4.0f), animProps.locktype.MOVEMENT);
		// The "attack" event at 0.95/1.5 ≈ 0.633 falls inside the move window of about 0.167 to
		// 0.667 set on the next line.
		AnimationAddEvent("Lunge attack","attack",0.95f/1.5f,"");
		AnimationSetMovetimes("Lunge attack", 0.25f/1.5f, 1.0f/1.5f);

		AnimationSetProperties("Looking_h", 0, new Vector3(0,0,0), animProps.locktype.OFF);
		AnimationSetProperties("Looking_v", 0, new Vector3(0,0,0), animProps.locktype.OFF);
		
		disableRagDoll();
		
		// Range with int bounds excludes 100, so 51 to 99 wins: the tray variant comes up 49 times
		// in 100. The growl variant destroys the unused tray.
		if(UnityEngine.Random.Range(0,100)>50){
			ambush_wait="tray static";
			ambush_attack="tray attack";
			itemFactory.attachRecursive(trayAttachPoint);
		} else {
			ambush_wait="growl static";
			ambush_attack="growl attack";
			Destroy(tray);
		}	
		
		flammable=interestingobjectscript.gameObject.GetComponent<isFlammableScript>();

		state = STATE.WAIT;
	}
	
	/// <summary>
	/// Only hostile items keep the bear's attention; lights, noises and friendly items are ignored.
	/// </summary>
	public override bool holdsAttention(sensoryItem script){
		return script.isHostile;
	}
	/// <summary>
	/// Items flagged isLookForMore are never examined. Any other item is examined at once (10000)
	/// if locatable, otherwise not at all.
	/// </summary>
	public float examinationSpeed(sensoryItem script){
		float maxfocus=10000f;
		
		if(script.script.isLookForMore==true){
			return 0;
		}
		
		if(script.isLocatable==true){
			return maxfocus;
		} else {
			return 0f;
		}
	}
	private void resetCreepyNoiseTimer(){
		creepyNoiseTimer=UnityEngine.Random.Range(10f,100f);
	}
	
	/// <summary>
	/// Stops pathing and clears attacking on every non-null zone, so a downed bear deals no damage.
	/// </summary>
	private void Collapse(){
		pathfinder.reset();
		foreach (attackZoneScript zone in attackZone)
		{
			if(zone!=null){
				zone.attacking=false;
			}
		}
		isDoingSomethingEnergetic=false;
		if(isRagDolling){
			Animate(anim_idle,false, null);
		}
		
	}
	
	/// <summary>
	/// Resets to the normal walk every frame and upgrades to "Fast Walk" only while attention is
	/// hostile, so the pace drops back as soon as that changes.
	/// </summary>
	private void fastWalkIfNeeded(){
		anim_walk = "Walk";
		anim_track_move = "Walk";
		
		if(attention!=null && attention.isHostile){
			anim_walk = "Fast Walk";
			anim_track_move = "Fast Walk";
		}
	}
	
	void Update () {
		
		// The bear's own sensory flags are cleared each frame and set again only by code that runs
		// this frame.
		interestingobjectscript.Clear();
		if(isRagDolling==false){
			creepyNoiseTimer-=Time.deltaTime;
		}
		
		if(controller==null){
			state = STATE.COLLAPSED; // if missing controller
		}
		
		if(state==STATE.DEFAULT){
			state = STATE.PATROL;
		}

		// After more than 20 s of burning the bear goes ragdoll. The state check makes
		// enableRagDoll run only once.
		if(state!=STATE.COLLAPSED&&flammable.burningTimer>20){
			enableRagDoll();
			state=STATE.COLLAPSED;
		}
		
		float max_attack_distance_when_standing=3.8f;	// 2.0 when unarmed, IF the anim attack is explicitly the short body smash across the body
		float max_attack_distance_allowed=4.1f;		// 2.0 when unarmed, IF the anim attack is explicitly the short body smash across the body
		
		fastWalkIfNeeded ();
		
		switch (state)
		{
		case STATE.WAIT:
		
			AwareOfSurroundings();
								
			Animate(ambush_wait,false, null);
			
			startTimer+=Time.deltaTime;

			// After 1 s the tray leaves kinematic mode and physics takes over. The destroyed tray
			// of the growl variant tests as false, so this is skipped.
			if(startTimer>1.0f){
				if(tray && tray.GetComponent<Rigidbody>()){
					tray.GetComponent<Rigidbody>().isKinematic=false;
				}
			}

			// we have a target, within our preferred range, that's good enough
			if(attention!=null && startTimer>1.0f){
				destination = attention.lastKnownPosition;
				// The ambush fires only on a hostile target inside the attack cone with sdistance
				// under 16. The bear then plays the lunge clip and waits for it in RANGEATTACK.
				if(attention.isHostile==true && attention.angleFromFocus<ATTACK_ANGLE){
					if(attention.sdistance<16.0f){
						Animate(ambush_attack,false, null);
						state = STATE.RANGEATTACK;
						soundTrigger("CHARGE");
						foreach(GameObject singleTray in trayHands){
							Destroy(singleTray);
							trayHands=null;
						}
					}
				}
			}
			break;
		case STATE.RANGEATTACK:
			// At 90% of the current clip it hands over to MOVETOMELEE. Until then meleeAttack runs
			// with the ambush clip, and the growl variant passes 1 instead of 1.5.
			if(anims[currentanim].normalizedTime>0.9){
				state=STATE.MOVETOMELEE;
			} else {
				if(ambush_attack=="growl attack"){
					meleeAttack(1f/15f,1f,ambush_attack);
				} else {
					meleeAttack(1f/15f,1.5f,ambush_attack);
				}
			}
			break;
		case STATE.PATROL:
			avoidTraps=true;
			
			Patrol();
			
			// we have a target, within our preferred range, that's good enough
			if(attention!=null && inAttackRange(attention.lastKnownPosition, max_attack_distance_allowed) && attention.isVisible && attention.isHostile && attention.script.isUnconscious==false && attentionAngle<ATTACK_ANGLE){
				pathfinder.reset();
				FaceFocusImmediately();
				state = STATE.ATTACK;
				soundTrigger("CHARGE");
			} else {
				// A visible, conscious hostile outside attack range starts a chase, unless it is
				// still an unidentified friendly.
				if(attention!=null && attention.isVisible && attention.isHostile && attention.script.isUnconscious==false && attention.isUnidentifiedFriendly==false){
					pathfinder.reset();
					state = STATE.MOVETOMELEE;
				}
			}
			break;
		case STATE.COLLAPSED:
			
			Collapse();
			
			break; // just sit there and do nothing	
		case STATE.MOVETOMELEE:
		
			avoidTraps=false;
			bool targetStillOnHomeNode = MoveToMelee();
			
			// The third case gives up when the bear has reached within 2 units (sqrMagnitude < 4)
			// of a last known position it can no longer locate.
			if( attention==null
					||
				(attention.isIdentified==true && attention.isHostile==false)
					||
				(attention.isLocatable==false && (attention.lastKnownPosition-transform.position).sqrMagnitude<4.0f)
			){
				// we don't see anything you'd call a threat, give up
				giveUp();
			} else if(inAttackRange(attention.lastKnownPosition, max_attack_distance_when_standing) && attention.isVisible && attention.isHostile && attentionAngle<ATTACK_ANGLE && attention.script.isUnconscious==false){
				pathfinder.reset();
				FaceFocusImmediately();
				state = STATE.ATTACK;
				soundTrigger("CHARGE");
			} else {
				// we still see something we don't like, but...
				// ...we need to chase it, we can't get there		-> go to TRACK mode
				// ...we're in the same pathfinding node, just because we chose not to go closer			-> like in TRACK, but a bit closer
				if(targetStillOnHomeNode==false){	
					state = STATE.TRACK;
					pathfinder.reset();
				} else {
					if(attention.isIdentified==true && attention.isHostile==false){
						// if we get here, this doesn't matter. But in case we accidentally chose a state compatible with getting here...
						// ...take the interest off it since we've seen another alternative
						giveUp();
					}
				}
				
			}
			break;
		case STATE.TRACK:
		
			avoidTraps=true;
		
			TrackTarget();
	
			if( attention!=null
					&& attention.isLocatable==true 
					&& inAttackRange(attention.lastKnownPosition, max_attack_distance_when_standing) 
					&& attention.isHostile 
					&& attention.isVisible 
					&& attentionAngle<ATTACK_ANGLE
			){
				if(attention.script.isUnconscious==false){
					pathfinder.reset();
					FaceFocusImmediately();
					state = STATE.ATTACK;
					soundTrigger("CHARGE");
				} else {
					// sdistance is compared with 1.5*1.5 = 2.25. Near an unconscious target the
					// bear plays the floor attack once and returns to patrol instead of attacking.
					if(attention.sdistance<1.5f*1.5f){
						
						Animate("floor attack",false, null);
						switchStateTimer=0;
						looktime=0;
						state = STATE.PATROL;
						pathfinder.reset();
						
					}
				}
			} else {
				if(attention!=null && attention.isLocatable==true && walktest.canWalkToThrough(lookaxis.transform.position, attention.lastKnownPosition, layers.ALLSCENERYOBSTRUCTIONS()) == true && attention.script.isLookForMore==false){
				// we have moved into line of sight, but we're so close we aren't in attack range
					switchStateTimer+=Time.deltaTime;
					if(switchStateTimer>1.0f){
						switchStateTimer=0;
						looktime=0;
						state = STATE.MOVETOMELEE;
						pathfinder.reset();
					}
				} else {
					if(attention==null || (attention.isIdentified==true && attention.isHostile==false)){
						// we don't see anything you'd call a threat, give up
						looktime=0;
						giveUp();
					}
				}
			}
			
			break;
		case STATE.ATTACK:
		{
			Debug.Log (attentionAngle);
			// When no locking clip is playing, the attack is over and the bear goes back to
			// closing in. meleeAttack still runs for this frame.
			if(animlock==animProps.locktype.OFF){
				pathfinder.reset();
				state = STATE.MOVETOMELEE;
				attackTimer=0;
			}
			
			meleeAttack(1.0f/15.0f,11.0f/15.0f,"");

			// timer to prevent permanently sticking within attack range, but not actually attacking
			attackTimer+=Time.deltaTime;
			if(attackTimer>10.0f){
				// after a while, look around to make sure there isn't something else better to attack, reset the timer
				AwareOfSurroundings();
				
				attackTimer=0;
				if(Random.Range(0.0f,1.0f)>0.3f){
					// give up 7/10
					giveUp();
				}
			} else if(attention==null || attention.script.isUnconscious==true || (attention.isVisible==false && inAttackRange(attention.lastKnownPosition, max_attack_distance_allowed)==true)){
				giveUp();
				attackTimer=0;
			} else {
				// A target beyond 4.1 or outside the cone sends the bear back to MOVETOMELEE,
				// which has to reach 3.8 before attacking again.
				if(inAttackRange(attention.lastKnownPosition, max_attack_distance_allowed)==false || attentionAngle>ATTACK_ANGLE){
					pathfinder.reset();
					state = STATE.MOVETOMELEE;
					attackTimer=0;
				}
			}
			
			break;
		}
		default:
			state = STATE.PATROL;
			break;
		}

		AimAtDestination();
		
		// The horizontal look blend is not applied during WAIT, so the ambush pose plays
		// unchanged.
		if(state!=STATE.WAIT){
			// The weight is facinglookingdelta turned from radians to degrees, divided by
			// lookextents. For example, π/4 gives 45, and with lookextents of 90 the weight is
			// 0.5.
			AnimationBlendStatic("Looking_h",11,facinglookingdelta/Mathf.PI*180.0f/lookextents,Time.deltaTime);
		}
		
		base.Update();

	}
	
}
