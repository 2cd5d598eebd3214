using UnityEngine;

public class subMountScript : MonoBehaviour
{
    /// <summary>
    /// Item names that may be attached to this mount.
    /// </summary>
    public string[] attachItemNames;
    public bool onlySinglePlayer;
    public GameObject submounted;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
