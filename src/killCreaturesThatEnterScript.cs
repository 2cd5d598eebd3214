/*
 * A trigger that kills any creature entering it by turning on its ragdoll. It records deathSource
 * as the killer statistic and stops the camera following that creature.
 */
using UnityEngine;
public class killCreaturesThatEnterScript : MonoBehaviour
{
    public string deathSource = string.Empty;

    private void OnTriggerEnter(Collider other)
    {
        basicCreatureScript c = other.GetComponent<basicCreatureScript>();
        if (c)
        {
            statKeeper.Instance.stats[statKeeper.TYPE.KILLED_BY].text = deathSource;
            c.enableRagDoll();
            c.stopCameraFollowing = true;
        }
    }

}
