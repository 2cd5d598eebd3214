using UnityEngine;

public class gramophoneScript : MonoBehaviour
{
    private RandomlyTriggeredSoundInstanceScript sound;
    public string current = "off";
    private interestingObjectScript script;

	// Use this for initialization
	void Start () 
    {

        script = GetComponent<interestingObjectScript>();

        if(gameObject.GetComponent<Animation>())
        {
            addEndAnimListener("start", "startEnd");
            addEndAnimListener("stop", "stopEnd");
            gameObject.GetComponent<Animation>().CrossFade(current, 0.0f);

        }

        sound = gameObject.GetComponent<RandomlyTriggeredSoundInstanceScript>();
	}

    /// <summary>
    /// Adds an event at the very end of the clip, so the named function runs when that animation
    /// finishes.
    /// </summary>
    void addEndAnimListener(string animname, string function)
    {
        AnimationEvent e = new AnimationEvent();
        e.functionName = function;
        e.time = gameObject.GetComponent<Animation>()[animname].clip.length;
        gameObject.GetComponent<Animation>()[animname].clip.AddEvent(e);
    }

    void startEnd()
    {
        current = "loop";
        gameObject.GetComponent<Animation>().CrossFade(current, 0.0f);
    }

    void stopEnd()
    {
        current = "off";
        gameObject.GetComponent<Animation>().CrossFade(current, 0.0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (sound.currentlyPlaying && sound.currentlyPlaying.isPlaying())
        {
            if (current == "off")
            {
                // With no Animation no event ends "start", so the record goes straight to its loop.
                current = gameObject.GetComponent<Animation>() ? "start" : "loop";
                if(gameObject.GetComponent<Animation>())
                {
                    gameObject.GetComponent<Animation>().CrossFade(current, 0.0f);
                }
                // Marks the object noisy while the sound plays, and clears it once the stop
                // animation begins (with no Animation, once the sound stops).
                script.isNoisy = true;
            }
        }
        else
        {
            if (current == "loop")
            {
                current = gameObject.GetComponent<Animation>() ? "stop" : "off";
                if(gameObject.GetComponent<Animation>())
                {
                    gameObject.GetComponent<Animation>().CrossFade(current, 0.0f);
                }
                script.isNoisy = false;

            }
        }

    }
}
