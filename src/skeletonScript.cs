/*
 * Runs a melee skeleton through patrol, chase, track and attack states, switching to COLLAPSED
 * when its controller is gone. Start names the animations, calls base.Start, and registers
 * per-animation properties and the attack event. It then finds both hand attach bones, restores or
 * creates the held item, and takes the attack zone from the right-hand item. Update chooses
 * transitions from the attended sensoryItem: audible hostiles start MOVETOMELEE, close ones start
 * ATTACK, a missing path falls back to TRACK, and lost or friendly targets lead to giveUp. Each
 * frame ends by updating held items, blending the look animations and calling base.Update.
 */
using UnityEngine;

public class skeletonScript : standardMonsterScript {

	protected float creepyNoiseTimer; // in seconds

	public string anim_spot;

	/// <summary>
	/// When no inventory is restored, this name is appended to decoration_prefabs/itemmount/. Names
	/// of one character or fewer are skipped.
	/// </summary>
	public string startItem = "";

	void Start(){
		anim_idle = "SkeleIdle";
		anim_walk = "SkeleWalk01";
		anim_track_move = "SkeleChase";
		anim_search = "SkeleChase";
		anim_giveup = anim_walk;
		anim_closeAttack = "SkeleSwordAttack";
		anim_spot = "SkeleSpotted";

		makesNoiseMoving = false;
		makesSlightNoiseMoving = true;

		senseZone = gameObject.transform.Find("sensoryZone").gameObject.GetComponent<sensoryZoneScript>();
		anims = gameObject.transform.Find("Skele_RIG").gameObject.GetComponent<Animation>();
        // senseZone and anims are assigned before base.Start runs.
        base.Start();

        input = new characterInput(characterInput.ControllerType.NONE, 0);

		walktest = new connectionChecker (0.5f, 0.7f);
		walktest.selfGameObject = gameObject;
		walktest.onlyTestTheFirstFewPoints = true;
		rig_root = gameObject.transform.Find ("Skele_RIG/SkeletonRig_Root").gameObject;
		assignParts (rig_root, this);

		AnimationSetProperties (anim_walk, 200.48f*1.0f, new Vector3 (0, 0, 0.5f), animProps.locktype.OFF);
		AnimationSetProperties ( "SkeleWalk02", 200.48f*1.0f, new Vector3 (0, 0, 1.1f), animProps.locktype.OFF);
		AnimationSetProperties ( "SkeleWalk03", 200.48f*1.0f, new Vector3 (0, 0, 1.4f), animProps.locktype.OFF);
		AnimationSetProperties ( "SkeleWalk04", 200.48f*1.0f, new Vector3 (0, 0, 2f), animProps.locktype.OFF);
		AnimationSetProperties ( "SkeleWalk05", 200.48f*1.0f, new Vector3 (0, 0, 2.5f), animProps.locktype.OFF);
		AnimationSetProperties ( "SkeleChase", 200.48f*1.0f, new Vector3 (0, 0, 2.0f), animProps.locktype.OFF);
		AnimationSetProperties ( "SkeleSpotted", 200.48f*1.0f, new Vector3 (0, 0, 0f), animProps.locktype.MOVEMENT);
		AnimationSetProperties ( "SkeleIdle", 0f, new Vector3 (0, 0, 0f), animProps.locktype.OFF);
		AnimationSetProperties ( "SkeleSwordAttack", 200.48f*1.0f, new Vector3 (0, 0, 0f), animProps.locktype.MOVEMENT);
		// The event time of 13/30 s matches the first value passed to meleeAttack in the ATTACK
		// state.
		AnimationAddEvent ("SkeleSwordAttack", "attack", 13.0f/30.0f);

		AnimationSetProperties ( "SkeleLook_h",0f, new Vector3 (0, 0, 0f), animProps.locktype.OFF);
		AnimationSetProperties ( "SkeleLook_v",0f, new Vector3 (0, 0, 0f), animProps.locktype.OFF);

		disableRagDoll();
		resetCreepyNoiseTimer();

		handL = rig_root.transform.Find ("SkeletonRig_LowerBack/SkeletonRig_Chest/SkeletonRig_Chest1/SkeletonRig_Chest2/" + 
			"SkeletonRig_Spine01/SkeletonRig_LeftCollar/SkeletonRig_LeftShoulder/SkeletonRig_LeftElbow/" + 
			"SkeletonRig_LeftWrist/SkeletonRig_leftHandAttach").gameObject;

		handR = rig_root.transform.Find ("SkeletonRig_LowerBack/SkeletonRig_Chest/SkeletonRig_Chest1/SkeletonRig_Chest2/" + 
			"SkeletonRig_Spine01/SkeletonRig_RightCollar/SkeletonRig_RightShoulder/SkeletonRig_RightElbow/" + 
			"SkeletonRig_RightWrist/SkeletonRig_rightHandAttach").gameObject;
		if (!RestoreInventory ()) {
			if(startItem.Length > 1)
				createItem ("decoration_prefabs/itemmount/" + startItem);
		}
		// Only a right-hand item supplies the attack zone, and this creature is set as the zone's
		// owner.
		if (inventory.heldItemRight) {
			attackZone= new attackZoneScript[1];
			attackZone[0] = inventory.heldItemRight.GetComponent<attackZoneScript>();
			attackZone [0].creatureScript = this;
		}
	}
   override public bool holdsAttention(sensoryItem script) // only react to hostiles
    {
        return script.isHostile;
    }

    public float examinationSpeed(sensoryItem script) // look at what is visible in front of it
    {
        float speed = 0.25f;
        if (script.script.isLookForMore) return 0f;

        // A visible item only counts within 30 degrees of the focus direction, and then at a fixed
        // rate of 0.25.
        if (script.isVisible && script.angleFromFocus < 30)
            return speed;
        return 0; //if we don't see it no need to look at it.
    }

	void resetCreepyNoiseTimer() {
		creepyNoiseTimer = UnityEngine.Random.Range(10.0f, 100.0f);
	}

	/// <summary>
	/// Runs every frame in COLLAPSED. Once the joints are destroyed, later passes find none, and
	/// with attackZone set to null, no swing can continue. After more than 300 s of ragdolling
	/// without fatal_bodypart_loss, it leaves the ragdoll and returns to PATROL.
	/// </summary>
	void Collapse() {
		foreach (EnhanceCharacterJoint o in rig_root.GetComponentsInChildren<EnhanceCharacterJoint>()) { // fixes collider issues.
			Destroy (o); //removes it's connection.
		}
		foreach (Joint o in rig_root.GetComponentsInChildren<Joint>()) { // fixes collider issues.
			Destroy (o); //removes it's connection.
		}
		pathfinder.reset();
		if (attackZone != null) {
			foreach(attackZoneScript az in attackZone){
				if(az!=null){
					az.attacking = false;
				}
			}
			attackZone = null;

		}
		isDoingSomethingEnergetic = false;
		if (isRagDolling)
			Animate( anim_idle, false );

		switchStateTimer += Time.deltaTime;

		if (switchStateTimer > 300 && isRagDolling && !fatal_bodypart_loss) {
			switchStateTimer = 0;

			attention = null;
			AnimateImmediate( anim_idle );
			disableRagDoll();

			state = STATE.PATROL;
		}
	}

	void Update () {

		interestingobjectscript.Clear();

		// creepyNoiseTimer only counts down while not ragdolling, and restarts at 10 to 100 s once
		// it passes zero.
		if (!isRagDolling) {
			creepyNoiseTimer -= Time.deltaTime;
		}
		if (creepyNoiseTimer<0) {	   
			resetCreepyNoiseTimer();
		}

		// A missing controller forces COLLAPSED before the switch runs.
		if (controller == null) {
			state = STATE.COLLAPSED;
		} 

		// The zero value of STATE is treated as not yet started and becomes PATROL.
		if (state == 0) {
			state = STATE.PATROL;
		}
		// Entering ATTACK needs the target within 1.4 units, but leaving it needs more than 1.51.
		// A target hovering near 1.45 therefore does not flip states every frame.
		float attackMinRange = 1.4f;
		float attackEndRange = 1.51f;
		switch (state) {
		case standardMonsterScript.STATE.PATROL:
			avoidTraps = true;
			Patrol();
			// Hostile or not-yet-identified sounds start the chase, unless the target is
			// unconscious or an unidentified friendly.
			if (attention != null && attention.isAudible && (attention.isHostile || !attention.isIdentified) &&
				(!attention.script.isUnconscious) && !attention.isUnidentifiedFriendly) {
				//go to melee stance
				pathfinder.reset();
				state = standardMonsterScript.STATE.MOVETOMELEE;
				Animate(anim_spot, false);
			}
			break;
		case standardMonsterScript.STATE.COLLAPSED:
			Collapse();
			break;
		case standardMonsterScript.STATE.MOVETOMELEE:
			avoidTraps = false;
			bool pathExists = MoveToMelee();
			// Gives up if the target is gone, known to be friendly, or out of sight while the
			// skeleton is already within 1.51 units of its last known spot.
			if (attention == null || (attention.isIdentified && !attention.isHostile) || 
				(!attention.isLocatable && inAttackRange(attention.lastKnownPosition,attackEndRange))) {
				giveUp();
			} else if (attention.isLocatable && inAttackRange(attention.lastKnownPosition,attackMinRange) && attention.isHostile) {
				pathfinder.reset();
				state = standardMonsterScript.STATE.ATTACK;
			} else if (!pathExists) {
				// MoveToMelee reporting no path falls back to TRACK, with a fresh pathfinder.
				state = standardMonsterScript.STATE.TRACK;
				pathfinder.reset();
            } else if (attention.isIdentified && !attention.isHostile) {
                giveUp();
            }
			break;
		case standardMonsterScript.STATE.TRACK:
			avoidTraps = false;
			TrackTarget();
                if (attention != null && attention.isLocatable && inAttackRange(attention.lastKnownPosition,attackMinRange) && attention.isHostile) {
				pathfinder.reset();
				state = standardMonsterScript.STATE.ATTACK;
			} else if (attention != null && attention.isLocatable && walktest.canWalkToThrough(lookaxis.transform.position,attention.lastKnownPosition,layers.ALLSCENERYOBSTRUCTIONS() ) &&
                !attention.script.isLookForMore) 
            {
				// A clear walk line from the look axis to the target must add up to more than 1 s
				// before returning to MOVETOMELEE. switchStateTimer is not cleared when the line
				// breaks.
				switchStateTimer += Time.deltaTime;
				if (switchStateTimer > 1) {
					switchStateTimer = 0; looktime = 0;
				state = standardMonsterScript.STATE.MOVETOMELEE;
					pathfinder.reset();
				}
			} else if (attention == null || (attention.isIdentified && !attention.isHostile)) {
				looktime = 0;
				giveUp(); 
			}
			break;
		case standardMonsterScript.STATE.ATTACK:
			meleeAttack( 13.0f/30.0f, 18.0f/30.0f, "" );

				attackTimer += Time.deltaTime;
			// After every 4 s of attacking, it re-scans and gives up on a roll above 0.3, which is
			// a 70% chance.
			if (attackTimer > 4.0f) {
				AwareOfSurroundings(); attackTimer = 0;
				if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.3f) {
					giveUp();
				}
			} else if (attention == null || (!attention.isVisible) && (inAttackRange(attention.lastKnownPosition,attackEndRange))) {
				// Because && binds tighter than ||, the condition reads: null, or unseen and still
				// within 1.51 units. The null test comes first, so the later reads of attention
				// are guarded.
				giveUp();
					attackTimer = 0;
			} else if(!inAttackRange(attention.lastKnownPosition,attackEndRange)){
					// A target beyond 1.51 units sends it back to MOVETOMELEE with a fresh path.
					pathfinder.reset();
				state = standardMonsterScript.STATE.MOVETOMELEE;
					attackTimer = 0;
			}

			break;
		default:
			state = standardMonsterScript.STATE.PATROL;           // init the state machnine and give some animations a chance
			break;
		}

		// Held items in both hands are updated every frame, whatever the state.
		updateHeldItem( inventory.heldItemLeft );
		updateHeldItem( inventory.heldItemRight );
		// make him look around:
		AnimationBlendStatic( "SkeleLook_h",11, -facinglookingdelta/Mathf.PI*180/lookextents, Time.deltaTime );
		// Pitch from DeltaAngle (-180..180) is divided by 60 with no offset, so 30 degrees gives
		// 0.5. The horizontal blend above is negated.
		float v_look_targ = Mathf.DeltaAngle(0, lookaxis.transform.rotation.eulerAngles.x);
		AnimationBlendStatic( "SkeleLook_v", 10,v_look_targ/60, Time.deltaTime);

		AimAtDestination();
		base.Update(); 
	}
}
