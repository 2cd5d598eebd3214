/*
 * Wraps a multiSoundScript that it creates on first use, passing on clip, prefab, volume and
 * pitch. It also tracks timing so isPlaying turns false once the clip length has passed. Start
 * plays NORMAL sounds, loops and plays LOOPING ones, and leaves TRIGGERED ones for Play calls.
 * Each frame the volume is run through globalVolume and pushed to the source. The static helpers
 * find children by id and play, stop or set volume on them.
 */
using UnityEngine;

public class SoundScript : MonoBehaviour
{
    /// <summary>
    /// Cleared by Play, and set by Stop or by finish once the clip length has passed.
    /// </summary>
    protected bool isFinished;

    public string id;
    public soundType type;
    public enum soundType
    {
        NORMAL,
        LOOPING,
        TRIGGERED
    };
    public AudioClip clip;
    public float volume = 1.0f;
    public float pitch = 1.0f;
    public int priority = 128;
    public GameObject soundPrefab;
    private multiSoundScript _source = null;
    /// <summary>
    /// The new component starts at volume 0 and is forced through updateSource, so the first volume
    /// and pitch always reach it.
    /// </summary>
    protected multiSoundScript source
    {
        get
        {
            if (_source == null)
            {
                _source = gameObject.AddComponent<multiSoundScript>();
                _source.soundPrefab = soundPrefab;
                _source.clip = clip;
                _source.volume = 0;
                updateSource(true);
            }
            return _source;
        }
    }

    public void updateSource(bool force = false)
    {
        // set main volume here
        float finalvol = globalVolume.Instance.actualVolume(volume);
        // Reading source here creates the component if needed, so the later use of _source in this
        // method is already set.
        if (force || finalvol != source.volume)
            source.volume = finalvol;

        // set pitch here
        if (force || _source.pitch != pitch)
            source.pitch = pitch;
    }

    // Use this for initialization
    void Start()
    {
        switch (type)
        {
            case soundType.NORMAL:
                Play();
                break;
            case soundType.LOOPING:
                source.loop = true;
                Play();
                break;
            case soundType.TRIGGERED:
                //	Ignore
                break;
        }
    }

    public void Play()
    {
        // Restarts the emitter's curve clock so rumble follows each play.
        if (gameObject.GetComponent<RumbleEmitterScript>())
        {
            gameObject.GetComponent<RumbleEmitterScript>().Trigger();
        }

        updateSource();
        source.Play();

        isFinished = false;
        // Cancelling first drops a finish still pending from an earlier play, so replaying before
        // the end does not cut isPlaying short.
        CancelInvoke();
        Invoke("finish", source.clip.length);

    }

    public void Stop()
    {
        source.Stop();
        isFinished = true;
    }

    public void finish()
    {
        isFinished = true;
    }

    public float getRumbleAttenuation(float distance)
    {
        return Mathf.Clamp01(source.rumbleFalloff.Evaluate(distance));
    }

    public bool isPlaying()
    {
        // All three must hold: a source exists, it is playing, and the clip length has not yet
        // passed since Play.
        return source && source.isPlaying && !isFinished;
    }

    // Update is called once per frame
    void Update()
    {
        updateSource();	//	Trigger volume
    }

    /// <summary>
    /// Returns the first match in GetComponentsInChildren order, which includes this object itself,
    /// or null when no id matches.
    /// </summary>
    public static SoundScript getAttached(string snd, GameObject gameobject)
    {
        SoundScript[] sounds = gameobject.GetComponentsInChildren<SoundScript>();
        foreach (SoundScript child in sounds)
        {
            if (child.id == snd)
                return child;
        }
        return null;
    }

    /// <summary>
    /// Acts on every match, so all sounds sharing an id play.
    /// </summary>
    public static void triggerAttached(string snd, GameObject gameobject)
    {
        SoundScript[] sounds = gameobject.GetComponentsInChildren<SoundScript>();
        foreach (SoundScript child in sounds)
        {
            if (child.id == snd)
                child.Play();
        }
    }

    public static void stopAttached(string snd, GameObject gameobject)
    {
        SoundScript[] sounds = gameobject.GetComponentsInChildren<SoundScript>();
        foreach (SoundScript child in sounds)
        {
            if (child.id == snd)
                child.Stop();
        }
    }

    public static void soundVol(string snd, float vol, GameObject gameobject)
    {
        SoundScript[] sounds = gameobject.GetComponentsInChildren<SoundScript>();
        foreach (SoundScript child in sounds)
        {
            if (child.id == snd)
                child.volume = vol;
        }
    }
}
