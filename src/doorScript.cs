using UnityEngine;

/// <summary>
/// Door marker holding a linked object and a wall object.
/// </summary>
public class doorScript : MonoBehaviour
{
    public GameObject linked;
    public GameObject wall;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
