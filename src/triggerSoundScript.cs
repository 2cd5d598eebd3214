using UnityEngine;

/// <summary>
/// Plays the attached sound once, on the first frame after Start.
/// </summary>
public class triggerSoundScript : MonoBehaviour
{
    public string sound;
    public float volume = 0;
    protected bool frst;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Done in Update rather than Start so the attached sounds have already been set up.
        if (!frst)
        {
            SoundScript.triggerAttached(sound, gameObject);
            frst = true;
        }
    }
}
