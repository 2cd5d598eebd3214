using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Trigger zone that returns to the title scene when anything enters it.
/// </summary>
public class exitZoneScript : MonoBehaviour
{
    private entryPointScript entry;

    // Use this for initialization
    private void Start()
    {
        init();
    }

    public void init()
    {
        // Finds the entry point among the children of this object's parent; a missing parent
        // throws here.
        entry = gameObject.transform.parent.GetComponentInChildren<entryPointScript>();
    }

    private bool isValidObject(Collider c)
    {
        bool isObject = false;
        playerScript p = c.gameObject.GetComponent<playerScript>();
        isObject = p != null;
        return isObject;
    }

    /// <summary>
    /// Any collider loads the title scene, not only players.
    /// </summary>
    private void OnTriggerEnter(Collider c)
    {
        SceneManager.LoadScene("_title_scene");
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
