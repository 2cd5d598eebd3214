using UnityEngine;

/// <summary>
/// Entry point marker carrying a numeric link identifier.
/// </summary>
public class entryPointScript : MonoBehaviour
{
    public int linkID;

    // Use this for initialization
    private void Start()
    {
    }

    public void generateNewLink()
    {
        // Hash of a random float in [0,1], used as an arbitrary integer id; two calls can collide.
        linkID = Random.value.GetHashCode();
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
