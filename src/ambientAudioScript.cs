/*
 * Drifts a SoundScript's pitch and volume by a damped random walk, each pulled toward a centre
 * value, and keeps the object parented to the first player. Time steps use real time, so slowed
 * game time does not slow the drift.
 */
using UnityEngine;

public class ambientAudioScript : MonoBehaviour
{

    protected float pitch = 1.0f;
    protected float deltapitch;
    protected float volume = 0.04f;
    protected float deltaVolume;
    protected float lastFrameTime;
    protected SoundScript s;
    // Use this for initialization
    void Start()
    {
        s = gameObject.GetComponent<SoundScript>();
        s.priority = 256;
        lastFrameTime = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update()
    {

        if (gameData.Instance.playerList != null && gameData.Instance.playerList.Count > 0)
        {
            transform.parent = gameData.Instance.playerList[0].transform;
        }

        float deltatime = Time.realtimeSinceStartup - lastFrameTime;
        lastFrameTime = Time.realtimeSinceStartup; //	Because this way doesn't get messed up by slowing the time.


        // Pitch stays within 0.5..1.5, and the (1 - pitch) term nudges its rate of change back
        // toward 1.
        pitch = Mathf.Clamp(pitch + deltapitch, 0.5f, 1.5f);

        deltapitch += Random.Range(-0.01f * deltatime, 0.01f * deltatime)
            + (1 - pitch) * Random.Range(0, 0.005f * deltatime);
        deltapitch /= (1 + 0.01f * deltatime);

        s.pitch = pitch;

        volume = Mathf.Clamp(volume + deltaVolume, 0, 1);

        // The (0.5 - volume) term pulls volume toward 0.5 within 0..1, and only a quarter of it
        // reaches the sound.
        deltaVolume += Random.Range(-0.005f * deltatime, 0.005f * deltatime)
            + (0.5f - volume) * Random.Range(0, 0.002f * deltatime);
        deltaVolume /= (1 + 0.005f * deltatime);

        s.volume = volume * 0.25f;
    }

}
