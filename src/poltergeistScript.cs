/*
 * Drives an invisible creature through a loop of idling, wandering, attacking and fleeing, run
 * once per frame from Update. Start builds the pathfinder and wires the sensory zone to this
 * class's attention and examination callbacks. Update then refreshes awareness, counts down a
 * shared stateTimer and runs the branch for the current pState. WALK and RUN go through move,
 * which steps toward the pathfinding destination and times footstep sounds. ATTACK goes through
 * attack, which collects nearby loose rigidbodies once and flings them at the attended target.
 * Only one voice clip plays at a time; it is held in currentVoxScript and spaced out by
 * nextVoxTimer.
 */
using UnityEngine;
using System.Collections.Generic;

public class poltergeistScript : basicAIInvisibleScript
{
    /// <summary>
    /// Counts down to the next footstep in move. It is topped up by 1/speed rather than reset, so
    /// steps keep a steady cadence of 1 s when walking and 0.3125 s when running, even across
    /// uneven frames.
    /// </summary>
    protected float footstepTimer = 1;	// 1 second init.. should be larger than the step time
    protected SoundScript currentVoxScript;
    /// <summary>
    /// Seconds until another voice clip may start. Update only decrements it while no clip is
    /// playing, so the gap is counted from the end of the last clip.
    /// </summary>
    protected float nextVoxTimer;
    /// <summary>
    /// Delay before the next throw in attack: 3 s when the rigidbody list is rebuilt, then 1 s
    /// after each successful throw.
    /// </summary>
    float throwtimer = 3f;

    public enum pState
    {
        IDLE,
        WALK,
        RUN,
        ATTACK
    }

    public float stateTimer = 60;
    public pState state;

    /// <summary>
    /// The int overload of Random.Range excludes the upper bound, so the gap is a whole 1 to 4
    /// seconds.
    /// </summary>
    void resetVoxTimer()
    {
        nextVoxTimer = UnityEngine.Random.Range(1, 5);
    }
    void Start()
    {
        pathfinder = new PathFinder();

        walktest = new connectionChecker(0.6f, 1f);
        senses = gameObject.transform.Find("sensoryZone").gameObject.GetComponent<sensoryZoneScript>();
        senses.examinationSpeed = this.examinationSpeed;
        senses.isInteresting = this.holdsAttention;
        resetVoxTimer();
    }

    /// <summary>
    /// Returns 0 for items flagged isLookForMore or not visible, and a fixed rate of 1 otherwise.
    /// </summary>
    public float examinationSpeed(sensoryItem script)
    {
        float speed = 1f;
        if (script.script.isLookForMore) return 0f;

        if (!script.isVisible)
            return 0; //if we don't see it no need to look at it.
        return speed;
    }
    public bool holdsAttention(sensoryItem script)
    {
        return script.isHostile;
    }
    /// <summary>
    /// Throwable bodies gathered on the first attack frame. Update sets this to null when leaving
    /// ATTACK, so the next attack gathers them again.
    /// </summary>
    private List<Rigidbody> rbodies;
    /// <summary>
    /// Switches to IDLE whenever wanderRandomly returns true; this is the only way out of WALK
    /// besides spotting a hostile. Forward speed is speed / 1.5 units per second, so about 0.67 for
    /// walking and 2.13 for running at 3.2.
    /// </summary>
    void move(float speed, string sfx)
    {
        if (wanderRandomly())
            state = pState.IDLE;
        pathfind();
        gameObject.transform.LookAt(destination);
        gameObject.transform.Translate(new Vector3(0, 0, Time.deltaTime / 1.5f * speed), gameObject.transform);

        footstepTimer -= Time.deltaTime;
        if (footstepTimer < 0)
        {
            SoundScript.triggerAttached(sfx, gameObject);
            footstepTimer += 1f / speed;
        }
    }

    void attack()
    {
        if (rbodies == null)
        {
            throwtimer = 3f;
            rbodies = new List<Rigidbody>();
            foreach (Rigidbody r in GameObject.Find("_decoration_root").GetComponentsInChildren<Rigidbody>())
            {
                if (r != null && !r.isKinematic && r.gameObject.layer == layers.ID_DYNAMICCOLLIDERS())
                {
                    // Comparing the squared distance with 10 * 10 keeps bodies within 10 units
                    // without taking a square root.
                    if ((r.transform.position - transform.position).sqrMagnitude < 10 * 10)
                    {
                        rbodies.Add(r);
                    }
                }
            }
        }
        throwtimer -= Time.deltaTime;
        if (throwtimer < 0 && rbodies.Count > 0 && attention != null)
        {
            Rigidbody r = rbodies[UnityEngine.Random.Range(0, rbodies.Count)];
            // Unity's bool check on the body skips one whose object has been destroyed since it
            // was gathered.
            if (r)
            {
                r.WakeUp();
                // The direction to the target gets an extra 0.2 upward lift and is scaled by 1200.
                // Scaling again by mass gives heavy and light bodies the same acceleration.
                Vector3 thrust = ((attention.gameobject.transform.position - r.transform.position).normalized + new Vector3(0, 0.2f, 0)) * 1200;
                thrust *= r.mass;
                r.AddForce(thrust);
                throwtimer = 1;
            }
        }


        // Picks one of ANGRY1 to ANGRY4. It only plays if no clip is playing and the gap counted
        // down in Update has run out.
        string toSay = "ANGRY" + UnityEngine.Random.Range(1, 5);
        if (currentVoxScript == null || !currentVoxScript.isPlaying())
        {
            if (nextVoxTimer < 0)
            {
                currentVoxScript = SoundScript.getAttached(toSay, gameObject);
                currentVoxScript.Play();
                resetVoxTimer();
            }
        }
    }

    void Update()
    {
        AwareOfSurroundings();
        stateTimer -= Time.deltaTime;
        bool doNewVox = false;

        if (currentVoxScript == null || !currentVoxScript.isPlaying())
        {
            nextVoxTimer -= Time.deltaTime;
        }
        doNewVox = currentVoxScript == null || !currentVoxScript.isPlaying();

        switch (state)
        {
            case pState.IDLE:
                if (doNewVox && nextVoxTimer < 0)
                {
                    // With int bounds, Range(1, 2) can only return 1.
                    string toSay = "IDLE" + UnityEngine.Random.Range(1, 2);
                    currentVoxScript = SoundScript.getAttached(toSay, gameObject);
                    currentVoxScript.Play();
                    resetVoxTimer();
                }

                // IDLE moves to WALK when its timer runs out, with a new timer of 10 to 39
                // seconds. WALK itself never reads stateTimer.
                if (stateTimer < 0)
                {
                    state = pState.WALK;
                    stateTimer = UnityEngine.Random.Range(10, 40);
                }
                if (attention != null && attention.isHostile && attention.isLocatable)
                {
                    state = pState.ATTACK;
                    stateTimer = UnityEngine.Random.Range(15, 60);
                    if (currentVoxScript)
                        currentVoxScript.Stop();
                }
                break;
            case pState.WALK:
                move(1, "FOOT_WALK");
                if (attention != null && attention.isHostile && attention.isLocatable)
                {
                    state = pState.ATTACK;
                    stateTimer = UnityEngine.Random.Range(15, 60);
                    if (currentVoxScript)
                        currentVoxScript.Stop();
                }
                break;
            case pState.RUN:
                move(3.2f, "FOOT_RUN");
                if (stateTimer < 0)
                {
                    state = pState.IDLE;
                    stateTimer = UnityEngine.Random.Range(20, 100);
                    if (currentVoxScript)
                        currentVoxScript.Stop();
                }
                break;
            case pState.ATTACK:
                attack();
                if (stateTimer < 0)
                {
                    state = pState.RUN;
                    stateTimer = UnityEngine.Random.Range(6, 30);
                    rbodies = null;
                    if (currentVoxScript)
                        currentVoxScript.Stop();
                    currentVoxScript = SoundScript.getAttached("RUN1", gameObject);
                    currentVoxScript.Play();
                }
                // This runs after the timeout check, so if the target is lost in the same frame,
                // IDLE replaces RUN.
                if (attention == null || !attention.isLocatable)
                {
                    state = pState.IDLE;
                    rbodies = null;
                    stateTimer = UnityEngine.Random.Range(20, 100);
                    if (currentVoxScript)
                        currentVoxScript.Stop();
                }
                break;
            default:
                break;
        }
    }
}
