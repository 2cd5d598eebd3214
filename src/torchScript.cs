/*
 * Simulates a flickering electric torch. Each frame Update mirrors isLit into isVeryBright and
 * runs lightIrregularity, which decays instability, drifts power toward a randomly jittered
 * target, may throw sparks that spike power, sets buzz volume and rumble, reports noise to
 * interestingObjectScript, scales the held lights and then places and dims a bounce light through
 * torchLightBounce. Hard collisions spawn sparks and raise power and instability.
 */
using UnityEngine;

public class torchScript : ExpandedMonoBehaviour
{
    public GameObject sparkFactory;
    private GameObject lightHolder;
    private GameObject bouncelightobj;
    private Light bouncelight;
    public float distanceFromSurface = 0.5f;
    public float lightfalloff_permetre = 0.2f;
    private SoundScript buzz;
    private SoundScript spark;
    private interestingObjectScript interestingObj;
    float baseIntensity;

    float power;
    /// <summary>
    /// Kept between 0 and 4 and decays by 1 per second.
    /// </summary>
    public float instability;
    // Use this for initialization
    void Start()
    {

        interestingObj = GetComponentInChildren<interestingObjectScript>();

        // lightHolder holds the light
        lightHolder = transform.Find("sparkorigin/light").gameObject;
        // bouncelightobj is used for visual effect on the player, and is placed wherever the collider end is
        bouncelightobj = transform.Find("bouncelight").gameObject;
        bouncelight = bouncelightobj.transform.Find("Point light").gameObject.GetComponent<Light>();
        baseIntensity = bouncelight.intensity;
    }

    /// <summary>
    /// Casts forward from the centre and from a point offset 0.3, 0.3 in local space, and uses the
    /// longer distance less distanceFromSurface; a miss leaves hit.distance at 0.
    /// </summary>
    void torchLightBounce(float power)
    {

        RaycastHit hit;

        Vector3 d = transform.rotation * new Vector3(0.0f, 0.0f, 1000);
        Physics.Raycast(transform.position, d, out hit, 1000, layers.STATICCOLLIDERS());

        float distance1 = Mathf.Max(hit.distance - distanceFromSurface, 0.0f);

        Vector3 offset = transform.rotation * new Vector3(0.30f, 0.30f, 0.0f);

        Physics.Raycast(transform.position + offset, d, out hit, 1000, layers.STATICCOLLIDERS());
        float distance2 = Mathf.Max(hit.distance - distanceFromSurface, 0.0f);

        float distance = distance1;

        if (distance2 > distance1)
            distance = distance2;


        float intensity = Mathf.Min(baseIntensity, power);
        // positioned at the hit location
        bouncelightobj.transform.position = transform.position + d.normalized * distance;

        // Linear falloff: intensity 1, distance 2 and 0.2 per metre give 0.6, reaching 0 at 5 m.
        float falloff = Mathf.Clamp(intensity - (intensity * distance * lightfalloff_permetre), 0.0f, intensity);

        if (!lightHolder.GetComponent<toggleableItemPart>().isOn || gameData.Instance.gfxQuality() == gameData.renderQuality.MIN)
        {
            bouncelight.intensity = 0;
        }
        else
        {
            // Taking the minimum with the lerp lets brightness rise smoothly but drop at once.
            bouncelight.intensity = Mathf.Min(falloff, Mathf.Lerp(bouncelight.intensity, falloff, Time.deltaTime * 2));
        }


    }

    void OnCollisionEnter(Collision collision)
    {
        // A squared magnitude above 25 means an impact force above 5.
        if (collision.impactForceSum.sqrMagnitude > 25)
        {
            Instantiate(sparkFactory, gameObject.transform.position, gameObject.transform.rotation);
            power = 10.0f;
            instability = 4.0f;

        }
    }

    void lightIrregularity()
    {
        if( !spark || !buzz)
        {
            SoundScript[] ss = GetComponentsInChildren<SoundScript>();

            foreach(SoundScript s in ss )
            {
                if(s.id == "BUZZ")
                {
                    buzz = s;
                }
                if( s.id == "SPARK")
                {
                    spark = s;
                }
            }
        }

        instability -= Time.deltaTime;
        if (instability < 0)
        {
            instability = 0;
        }
        if (instability > 4)
        {
            instability = 4;
        }

        // At instability 4 the target lies between about -0.17 and 1.875; at 0.5 or below it is
        // exactly 1.
        float targetIntensity = 1.0f + UnityEngine.Random.Range(-Mathf.Max(instability - 0.5f, 0) / 3, Mathf.Max(instability - 0.5f, 0) / 4);

        // a lot of the time it will hover at very high intensity
        if (power < targetIntensity)
            power = Mathf.Min(targetIntensity, power + Time.deltaTime * 15f);

        if (power > targetIntensity)
            power = Mathf.Max(targetIntensity, power - Time.deltaTime * 15f);

        // Sparks set power to 10 after this check, so lights show a one-frame flash (capped at 8
        // by the 0.8 factor) and the next frame power is still above 8 and drops to 0.
        if (power > 8)
            power = 0;

        if( buzz )
        {
            if (power > 1.0f )
            {
				buzz.volume = 0.4f;
            }
            else
            {
				buzz.volume = 0.0f;
            }

			// Amplitude is 1 while buzzing and 0 otherwise.
			buzz.gameObject.GetComponent<RumbleEmitterScript>().amplitude = buzz.volume / 0.4f;
        }

        if (interestingObj.isLit)
        {
            if (buzz)
            {
                interestingObj.isBarelyAudible = (buzz.volume > 0);
            }
            if (spark)
            {
                interestingObj.isNoisy = spark.isPlaying();
            }
        }

        // Random.Range on ints yields 0 to 99; at power 1.5 values above 95 pass, a 4% chance per
        // frame.
        if (power > 1.1f && UnityEngine.Random.Range(0, 100) > 98 - (Mathf.Max(0.0f, power) * 2))
        {
            if( spark )
			{
                spark.Play();
			}
            Instantiate(sparkFactory, gameObject.transform.Find("sparkorigin").position, gameObject.transform.rotation);
            power = 10.0f;
        }

        variableBrightnessScript.changeIntensityOfAll(lightHolder.transform, Mathf.Min(10, power * 0.8f));

        torchLightBounce(power);
    }



    // Update is called once per frame
    void Update()
    {
        interestingObj.isVeryBright = interestingObj.isLit;

        lightIrregularity();



    }
}
