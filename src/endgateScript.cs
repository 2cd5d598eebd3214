/*
 * Moves a gate between its starting position and that position plus downDelta, following a
 * position value clamped to 0..1. While isDown, position rises toward 1 until the player trigger
 * fires; that clears isDown and sets the shared gateUnlocked flag. Once unlocked, position falls
 * back to 0. The static current points at the most recently started instance and is cleared when
 * that instance is destroyed.
 */
using UnityEngine;

public class endgateScript : MonoBehaviour
{
    public static endgateScript current;
    public GameObject GateGameObject;
    public Vector3 downDelta;
    Vector3 upPosition;
    public float position;
    interestingObjectScript script;
    playerTriggeredScript trigger;

    public bool isDown = true;

    void Start()
    {
        script = GetComponent<interestingObjectScript>();
        trigger = GetComponent<playerTriggeredScript>();
        upPosition = GateGameObject.transform.position;
        current = this;
    }

    void OnDestroy()
    {
        if (current == this)
        {
            current = null;
        }
    }


    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(GateGameObject.transform.position, GateGameObject.transform.position + downDelta);
    }

    void Update()
    {
        // On floors without a gate, both the gate and this object are deactivated, which stops
        // further Updates.
        if (!gameData.Instance.floorIsGated)
        {
            GateGameObject.SetActive(false);
            gameObject.SetActive(false);
        }
        if (gameData.Instance.gateUnlocked)
        {
            isDown = false;
        }
        if (isDown)
        {

            // Moving at half a unit per second, a full travel takes two seconds.
            position = Mathf.Clamp01(position+ Time.deltaTime / 2);
            if (trigger.hasTriggered)
            {
                isDown = false;
                gameData.Instance.gateUnlocked = true;
            }
        }
        else
        {

            position = Mathf.Clamp01(position - Time.deltaTime / 2);
            // While the gate is up, awaitingTriggering is cleared on the trigger every frame.
            trigger.awaitingTriggering = false;
        }
        GateGameObject.transform.position = upPosition + downDelta * position;
    }
}
