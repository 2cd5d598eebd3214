using UnityEngine;

public class playerCanRemoveScript : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {

	}


    /// <summary>
    /// Counts a disarmed trap, then destroys the parent, so this object must have a parent.
    /// </summary>
    public void Trigger()
    {
        statKeeper.Instance.stats[statKeeper.TYPE.TRAPS_DISARMED].number++;

        Destroy(transform.parent.gameObject);
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

}
