/*
 * Turns each clip into a child SoundScript that copies this bank's id, type, volume, pitch,
 * priority and prefab. The children are collected in sounds for
 * RandomlyTriggeredSoundInstanceScript to pick from.
 */
using UnityEngine;
public class SoundBankScript : SoundScript
{

    public AudioClip[] clips;

    public SoundScript[] sounds;
    // Use this for initialization
    void Start()
    {
        int currentID = 1;
        sounds = new SoundScript[clips.Length];
        int currentSound = 0;
        foreach (AudioClip snd in clips)
        {
            // Child ids append a count starting at 1 to the bank id, so a bank "X" with two clips
            // gives "X1" and "X2".
            GameObject instance = new GameObject(id + currentID);
            instance.transform.parent = transform;
            instance.transform.position = transform.position;
            instance.AddComponent<SoundScript>();
            SoundScript script = instance.GetComponent<SoundScript>();
            sounds[currentSound++] = script;

            script.id = id + currentID;
            script.type = type;
            script.clip = snd;
            script.volume = volume;
            script.pitch = pitch;
            script.priority = priority;
            script.soundPrefab = soundPrefab;
            currentID++;
        }
    }
}
