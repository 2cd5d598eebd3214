using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Trigger zone that returns to the title scene when a player enters it.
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
    /// Only a player's collider loads the title scene.
    /// </summary>
    private void OnTriggerEnter(Collider c)
    {
        if (isValidObject(c))
        {
            SceneManager.LoadScene("_title_scene");
        }
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
