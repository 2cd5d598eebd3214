using UnityEngine;

/// <summary>
/// Empty marker excluding a zone from the map.
/// </summary>
public class zoneNotShownOnMapScript : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
