/*
 * Keeps shadow casters apart: on Start this object destroys itself if any registered caster is
 * within 15 units, and otherwise joins the shared list until destroyed.
 */
using UnityEngine;

public class limitedShadowcasterScript : MonoBehaviour {

    float distance = 15;

	// Use this for initialization
	void Start () {
        foreach(GameObject o in gameData.Instance.shadowCasters)
        {
            // Squared lengths are compared, so 15 becomes 225 and no square root is needed.
            if ((o.transform.position - transform.position).sqrMagnitude < distance*distance)
            {
                Debug.Log("destroyed a lantern that was too close");
                Destroy(gameObject);
                return;
            }
        }
        gameData.Instance.shadowCasters.Add(gameObject);
	}
	
	void OnDestroy()
    {
        gameData.Instance.shadowCasters.Remove(gameObject);
    }
}
