using UnityEngine;
/// <summary>
/// Spawns one copy of each listed prefab as a child at this object's position.
/// </summary>
public class SoundInstanceScript : MonoBehaviour
{

    public GameObject[] sound;

    // Use this for initialization
    void Start()
    {
        foreach (GameObject snd in sound)
        {
            GameObject instance = Instantiate(snd);
            instance.transform.parent = transform;
            instance.transform.position = transform.position;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
