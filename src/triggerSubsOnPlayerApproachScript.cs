using UnityEngine;

/// <summary>
/// Sets the sibling subtitle's trigger when any player comes within range of this object's parent.
/// </summary>
public class triggerSubsOnPlayerApproachScript : MonoBehaviour {
    public float range = 5; //player must be in this range to trigger
    public bool onlyOnce = true; //only trigger exactly once
    private bool alreadyTriggered = false; //flag for only once

    private float timer = 0; //timing control
    private float checkEvery = 1.0f; //how frequently should we check player position?

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;

        // Positions are checked about once per second, not every frame.
        if (timer > checkEvery)
        {
            //make sure we haven't already triggered it, or it's set to trigger more than once
            if (gameData.Instance.playerList != null
                && gameData.Instance.playerList.Count > 0 
                && (! alreadyTriggered || ! onlyOnce))
            {
                timer = 0;
                //look for players in range
                foreach (GameObject playerGO in gameData.Instance.playerList)
                {
                    // Distance is measured from the parent, so this object needs a parent.
                    Vector3 distancePlayer = playerGO.transform.position - transform.parent.position;

                    // Squared distances avoid a square root; range 5 means sqrMagnitude under 25.
                    if (distancePlayer.sqrMagnitude < range*range)
                    {
                        //player is close enough, trigger the subtitle
                        alreadyTriggered = true;
                        // Requires a triggeredSubtitleScript on the same object.
                        GetComponent<triggeredSubtitleScript>().trigger = true;
                    }
                }
            }
        }
	}
}
