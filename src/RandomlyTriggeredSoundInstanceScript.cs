/*
 * Spawns a copy of each prefab in the inherited sound array under this object and sorts the copies
 * into single sounds and sound banks. Whenever nothing is playing, it plays one of them at random
 * after a random delay. The delay counts down only while the current floor number is above zero,
 * and trigger sets it negative so the next Update plays at once. With alwaysTheSame, the first
 * pick is kept and replayed each time. After each play a new wait is drawn between minimumWait and
 * maximumWait.
 */
using UnityEngine;
public class RandomlyTriggeredSoundInstanceScript : SoundInstanceScript
{

    public float minimumWait;
    public float maximumWait = 10.0f;
    public bool alwaysTheSame;
    /// <summary>
    /// Seconds left before the next play. It is drawn in Start and after each play, and counted
    /// down in Update.
    /// </summary>
    protected float wait;

    public SoundScript currentlyPlaying;
    protected System.Collections.Generic.List<SoundScript> sounds;
    protected System.Collections.Generic.List<SoundBankScript> banks;

    // Use this for initialization
    void Start()
    {
        sounds = new System.Collections.Generic.List<SoundScript>();
        banks = new System.Collections.Generic.List<SoundBankScript>();
        foreach (GameObject snd in sound)
        {
            GameObject instance = Instantiate(snd);
            instance.transform.parent = transform;
            instance.transform.position = transform.position;

            // SoundBankScript is itself a SoundScript, so the bank check must come first or banks
            // would be filed as single sounds.
            if (instance.GetComponent<SoundBankScript>())
                banks.Add(instance.GetComponent<SoundBankScript>());
            else if (instance.GetComponent<SoundScript>())
                sounds.Add(instance.GetComponent<SoundScript>());
        }

        wait = Random.Range(minimumWait, maximumWait);
    }

    public void trigger()
    {
        // This only arms when nothing is playing, so a call during playback is dropped rather than
        // queued.
        if (!currentlyPlaying || !currentlyPlaying.isPlaying())
            wait = -1;	//	Trigger this thing to instantly play!
    }
    // Update is called once per frame
    void Update()
    {
        if (!currentlyPlaying || !currentlyPlaying.isPlaying())
        {
            if (gameData.Instance.currentFloorNum > 0)
            {
                wait -= Time.deltaTime;

                if (wait < 0)
                {
                    if (!alwaysTheSame || !currentlyPlaying)
                    {
                        // The integer Range excludes its upper bound. With 2 sounds and 1 bank the
                        // index is 0, 1 or 2, and 2 maps to bank 0, which then picks one of its
                        // own sounds.
                        int randSoundIndex = Random.Range(0, (sounds == null ? 0 : sounds.Count) + (banks == null ? 0 : banks.Count));
                        if (randSoundIndex < sounds.Count)
                        {
                            currentlyPlaying = sounds[randSoundIndex];
                        }
                        else if (randSoundIndex < sounds.Count + banks.Count)
                        {
                            int index = randSoundIndex - sounds.Count;
                            currentlyPlaying = banks[index].sounds[Random.Range(0, banks[index].sounds.Length)];
                        }
                    }

                    currentlyPlaying.Play();
                    wait = Random.Range(minimumWait, maximumWait);
                }
            }
        }
    }
}
