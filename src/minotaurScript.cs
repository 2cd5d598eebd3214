/*
 * Drives a minotaur that patrols, stops to watch anything lively, charges hostile targets and
 * stalks targets it can no longer see. Sensory rules are plugged into the sensory zone in Start
 * and rank hostile, very loud and very bright items first. The energy field ties states together:
 * it builds while watching a target in clear view, and a charge begins once it reaches 1.5, which
 * the charge then spends. Update rebuilds the minotaur's own noise flags each frame, runs one
 * state, then aims and blends the head before base.Update.
 */
using UnityEngine;

public class minotaurScript : standardMonsterScript {

	private GameObject head;
	private RenderTexture camrender;
	
	/// <summary>
	/// Seconds of charge built up: WatchTarget adds frame time, Charge subtracts it, and recovery
	/// from a collapse resets it to 0.
	/// </summary>
	private float energy;
	
	/// <summary>
	/// When set, Update forces PATROL every frame, so no other state lasts beyond that frame.
	/// </summary>
	public bool doNothing;
	
	void Start () {
		anim_idle = "idleR";
		anim_walk = "walk";
		anim_closeAttack = "";
		anim_walkturnleft = "turn45_left";
		anim_walkturnright = "turn45_right";
		anim_search = "searching";
		anim_giveup = "giveup";
		anim_track_turnleft = "stalk_turnleft";
		anim_track_turnright = "stalk_turnright";
		anim_track_move = "stalking";
		
		anim_giveupSound="ANGRY";
		
		anims = gameObject.transform.Find("minotaur").gameObject.GetComponent<Animation>();
		
		base.Start();

		input = new characterInput(characterInput.ControllerType.NONE, 0); // we're not controlled by external input
		
		walktest = new connectionChecker(0.5f, 1.1f);		// the minotaurs aren't really allowed to walk near firepits or doorays
		walktest.selfGameObject = gameObject;
		walktest.onlyTestTheFirstFewPoints = true;
		
		head=gameObject.transform.Find("minotaur/Minotaur_Root/Minotaur_LowerBack/Minotaur_Chest/Minotaur_Chest1/Minotaur_Chest2/Minotaur_Neck/Minotaur_Head").gameObject;
		GameObject breath = gameObject.transform.Find("breath").gameObject;
		rig_root = gameObject.transform.Find("minotaur/Minotaur_Root").gameObject;
		assignParts(rig_root, this);
		
		attackZone = new attackZoneScript[1];
		attackZone[0] = gameObject.transform.Find("attackZone").gameObject.GetComponent<attackZoneScript>();
		senseZone = gameObject.transform.Find("sensoryZone").gameObject.GetComponent<sensoryZoneScript>();
		
		attackZone[0].creatureScript = this;
		// Every breathingScript on the breath object is set up before the object is moved onto the
		// head bone.
		breathingScript[] breathscripts = breath.GetComponents<breathingScript>();
		foreach(breathingScript singlebreathscript in breathscripts){
			singlebreathscript.setup();
		}
		
		breath.transform.parent = head.transform;
		senseZone.isInteresting = null;
		senseZone.isInteresting += holdsAttention;
		senseZone.examinationSpeed = null;
		senseZone.examinationSpeed += examinationSpeed;
		senseZone.isFirstMoreInteresting = null;
		senseZone.isFirstMoreInteresting += minotaurIsFirstTargetMoreInteresting;
		senseZone.isDistraction = null;
		senseZone.isDistraction += isDistractionForMinotaur;

		attackZone[0].gameObject.transform.parent = head.transform;
		senseZone.gameObject.transform.parent = head.transform;
		
		AnimationSetProperties("walk",57.28f, new Vector3(0,0,0.8f), animProps.locktype.OFF);
		// Event times are scaled by 60/90, e.g. 0.55 becomes about 0.367 and 2.5 about 1.667.
		AnimationAddEvent("walk","walk_footstep",0.55f*60/90,"");
		AnimationAddEvent("walk","walk_footstep",2.5f*60/90,"2");
		
		AnimationSetProperties("idleR", 0, new Vector3(0,0,0), animProps.locktype.OFF);
		
		AnimationSetProperties("stalking",57.28f, new Vector3(0,0,1.2f), animProps.locktype.OFF);
		AnimationSetSpeed("stalking",1.5f);
		AnimationAddEvent("stalking","creep_footstep",1.4f*60/90,"");
		AnimationAddEvent("stalking","creep_footstep",2.85f*60/90,"2");
		AnimationAddEvent("stalking","creep_footstep",0.7f*60/90,"3");
		AnimationAddEvent("stalking","creep_footstep",1.85f*60/90,"4");
		
		AnimationSetProperties("searching", 0, new Vector3(0,0,0), animProps.locktype.OFF);

		AnimationSetProperties("stalkintro", 0, new Vector3(0,0,0), animProps.locktype.MOVEMENT);
		AnimationSetLooping("stalkintro", false);

		AnimationSetProperties("giveup", 0, new Vector3(0,0,0), animProps.locktype.MOVEMENT);
		AnimationSetLooping("giveup", false);
		
		AnimationSetProperties("charge",57.28f, new Vector3(0,0,7), animProps.locktype.OFF);
		AnimationAddEvent("charge","walk_footstep",0.6f,"");
		AnimationAddEvent("charge","walk_footstep",0.8f,"2");

		AnimationSetProperties("charge_idle", 0, new Vector3(0,0,0), animProps.locktype.OFF);
		
		// The rate is 90*0.5 = 45 divided by the clip length, so one full play adds up to 45.
		AnimationSetProperties("turn45_left", 90.0f*0.5f/AnimLen("turn45_left"), new Vector3(0,0,0), animProps.locktype.MOVEMENT);
		AnimationSetLooping("turn45_left", false);

		AnimationSetProperties("turn45_right", 90.0f*0.5f/AnimLen("turn45_right"), new Vector3(0,0,0), animProps.locktype.MOVEMENT);
		AnimationSetLooping("turn45_right", false);
		
		AnimationSetProperties("stalk_turnleft", 90.0f*0.5f/AnimLen("stalk_turnleft"), new Vector3(0,0,0), animProps.locktype.MOVEMENT);
		AnimationSetLooping("stalk_turnleft", false);

		AnimationSetProperties("stalk_turnright", 90.0f*0.5f/AnimLen("stalk_turnright"), new Vector3(0,0,0), animProps.locktype.MOVEMENT);
		AnimationSetLooping("stalk_turnright", false);

		AnimationSetProperties("look_horizontal", 0, new Vector3(0,0,0), animProps.locktype.OFF);
		AnimationSetProperties("look_vertical", 0, new Vector3(0,0,0), animProps.locktype.OFF);
		
		AnimationSetProperties("stalk_look",0,new Vector3(0,0,0),animProps.locktype.OFF);

		AnimationSetProperties("recover_front", 0, new Vector3(0,0,0), animProps.locktype.MOVEMENT);
		AnimationSetLooping("recover_front", false);
		AnimationSetForbidBlending("recover_front");
		
		disableRagDoll();
		
		flammable=interestingobjectscript.gameObject.GetComponent<isFlammableScript>();
		
	}
	
	public override bool holdsAttention(sensoryItem script){
		return script.isHostile || script.script.isVeryBright;
	}
	/// <summary>
	/// Very bright items are examined at a fifth of the normal rate (0.04), and only when visible
	/// within 20 degrees. This check comes before the isLookForMore test, so a bright item is still
	/// examined even if that flag is set.
	/// </summary>
	public float examinationSpeed(sensoryItem script){
		float examinationspeed=0.2f;
		
		if(script.script.isVeryBright==true){
			if(script.isVisible==true && script.angleFromFocus<20){
				return examinationspeed/5f;
			} else {
				return 0f;
			}
		}
		
		if(script.script.isLookForMore==true){
			return 0;
		}
		if(script.isVisible==true && script.angleFromFocus<20){
			return examinationspeed;
		} else {
			return 0f;
		}
	}
	/// <summary>
	/// Compares two items by a fixed list of criteria in order, and the first criterion on which
	/// they differ decides. The order is: visible and hostile, heard and very loud, locatable and
	/// very bright, conscious, known position, hostile, visible, locatable and moving, audible,
	/// audible and noisy, locatable. Only when all of these match does the closer item by sdistance
	/// win. Equal distances return false.
	/// </summary>
	public static bool minotaurIsFirstTargetMoreInteresting(sensoryItem s1, sensoryItem s2) {
		if((s1.isVisible==true && s1.isHostile==true) != (s2.isVisible==true && s2.isHostile==true)){
			return (s1.isVisible==true && s1.isHostile==true);
		}
		if((s1.wasAudible==true && s1.script.isVeryLoud==true) != (s2.wasAudible==true && s2.script.isVeryLoud==true)){
			return (s1.wasAudible==true && s1.script.isVeryLoud==true);
		}
		if((s1.isLocatable==true && s1.script.isVeryBright==true) != (s2.isLocatable==true && s2.script.isVeryBright==true)){
			return (s1.isLocatable==true && s1.script.isVeryBright==true);
		}
		if(s1.script.isUnconscious!=s2.script.isUnconscious){
			return !s1.script.isUnconscious;
		}
		if(s1.isUnknownPosition!=s2.isUnknownPosition){
			return !s1.isUnknownPosition;
		}
		if(s1.isHostile != s2.isHostile){
			return s1.isHostile;
		}		
		if(s1.isVisible != s2.isVisible){
			return s1.isVisible;
		}
		if((s1.isLocatable==true && s1.isMoving==true)!=(s2.isLocatable==true && s2.isMoving==true)){
			return (s1.isLocatable==true && s1.isMoving==true);
		}
		if(s1.isAudible != s2.isAudible){
			return s1.isAudible;
		}
		if((s1.isAudible==true && s1.script.isNoisy==true) != (s2.isAudible==true && s2.script.isNoisy==true)){
			return (s1.isAudible==true && s1.script.isNoisy==true);
		}
		if(s1.isLocatable != s2.isLocatable){
			return s1.isLocatable;
		}
		return s1.sdistance<s2.sdistance;		
	}
	public static bool isDistractionForMinotaur(sensoryItem s) {
		// A hostile item counts if visible or with sdistance under 16. Any very loud item counts,
		// and a very bright one counts only while moving.
		return (s.isHostile==true && (s.isVisible==true || s.sdistance<16)) || s.script.isVeryLoud || (s.script.isVeryBright==true && s.isMoving==true);
	}
	
	/// <summary>
	/// Reads attention without a null check, so it must only run while a target is held. Marking
	/// the minotaur very loud lasts just this frame, since Update clears the flags first.
	/// </summary>
	private void Charge(){
		interestingobjectscript.isVeryLoud=true;
		breath_sfx="BREATH_CHARGE";

		isDoingSomethingEnergetic=true;

		attackZone[0].attacking=true;
		
		destination=attention.lastKnownPosition;
		
		energy-=Time.deltaTime;
		Animate("charge",false, null);
		
	}
	
	private void WatchTarget(){

		isDoingSomethingEnergetic=true;
		
		attackZone[0].attacking=false;
		
		AwareOfSurroundings();
		
		// Energy builds only while the target is locatable, not flagged isLookForMore and
		// reachable by a clear walk. For example, from 0 at 60 frames per second it takes 90
		// frames to reach 1.5.
		if(attention !=null && attention.isLocatable==true && attention.script.isLookForMore==false && walktest.canWalkToThrough(attention.lastKnownPosition, layers.ALLSCENERYOBSTRUCTIONS())==true){
			
			pathfinder.reset();
			
			energy+=Time.deltaTime;
			
			// With enough energy, an unconscious target is given up on with the angry giveup,
			// while a hostile one starts the charge.
			if(energy>=1.5 && attention.script.isUnconscious==true){
				looktime=0;
				
				Animate(anim_giveup,false, null);
				soundTrigger(anim_giveupSound);
				state = STATE.PATROL;
				pathfinder.reset();
			} else {
				if(energy>=1.5 && attention.isHostile==true){
					state = STATE.ATTACK;
					soundTrigger("CHARGE");
					FaceFocusImmediately();
				}
			}
			
			destination=attention.lastKnownPosition;
			// Plays the idle pose only when no turn clip was needed to face the target this frame.
			if(turnIfNeeded(anim_track_turnleft,anim_track_turnright)==false){
				Animate("charge_idle",false, null);
			}				
			
		} else {
			// The target is still locatable but the clear walk failed, so the minotaur stalks it.
			// Otherwise it searches for up to the 9 passed to attemptToLocateTarget.
			if(attention!=null && attention.isLocatable==true){
				// we've lost visual but are still here!
				state=STATE.TRACK;
				Animate("stalkintro",false, null);
				pathfinder.reset();
				
			} else {
				attemptToLocateTarget(9f);
			}
		}
	}
	
	private void Collapse(){
		pathfinder.reset();
		attackZone[0].attacking=false;
		isDoingSomethingEnergetic=false;
		if(isRagDolling){
			Animate(anim_idle,false, null);
		}
		switchStateTimer+=Time.deltaTime;
		// After more than 7 s of ragdoll, unless a fatal body part was lost, it stands up with
		// attention and energy cleared. The recover clip starts before the ragdoll is turned off.
		if(switchStateTimer>7f && isRagDolling==true && fatal_bodypart_loss==false){
			switchStateTimer=0;
			attention=null;
			energy=0;
			AnimateImmediate("recover_front",null);
			disableRagDoll();
			state=STATE.PATROL;
		}
	}
		
		
	void Update () {
		
		// The flags are cleared and then the minotaur is marked barely audible, so only Charge
		// makes it louder, and only while charging.
		interestingobjectscript.Clear();
		interestingobjectscript.isBarelyAudible=true;
		breath_sfx="BREATH";
		
		if(doNothing==true || state == STATE.DEFAULT){
			state = STATE.PATROL;
		}
		
		if(controller==null){
			state = STATE.COLLAPSED; // if missing controller
		}


		// After more than 20 s of burning it is put out instead of collapsing the minotaur.
		if(flammable.burningTimer>20){
			flammable.isLit=false;
		}
		
		switch (state)
		{
			case STATE.PATROL:

				avoidTraps=true;

				Patrol();
				
				// Both tests need animlock OFF, so a locking clip such as giveup or a turn plays
				// to its end before WATCH can start.
				bool foundLit = (attention!=null && (animlock==animProps.locktype.OFF) && attention.script.isLookForMore==true && attention.script.isLit==true);
				bool foundLively = (attention!=null && attention.isUnidentifiedFriendly==false && (animlock==animProps.locktype.OFF) && attention.isLocatable==true && attention.script.isUnconscious==false 
						&& (attention.isHostile==true || (attention.script.isLit==true && attention.script.isMoving==true) || attention.script.isVeryLoud==true));
				if(foundLit || foundLively){
					state=STATE.WATCH;
					pathfinder.reset();
				}
				
				break;
			case STATE.ATTACK:
				
				avoidTraps=false;
				
				Charge ();
				
				break;
			case STATE.WATCH:
				
				WatchTarget();

				// Cleared every frame in WATCH, so the 1 s count in TRACK always starts from zero.
				switchStateTimer=0;
				
				break;
			case STATE.TRACK:
				
				avoidTraps=false;
							
				TrackTarget();
				
				// A clear walk from the look axis that lasts more than 1 s in total sends it back
				// to WATCH, where energy builds toward a charge.
				if(attention != null && attention.isLocatable==true && walktest.canWalkToThrough(lookaxis.transform.position, attention.lastKnownPosition, layers.ALLSCENERYOBSTRUCTIONS())==true && attention.script.isLookForMore==false){
					switchStateTimer+=Time.deltaTime;
					if(switchStateTimer>1.0f){
						switchStateTimer=0;
						looktime=0;
						state=STATE.WATCH;
						pathfinder.reset();
					}
				} else {
					if(attention==null){
						// we don't see anything you'd call a threat, give up
						looktime=0;
						giveUp();
					}
				}
								
				break;
			case STATE.COLLAPSED:

				Collapse();
				
				break; // just sit there and do nothing
			default:
				state = STATE.PATROL;
				break;
		}
		
		AimAtDestination();
		
		AnimationBlendStatic("look_horizontal",11,facinglookingdelta/Mathf.PI*180.0f/lookextents,Time.deltaTime);
		float vertlook = Mathf.DeltaAngle(0,lookaxis.transform.rotation.eulerAngles.x);
		AnimationBlendStatic("look_vertical",10,vertlook/60.0f,Time.deltaTime);

		base.Update();
		
	}

	
}
