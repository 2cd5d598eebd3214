/*
 * Runs a rifle: fire spawns a muzzle effect, casts a strike ray through whenStruckScript.strikeRay
 * and returns how many distinct creatures it hit, while reload plays the lever animation and
 * starts a timer that Update advances until a reload effect is spawned.
 */
using System.Collections.Generic;
using UnityEngine;

public class gunScript : MonoBehaviour
{

    public GameObject fx;
    public GameObject reloadFX;
    private GameObject f;
    public string damageSource;
    public float shot_creature_force = 6000;
    public float shot_object_force = 3000;
    public float chop_width = 0.15f;
    public bool isLoaded = true;
    /// <summary>
    /// -999 means idle: Update counts only while the timer is above -1, reload sets it to 0, and
    /// after 0.8333 s the reload effect spawns once and the timer goes back to -999.
    /// </summary>
    public float reloadTimer = -999;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (reloadTimer > -1)
        {
            reloadTimer += Time.deltaTime;
        }
        if (reloadTimer > 0.8333333f)
        {
            GameObject t = Instantiate(reloadFX, transform.position, transform.rotation) as GameObject;
            t.transform.parent = transform;
            reloadTimer = -999;
        }
    }

    public void reload()
    {
        transform.Find("rifle-lever").GetComponent<Animation>().Play("reload", PlayMode.StopAll);
        isLoaded = true;
        reloadTimer = 0;

    }

    public int fire()
    {
        isLoaded = false;
        // Only the latest muzzle effect is kept; the previous one is destroyed before the new one
        // is made.
        if (f != null) { Destroy(f); }
        Transform t_shootpoint = transform.Find("shootpoint");

        f = Instantiate(fx, transform.position, t_shootpoint.transform.rotation) as GameObject;
        f.transform.parent = transform;
            List<RaycastHit> hits = whenStruckScript.strikeRay(t_shootpoint.position, t_shootpoint.rotation, 100f, shot_creature_force, shot_object_force, chop_width, damageSource, true);
            
            List<basicCreatureScript> struckCreatures = new List<basicCreatureScript>();

            foreach (RaycastHit h in hits)
            {
                basicCreatureScript c = h.collider.GetComponent<whenStruckScript>().creature;
                // One creature can own several struck colliders, so it is counted once; two hits
                // on the same creature give 1.
                if (c && !struckCreatures.Contains(c))
                {
                    struckCreatures.Add(c);
                }
            }
            return struckCreatures.Count;
    }
}
