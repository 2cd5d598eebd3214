/*
 * Once at start, scales every child SoundScript's volume by globalVolume, so 0.5 halves each.
 */
using UnityEngine;

public class adjustableVolumeScript : MonoBehaviour
{
    public float globalVolume = 1;

    // Use this for initialization
    void Start()
    {
        SoundScript[] snds = GetComponentsInChildren<SoundScript>();

        foreach (SoundScript s in snds)
        {
            s.volume *= globalVolume;
        }
    }
}
