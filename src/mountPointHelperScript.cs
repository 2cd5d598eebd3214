using UnityEngine;

/// <summary>
/// Empty marker component used to tag mount points.
/// </summary>
public class mountPointHelperScript : MonoBehaviour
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
