/*
 * Registers with the shared rumbleEntityTracker so listeners can read its vibration strengths.
 * SoundScript.Play on the same object calls Trigger, which restarts a clock that Update advances.
 * The heavy and light curves are read at that clock, scaled by amplitude and by the sound's
 * distance attenuation, then clamped to 0..1. With onlyAffectChildren set, only the controls of
 * the owning creature feel it. The owner is either the creature this object sits under or the
 * creature an item above it is attached to.
 */
using UnityEngine;
using System.Collections.Generic;

public class RumbleEmitterScript : MonoBehaviour
{
    public AnimationCurve heavy_pattern;
    public AnimationCurve light_pattern;

    public float amplitude = 1;
    public bool onlyAffectChildren;

    protected SoundScript sound;
    protected itemScript parentItem;
    protected basicCreatureScript parentCreature;

    // Use this for initialization
    void Start()
    {
        rumbleEntityTracker.Instance.emitters.Add(this);
        sound = gameObject.GetComponent<SoundScript>();

        lookForParent(gameObject);
    }

    void OnDestroy()
    {
        rumbleEntityTracker.Instance.emitters.Remove(this);
    }

    /// <summary>
    /// Walks up the parent chain and stops at the first item or creature it finds.
    /// </summary>
    void lookForParent(GameObject g)
    {
        if (!g)
            return;

        // An item wins over a creature on the same object, and the nearest match ends the search.
        if (g.GetComponent<itemScript>())
            parentItem = g.GetComponent<itemScript>();
        else if (g.GetComponent<basicCreatureScript>())
            parentCreature = g.GetComponent<basicCreatureScript>();
        else
            if (g.transform && g.transform.parent && g.transform.parent.gameObject)
            lookForParent(g.transform.parent.gameObject);

    }

    public bool playOnTheseControls(characterInput controls)
    {
        if (!onlyAffectChildren)
            return true;

        // Returns false when no owner was found or the item is attached to no creature, so
        // child-only rumble then reaches no one.
        if (parentCreature)
        {
            return parentCreature.input == controls;
        }
        else if (parentItem && parentItem.attachedToCreature)
        {
            return parentItem.attachedToCreature.input == controls;
        }
        else
            return false;
    }

    /// <summary>
    /// Until the first Trigger, the curves are read far past their last keys.
    /// </summary>
    private float t = 999f; //	Magic number; this means "nearly infinite time" but yet isn't double-infinity.

    // Update is called once per frame
    void Update()
    {
        // The clock stops advancing past 1000, so it stays bounded while idle.
        if (t < 1000)
            t += Time.deltaTime;
    }

    /////
    ////	All this stuff is figured out by the RumbleListener, because each Emitter of Rumble can be linked with a different listener for different intensities.
    ///
    public void Trigger()
    {
        t = 0;
    }

    public Vector3 position
    {
        get
        {
            return gameObject.transform.position;
        }
    }

    public bool isPlaying()
    {
        return sound.isPlaying();
    }

    public float GetHeavyMagnitude(float distance)
    {
        // Example: a curve value of 0.8 with amplitude 2 and attenuation 0.5 gives 0.8. With
        // attenuation 1 it gives 1.6, which is clamped to 1.
        return Mathf.Clamp01(heavy_pattern.Evaluate(t) * amplitude * sound.getRumbleAttenuation(distance));
    }

    public float GetLightMagnitude(float distance)
    {
        return Mathf.Clamp01(light_pattern.Evaluate(t) * amplitude * sound.getRumbleAttenuation(distance));
    }
}
