/*
 * Marks an object as triggered by the player, fires its random sound and any playerCanRemoveScript
 * removal; Update keeps awaitingTriggering true only while that sound is not playing.
 */
using UnityEngine;

public class playerTriggeredScript : MonoBehaviour
{
    RandomlyTriggeredSoundInstanceScript rs;

    public bool hasTriggered;

    public GameObject RequiresItem;

    public bool consumesItem;

    public bool awaitingTriggering = true;

	// Use this for initialization
	void Start ()
    {
	}

    void Update()
    {
        if (rs != null)
        {
            SoundScript s = rs.currentlyPlaying;
            awaitingTriggering = !(s != null && s.isPlaying());

        }
        else
        {
            // Until the sound component is found, awaitingTriggering keeps its last value, true at
            // start.
            rs = GetComponent<RandomlyTriggeredSoundInstanceScript>();
        }
    }

    public virtual void trigger()
    {
        Debug.Log("triggered " + name);
        hasTriggered = true;
        if (GetComponent<RandomlyTriggeredSoundInstanceScript>() != null)
        {
            GetComponent<RandomlyTriggeredSoundInstanceScript>().trigger();
        }

        if (GetComponent<playerCanRemoveScript>() != null)
        {
            GetComponent<playerCanRemoveScript>().Trigger();
        }
    }



}
