/*
 * Spreads fire between objects. A lazily created singleton keeps two shared lists of unlit objects
 * that can catch fire: one scanned by ordinary burning objects, one by white-hot ones. Each
 * isFlammableScript joins the lists on start, leaves them when lit and rejoins when put out. Every
 * 0.1 s a burning object tests its flame spheres against the candidates and adds heat time to
 * those in range until it reaches their ignition delay. Lighting and extinguishing follow changes
 * in isLit, so setting isLit is enough and the next check applies effects and list membership.
 */
using UnityEngine;
using System.Collections.Generic;

public class flammableItemsTracker
{
    private static flammableItemsTracker instance = null;
    public static flammableItemsTracker Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new flammableItemsTracker();
            }
            return instance;
        }
    }
    /// <summary>
    /// lightable holds objects that ordinary fire can ignite; lightableByWhiteHot holds every
    /// ignitable object, including those set onlyIgnitedByWhiteHot.
    /// </summary>
    public List<isFlammableScript> lightable;
    public List<isFlammableScript> lightableByWhiteHot;

    public flammableItemsTracker()
    {
        lightable = new List<isFlammableScript>();
        lightableByWhiteHot = new List<isFlammableScript>();
    }
}
public class isFlammableScript : MonoBehaviour
{
    public bool isLit;
    public bool onlyIgnitedByWhiteHot;
    public bool isWhiteHot;
    public bool canBeIgnited = true;
    public bool canIgniteOthers = true;
    public bool isPlayerAutoLit = true;
    public float ignitionDelay = 0;
    public UnityEngine.Object burningFxPrefab;
    public UnityEngine.Object subBurningFxPrefab;
    /// <summary>
    /// When set, these existing children are toggled as the fire effect and no prefab is
    /// instantiated.
    /// </summary>
    public GameObject[] burningFxChildren;
    public GameObject[] subObjects;
    Transform[] children;
    public bool includeAllChildren = false; //Extinguishing of parent causes extinguishing of children.
    public bool onlyColliderChildrenFlammable = false;
    public bool subObjectsAlsoIgniteOthers = false;
    public float igniteSoundVolume;
    public float burnSoundVolume;

    public float beIgnitedRange = 0.2f;
    public float igniteOthersRange = 0.2f;
    public bool includeSelf = true;
    public Vector3 zoneOffset = Vector3.zero;
    float flameHeight =1; // visual representation of how high the fire range may be.

    /// <summary>
    /// BurnOtherFlammables skips candidates whose flag is false, so they are neither heated nor
    /// ignited.
    /// </summary>
    [System.NonSerialized]
    public bool isCurrentlyEnabled = true;

    private static Color orange = new Color(1, 0.5f, 0, 1);

    /// <summary>
    /// Membership flags let Light, Extinguish and OnDestroy remove the script only after it was
    /// added; onLightableList is set even when only the white-hot list got it, and List.Remove on a
    /// list without it has no effect.
    /// </summary>
    bool onLightableList;
    bool onLightableWhiteHotList;
    Vector3 lastCheckPosition;
    /// <summary>
    /// Squared distance moved during the last check interval, not a speed per second.
    /// </summary>
    float sDeltaSpeed;
    /// <summary>
    /// Last state that Light or Extinguish applied; Update compares it with isLit to find changes.
    /// </summary>
    bool wasLit;
    [System.NonSerialized]
    public bool isMoving;
    private float checkFrequency = 0.1f;
    /// <summary>
    /// Raised by other burning objects by 0.1 per check each; with ignitionDelay 0.5 and one burner
    /// in range, ignition comes on the fifth check, with two burners on the third.
    /// </summary>
    public float heatedTime;
    public float burningTimer;
    List<GameObject> burnFxObjects;

    float timer;

    float burnvol;
    // Use this for initialization
    void Start()
    {
        burnFxObjects = new List<GameObject>();
        // Children must be known before InstantiateFx so that each child gets its own effect.
        if (includeAllChildren)
        {
            calcChildren();
        }
        lastCheckPosition = transform.position;

        InstantiateFx();

        wasLit = false;

        if (canBeIgnited)
        {
            flammableItemsTracker.Instance.lightableByWhiteHot.Add(this);
            onLightableWhiteHotList = true;
            if (!onlyIgnitedByWhiteHot)
            {
                flammableItemsTracker.Instance.lightable.Add(this);
            }
            onLightableList = true;
        }

        // start up the burn sound if necessary (it may still be used just for soft glow effect - door edge glow for example)
        if (burnSoundVolume > 0)
        {
            // Starts the burn sound at zero volume; Update fades it in and out.
            SoundScript.soundVol("BURN", 0.0f, gameObject);
        }

    }

    /// <summary>
    /// GetComponentsInChildren includes the object's own transform; it is nulled rather than
    /// removed, so every later loop over children skips null entries.
    /// </summary>
    void calcChildren()
    {
        children = GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; i++)
        {
            if (children[i] == transform)
            {
                children[i] = null;
            }
        }
    }

    void InstantiateFx()
    {
        if (burningFxChildren != null && burningFxChildren.Length > 0)
        {
            // instead of instantiating, we use the burningFxChildren
            foreach (GameObject go in burningFxChildren)
            {
                go.SetActive(false);
                burnFxObjects.Add(go);
            }
        }
        else
        {
            if (subBurningFxPrefab == null) { subBurningFxPrefab = burningFxPrefab; }
            // zoneOffset is in local space and is rotated before being added, so the effect sits
            // at the same point the range checks use.
            GameObject inst = Instantiate(burningFxPrefab, transform.position + transform.rotation * zoneOffset, transform.rotation) as GameObject;
            inst.transform.parent = transform;
            inst.name = "burnFx";
            inst.SetActive(false);
            burnFxObjects.Add(inst);
            if (children != null)
            {
                foreach (Transform child in children)
                {
                    if (child != null)
                    {
                        inst = Instantiate(subBurningFxPrefab, child.position + child.rotation * zoneOffset, child.rotation) as GameObject;
                        inst.transform.parent = child;
                        inst.name = "burnFx";
                        inst.SetActive(false);
                        burnFxObjects.Add(inst);
                    }
                }
            }
            if (subObjects != null)
            {
                foreach (GameObject child in subObjects)
                {
                    inst = Instantiate(subBurningFxPrefab, child.transform.position + child.transform.rotation * zoneOffset, child.transform.rotation) as GameObject;
                    inst.transform.parent = child.transform;
                    inst.name = "burnFx";
                    inst.SetActive(false);
                    burnFxObjects.Add(inst);
                }
            }
        }
    }

    /// <summary>
    /// Accumulated time runs one check per 0.1 s and keeps the remainder (0.13 becomes 0.03), but
    /// only one check runs per frame even after a long frame.
    /// </summary>
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > checkFrequency)
        {
            sDeltaSpeed = (transform.position - lastCheckPosition).sqrMagnitude;
            // 0.001 squared means about 0.032 units moved in 0.1 s.
            isMoving = sDeltaSpeed > 0.001f;// a bit arbitrary of a cutoff but just to stop tiny micro-movements producing super-fast heating
            if (isLit && !wasLit)
            {
                Light();
            }
            if (!isLit && wasLit)
            {
                Extinguish();
            }
            if (isLit && canIgniteOthers)
            {
                BurnOtherFlammables();
            }
            lastCheckPosition = transform.position;
            timer -= checkFrequency;
            if (isLit)
            {
                burningTimer += checkFrequency;
            }
        }

        // burnvol ramps between 0 and 1 over one second of frame time, so after 0.5 s of burning
        // the sound is at half of burnSoundVolume.
        if (burnSoundVolume > 0)
        {
            if (isLit)
            {
                burnvol = Mathf.Min(1.0f, burnvol + Time.deltaTime);
            }
            else
            {
                burnvol = Mathf.Max(0.0f, burnvol - Time.deltaTime);
            }
            SoundScript.soundVol("BURN", burnvol * burnSoundVolume, gameObject);
        }
    }

    /// <summary>
    /// Leaving the shared lists keeps other burning objects from walking a destroyed script.
    /// </summary>
    void OnDestroy()
    {
        if (onLightableList)
        {
            flammableItemsTracker.Instance.lightable.Remove(this);
            onLightableList = false;
        }
        if (onLightableWhiteHotList)
        {
            flammableItemsTracker.Instance.lightableByWhiteHot.Remove(this);
            onLightableWhiteHotList = false;
        }
    }

    /// <summary>
    /// Removing itself from both lists stops others heating it while lit; the ignite sound only
    /// plays once more than one second of level time has passed.
    /// </summary>
    protected void Light()
    {
        if (onLightableList)
        {
            flammableItemsTracker.Instance.lightable.Remove(this);
            onLightableList = false;
        }
        if (onLightableWhiteHotList)
        {
            flammableItemsTracker.Instance.lightableByWhiteHot.Remove(this);
            onLightableWhiteHotList = false;
        }
        isLit = true;
        wasLit = true;
        foreach (GameObject g in burnFxObjects)
        {
            if (g != null)
            {
                g.SetActive(true);
            }
        }
        if (igniteSoundVolume > 0 && gameData.Instance.levelTimeElapsed > 1f)
        {
            SoundScript.soundVol("IGNITE", igniteSoundVolume, gameObject);
            SoundScript.triggerAttached("IGNITE", gameObject);
        }
    }
    /// <summary>
    /// Rejoins the lists only if canBeIgnited, matching the registration in Start.
    /// </summary>
    protected void Extinguish()
    {
        if (canBeIgnited)
        {
            flammableItemsTracker.Instance.lightableByWhiteHot.Add(this);
            onLightableWhiteHotList = true;
            if (!onlyIgnitedByWhiteHot)
            {
                flammableItemsTracker.Instance.lightable.Add(this);
            }
            onLightableList = true;
        }
        isLit = false;
        wasLit = false;
        foreach (GameObject g in burnFxObjects)
        {
            if (g != null)
            {
                g.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Adding a full interval forces the direct Update call past the threshold, so Extinguish runs
    /// now instead of at the next check.
    /// </summary>
    public void extinguishImmediate()
    {
        isLit = false;
        timer += checkFrequency; //force update by simulating taking a larger frame.
        Update();
    }

    /// <summary>
    /// Unlit objects show their beIgnitedRange sphere (fireproof ones show none); lit ones show two
    /// igniteOthersRange spheres, the second raised by flameHeight.
    /// </summary>
    void DrawDebug(GameObject g)
    {
        if (includeAllChildren)
        {
            calcChildren();
        }
        // draw the radius of fire influence
        if (!isLit)
        {
            if (g != null && g.GetComponent<isFireProofScript>()) { return; }
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(g.transform.position + g.transform.rotation * zoneOffset, beIgnitedRange);
        }
        else
        {
            Gizmos.color = orange;
            Gizmos.DrawWireSphere(g.transform.position + g.transform.rotation * zoneOffset, igniteOthersRange);
            Gizmos.DrawWireSphere(g.transform.position + Vector3.up * flameHeight + (g.transform.rotation * zoneOffset), igniteOthersRange);
        }
    }

    void OnDrawGizmosSelected()
    {
        // flameHeight is twice the ignite range, e.g. 0.2 gives spheres 0.4 apart.
        flameHeight = igniteOthersRange * 2;
        if (includeSelf)
        {
            DrawDebug(gameObject);
        }
        // Sub-object spheres appear while unlit, or while lit only if sub-objects also spread
        // fire.
        if (!isLit || subObjectsAlsoIgniteOthers)
        {
            if (subObjects != null)
            {
                foreach (GameObject g in subObjects)
                {
                    DrawDebug(g);
                }
            }
            if (includeAllChildren && children != null)
            {
                foreach (Transform child in children)
                {
                    if (child != null)
                    {
                        DrawDebug(child.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ignition here only sets the candidate's isLit; its own next check calls Light, which removes
    /// it from the list, so this loop never changes the list it walks.
    /// </summary>
    void BurnOtherFlammables()
    {

        List<isFlammableScript> toCheck; // to save gc allocations we will use this
        if (isWhiteHot)
        {
            toCheck = flammableItemsTracker.Instance.lightableByWhiteHot;
        }
        else
        {
            toCheck = flammableItemsTracker.Instance.lightable;
        }
        foreach (isFlammableScript go in toCheck)
        {
            if (go.isCurrentlyEnabled && HitsOther(go))
            {
                // Remembers the last candidate found in range, so HitsOther keeps testing it even
                // when both objects are still.
                touching = go;
                // heat up the other thing
                go.heatedTime += checkFrequency;
                if (go.heatedTime >= go.ignitionDelay)
                {
                    go.isLit = true;
                }
            }
            else if (touching == go)
            {
                touching = null;
            }
        }
    }

    isFlammableScript touching;
    /// <summary>
    /// Two still objects are only tested if already touching. When moving farther than the ignite
    /// range in one interval, the path is sampled: range 0.2 and a 1.0 move (sDeltaSpeed 1) give a
    /// step of 0.2, so offsets at 0, 0.2, 0.4, 0.6 and 0.8 of the way from the last position, all
    /// relative to the current one, before the current position itself is tested.
    /// </summary>
    bool HitsOther(isFlammableScript other)
    {
        if (other == null || other.gameObject == null)
        {
            return false;
        }
        // first do a check to see if neither object is moving. If neither object is moving they should have 
        // reached a collision threshold and stopped in the first calcFrame when they hit - if they dont they are probably mid-air
        if (!isMoving && !other.isMoving && touching != other) { return false; }

        if (isMoving)
        {
            if (igniteOthersRange > 0 && sDeltaSpeed > igniteOthersRange * igniteOthersRange)
            {

                float checkRange = igniteOthersRange / Mathf.Sqrt(sDeltaSpeed);
                // we are moving faster than our own range - so we are going to have to split the vector up to make sure we
                // touch anything which intersects with the sphere path
                for (float v = 0; v < 1.0f; v += checkRange)
                {

                    if (checkAllObjectsInRange(Vector3.Lerp(lastCheckPosition, transform.position, v) - transform.position, other))
                    {
                        return true;
                    }

                }
            }
        }
        if (checkAllObjectsInRange(Vector3.zero, other))
        {
            return true;
        }

        return false;

    }

    /// <summary>
    /// Tests the own centre and, if sub-objects spread fire, every child and sub-object against the
    /// other object's targets, with radius igniteOthersRange plus the other's beIgnitedRange (0.2 +
    /// 0.2 gives 0.4).
    /// </summary>
    bool checkAllObjectsInRange(Vector3 thisoffset, isFlammableScript other)
    {
        if (includeSelf)
        {
            if (other.checkAgainstAllMyChildren(transform.position + thisoffset + (transform.rotation * zoneOffset), igniteOthersRange + other.beIgnitedRange))
            {
                return true;
            }
        }

        if (subObjectsAlsoIgniteOthers)
        {
            if (includeAllChildren && children != null)
            {
                foreach (Transform g in children)
                {
                    if (g != null && other.checkAgainstAllMyChildren(g.position + thisoffset + (g.rotation * zoneOffset), igniteOthersRange + other.beIgnitedRange))
                    {
                        return true;
                    }
                }
            }
            if (subObjects != null)
            {
                foreach (GameObject g in subObjects)
                {
                    if (other.checkAgainstAllMyChildren(g.transform.position + thisoffset + (g.transform.rotation * zoneOffset), igniteOthersRange + other.beIgnitedRange))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public List<Transform> flammablesToCheck;

    /// <summary>
    /// Builds the cached list of points this object can be ignited at: itself if includeSelf,
    /// children that are not fireproof (and, if required, have a collider), plus subObjects; it
    /// reads children, so calcChildren must have run.
    /// </summary>
    void determineFlammableChildren()
    {
        flammablesToCheck = new List<Transform>();
        if (includeSelf)
        {
            flammablesToCheck.Add(transform);
        }
        if (includeAllChildren && children != null)
        {

            foreach (Transform g in children)
            {
                if (g != null && g.GetComponent<isFireProofScript>())
                {
                    continue;
                }
                if (onlyColliderChildrenFlammable && g != null && g.GetComponent<Collider>() == null)
                {
                    continue;
                }
                if (g != null)
                {

                    flammablesToCheck.Add(g);
                }
            }
        }
        if (subObjects != null)
        {
            foreach (GameObject g in subObjects)
            {
                flammablesToCheck.Add(g.transform);
            }
        }
    }

    /// <summary>
    /// The target list is built on first query and rebuilt whenever empty. Squared distances are
    /// compared, each target shifted by its own rotated zoneOffset: range 0.4 gives 0.16, so a
    /// point 0.3 away (0.09) hits.
    /// </summary>
    public bool checkAgainstAllMyChildren(Vector3 position, float range)
    {
        if (flammablesToCheck == null || flammablesToCheck.Count < 1)
        {
            determineFlammableChildren();
        }
        float posRange = range * range;
        foreach (Transform t in flammablesToCheck)
        {
            Vector3 d = position - t.position - (t.rotation * zoneOffset);
            if (d.sqrMagnitude < posRange)
            {
                return true;
            }
        }
        return false;
    }
}
