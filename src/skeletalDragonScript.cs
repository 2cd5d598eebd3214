/*
 * Runs a hanging dragon with its character controller disabled. It sleeps, waits and watches,
 * lashes its tail at close hostiles, and breathes fire at targets inside a narrow cone. Start
 * binds animation names and finds child objects, then calls base.Start. It then reparents the
 * sense zone, eye light and fire effect onto the head bone, and the attack zone onto the tail
 * bone. Update first runs a fire charge-up common to all states, which sets whistle volume, pitch
 * and eye glow from whistleTimer. It then steps the SLEEP, WAIT and ATTACK state machine, blends
 * the look animations and calls base.Update.
 */
using UnityEngine;

public class skeletalDragonScript : standardMonsterScript {

	protected float creepyNoiseTimer; // in seconds

	protected toggleEffectScript fire;
    protected Light eyes;

	protected float sleepWakeTimer;
	/// <summary>
	/// This is not set in Start, so it begins at 0. As a result, the first WAIT frame with nothing
	/// to attend sends the dragon to SLEEP.
	/// </summary>
	protected float sleepWakeInterval;

    /// <summary>
    /// Created and started by the first Update that finds it null; after that, only its volume and
    /// pitch change.
    /// </summary>
    private SoundScript whistle = null;
    private float whistleTimer;

    protected float head_vertical_angle_offset = 41.0f; //offset to the head animation when looking up/down. (make him look forward when looking at 0,0,0)

    void Start(){
		anim_idle = "HangingIdle";
		anim_closeAttack = "HangingTailAttack";
		anim_rangedAttack = "HangingFireAttack";

		anim_giveup = "Hanging";

		makesNoiseMoving = false;
		makesSlightNoiseMoving = true;

		attackZone = new attackZoneScript[1];
		attackZone[0] = gameObject.transform.Find("attackZone").gameObject.GetComponent<attackZoneScript>();
		senseZone = gameObject.transform.Find("sensoryZone").gameObject.GetComponent<sensoryZoneScript>();
        headObject = gameObject.transform.Find("Dragon/Drag_Root/Drag_Spine Root/Drag_Spine 04/Drag_Spine03/Drag_Bone28/Drag_Bone29/Drag_Bone30/Drag_Bone31/Drag_Bone32/Drag_Bone33/Drag_Bone34").gameObject;
		attackZone[0].gameObject.transform.parent = gameObject.transform.Find("Dragon/Drag_Root").transform;
		attackZone[0].creatureScript = this;
		anims = gameObject.transform.Find("Dragon").gameObject.GetComponent<Animation>();
        fire = gameObject.transform.Find("dragonFire").gameObject.GetComponent<toggleEffectScript>();
        eyes = gameObject.transform.Find("dragonEyes").GetComponent<Light>();

        // anims, senseZone and attackZone are all assigned before base.Start runs. The reparenting
        // below relies on headObject, which is found above.
        base.Start();

        // Parented to the head bone, so sensing, eye light and fire follow the head's animation.
        senseZone.transform.parent = headObject.transform;
        senseZone.transform.position = headObject.transform.position;
        senseZone.transform.localRotation = Quaternion.Euler(20, 270, 0);

        // These callbacks are set after base.Start, so they are the ones in place once Start
        // returns.
        senseZone.isInteresting = this.holdsAttention;
        senseZone.examinationSpeed = this.examinationSpeed;
        eyes.transform.parent = headObject.transform;

        fire.transform.parent = headObject.transform;
        fire.transform.position = headObject.transform.position;
        fire.transform.rotation = headObject.transform.rotation;

        // The attack zone, first parented under Drag_Root, moves to this tail bone and takes on
        // its position and rotation.
        GameObject tail = gameObject.transform.Find("Dragon/Drag_Root/Drag_Spine Root/Drag_Spine 01/Drag_Spine01/Drag_Spine02/Drag_Pelvis/Drag_Bone01/Drag_Bone02/Drag_Bone03/Drag_Bone04/Drag_Bone05/Drag_Bone06/Drag_Bone07/Drag_Bone08/Drag_Bone09").gameObject;
        attackZone[0].transform.parent = tail.transform;
        attackZone[0].transform.position = tail.transform.position;
        attackZone[0].transform.rotation = tail.transform.rotation;

        input = new characterInput(characterInput.ControllerType.NONE, 0);

		walktest = new connectionChecker (0.5f, 0.7f);
		walktest.selfGameObject = gameObject;
		walktest.onlyTestTheFirstFewPoints = true;
		rig_root = gameObject.transform.Find ("Dragon/Drag_Root").gameObject;
		assignParts (rig_root, this);

		AnimationSetProperties ("Hanging", 0f, new Vector3 (0, 0, 0), animProps.locktype.OFF);
		AnimationSetProperties ("HangingIdle", 0f, new Vector3 (0, 0, 0), animProps.locktype.OFF);
		AnimationSetProperties ("HangingFireAttack", 0f, new Vector3 (0, 0, 0), animProps.locktype.MOVEMENT);
		AnimationSetProperties ("HangingTailAttack", 0f, new Vector3 (0, 0, 0), animProps.locktype.MOVEMENT);
		// The attack event fires 0.01 s into the tail animation.
		AnimationAddEvent ("HangingTailAttack", "attack", 0.01f);

		AnimationSetProperties ("HangingLookH", 0f, new Vector3 (0, 0, 0), animProps.locktype.OFF);
		AnimationSetProperties ("HangingLookV", 0f, new Vector3 (0, 0, 0), animProps.locktype.OFF);



		disableRagDoll();
		resetCreepyNoiseTimer();
        // The controller is disabled only after base.Start has run.
        controller.enabled = false;
	}
    override public bool holdsAttention(sensoryItem script)
    {
        // Keeps attention on hostiles and on anything not yet identified.
        return script.isHostile || !script.isIdentified;
    }

    public float examinationSpeed(sensoryItem script)
    {
        // Returns 0.25 for visible items not flagged isLookForMore, and 0 otherwise.
        float speed = 0.25f;
        if (script.script.isLookForMore) return 0f;

        if (!script.isVisible)
            return 0; //if we don't see it no need to look at it.
        return speed;
    }


    void resetCreepyNoiseTimer() {
		creepyNoiseTimer = UnityEngine.Random.Range(10.0f, 100.0f);
	}

	/// <summary>
	/// After more than 300 s of ragdolling without fatal_bodypart_loss, clears attention, turns off
	/// the ragdoll and sets DEFAULT. The next Update turns DEFAULT into WAIT.
	/// </summary>
	void Collapse() {
		pathfinder.reset();
		attackZone[0].attacking = false;
		isDoingSomethingEnergetic = false;
		if (isRagDolling)
			Animate( anim_idle, false );

		switchStateTimer += Time.deltaTime;

		if (switchStateTimer > 300 && isRagDolling && !fatal_bodypart_loss) {
			switchStateTimer = 0;

			attention = null;
			AnimateImmediate( anim_idle );
			disableRagDoll();

			state = STATE.DEFAULT;
		}
	}

	void Update () {

		interestingobjectscript.Clear();
        float attackShootRange = 1.4f;
        float attackTailRange = 1.51f;

        // Stays 180 when nothing is attended, so the 20-degree fire cone test fails.
        float losAngle = 180;

        // only allow attacks and test for orientation when we've actually attended something:
        if (attention != null){

            // Angle between the forward axis of the fire object's first child and the direction to
            // the target's last known position.
            losAngle = Vector3.Angle(fire.transform.GetChild(0).rotation * Vector3.forward,(attention.lastKnownPosition - fire.transform.position).normalized);
            if (attention.isHostile){
                Debug.DrawLine(fire.transform.position, fire.transform.position + fire.transform.GetChild(0).rotation * Vector3.forward * 10.0f,Color.blue);
                Debug.DrawLine(fire.transform.position, attention.lastKnownPosition,Color.cyan);
            }
        }

        // The fire charge only builds for a target that is locatable, hostile and conscious.
        bool fireAlertCondition = (attention != null && attention.isLocatable && attention.isHostile && !attention.script.isUnconscious);

        if (!fireAlertCondition)
        {
            // Losing such a target drops the charge straight to 0.
            whistleTimer = 0;
        }

        // Charges at 1 per second while the fire is off and the dragon is awake and not
        // ragdolling. Otherwise it drains at a quarter of that rate.
        if (fireAlertCondition && !fire.on && state!=STATE.SLEEP && !isRagDolling)
        {
            whistleTimer += Time.deltaTime;
        }
        else
        {
            whistleTimer -= Time.deltaTime/4f;
        }

        // Clamped to 0..2. At a charge of 1, volume is 0.1 and pitch about 0.53; at 2, they are
        // 0.2 and about 0.87.
        whistleTimer = Mathf.Clamp(whistleTimer, 0, 2);
        if (whistle)
        {
            whistle.volume  = 0.2f * Mathf.Clamp01(whistleTimer/2.0f);
            whistle.pitch = 0.2f + Mathf.Clamp01(whistleTimer/3.0f);
        }
        else
        {
            whistle = SoundScript.getAttached("WHISTLE", gameObject);
            whistle.Play();
        }
        // Lighting the fire needs a target within 20 degrees, plus either a full 2 s charge or a
        // fire already burning. Once lit, it stays on while the target remains in the cone, even
        // as the charge drains.
        fire.on = fireAlertCondition && (losAngle < 20 && (fire.on || whistleTimer >= 2.0));

        // The whistle is muted while the fire burns.
        if(fire.on && whistle)
            whistle.volume = 0;

        // The clamped part fades toward 1 when awake, or toward 0 when asleep or ragdolling, at 2
        // per second. The charge is then added on top, so intensity can reach 3 at full charge.
        eyes.intensity = whistleTimer + Mathf.Clamp(eyes.intensity + Time.deltaTime * ((state == STATE.SLEEP || isRagDolling) ? -2 : 2), 0, 1);

		switch (state) {
		case standardMonsterScript.STATE.SLEEP:
                Animate("Hanging",false);
			sleepWakeTimer += Time.deltaTime;
			// Wakes to WAIT once the interval passes, and draws a new interval of 8 to 15 whole
			// seconds.
			if(sleepWakeTimer>sleepWakeInterval){
				state = standardMonsterScript.STATE.WAIT;
				sleepWakeInterval = UnityEngine.Random.Range(8, 16);
				sleepWakeTimer = 0.0f;
			}
			break;
		case standardMonsterScript.STATE.WAIT:

            AwareOfSurroundings();
                Animate(anim_idle, false);
            if (attention != null && !attention.script.isUnconscious && attention.isHostile){
                // The tail attack starts when the squared distance is under 1.4 squared (1.96).
                if((attention.lastKnownPosition-transform.position).sqrMagnitude < attackShootRange*attackShootRange){
                        state = standardMonsterScript.STATE.ATTACK;
                }
            }
            // sleepWakeTimer is not cleared while something is attended, so quiet periods add up
            // toward the next 10 to 19 second interval.
            if (attention==null || !attention.isLocatable || !attention.isWorthLookingAt){ // nothing to see here, lads
                sleepWakeTimer += Time.deltaTime;
				if(sleepWakeTimer>sleepWakeInterval){
					state = standardMonsterScript.STATE.SLEEP;
					sleepWakeInterval = UnityEngine.Random.Range(10, 20);
					sleepWakeTimer = 0.0f;
				}
			}
			break;
		case standardMonsterScript.STATE.ATTACK:

                // giveUp is called, but the attack animation and meleeAttack still run this frame.
                if (attention == null || attention.script.isUnconscious || (attention.lastKnownPosition - transform.position).sqrMagnitude > attackShootRange * attackShootRange)
                {
                    giveUp();
                }
                    Animate(anim_closeAttack, false);
                meleeAttack( 2.0f/30.0f, 11.0f/30.0f, "" );
			break;
		case standardMonsterScript.STATE.DEFAULT:
			// DEFAULT, which Collapse also sets, resolves to WAIT here.
			state = standardMonsterScript.STATE.WAIT;     // init the state machnine and give some animations a chance
			break;
		default:
			state = standardMonsterScript.STATE.WAIT;
			break;
		}

		// update the aiming:
        if (state != STATE.SLEEP)
        {
            // facinglookingdelta is converted from radians to degrees and divided by lookextents
            // to give the horizontal blend.
            AnimationBlendStatic("HangingLookH", 11, facinglookingdelta / Mathf.PI * 180 / lookextents, Time.deltaTime);
            // DeltaAngle maps the 0..360 Euler pitch to -180..180. Subtracting the 41-degree
            // offset and dividing by 60 gives the vertical blend, so a pitch of 41 gives 0 and a
            // pitch of 101 gives 1.
            float v_look_targ = Mathf.DeltaAngle(0, lookaxis.transform.rotation.eulerAngles.x);
            AnimationBlendStatic("HangingLookV", 10, (v_look_targ - head_vertical_angle_offset) / 60f, Time.deltaTime);

            AimAtDestination();
        }

		base.Update(); 
    }
}
