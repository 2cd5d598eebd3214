using UnityEngine;

public class roomZoneScript : MonoBehaviour
{
    public bool touching;

    /// <summary>
    /// The flag reflects only the last enter or exit, so overlapping colliders can clear it early.
    /// </summary>
    private void OnTriggerEnter()
    {
        touching = true;
    }

    private void OnTriggerStay()
    {
    }

    private void OnTriggerExit()
    {
        touching = false;
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
