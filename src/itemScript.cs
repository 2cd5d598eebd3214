/*
 * Holds an item's carrying settings and switches its colliders: while attached, every child
 * collider is made a trigger each physics step, and after release they stay triggers for just over
 * 0.1 s before turning solid. Start marks the interestingObjectScript as an item and gives
 * whenStruckScript its impact sound; FixedUpdate retries the lookup if it failed.
 */
using UnityEngine;

public class itemScript : MonoBehaviour
{
    public enum SIZE
    {
        SMALL,
        LARGE,
        HUGE
    }
    public SIZE size;
    public bool isHeldInRight;
    public bool isBothHands;
    public bool animationHasPriority;
    public bool aimed;
    public bool attached;
    public bool cannotBePickedUp;
    public string animationSuffix;
    protected float detachtimer;
    public basicCreatureScript attachedToCreature;
    private interestingObjectScript interestingObj;

    public void collisionOff()
    {
        var cs = gameObject.GetComponentsInChildren<Collider>();

        foreach (Collider c in cs)
            c.isTrigger = true;
    }
    
    public void collisionOn()
    {
        Collider[] cs = gameObject.GetComponentsInChildren<Collider>();
        foreach (Collider c in cs)
        {
            c.isTrigger = false;
        }
    }

    void Start()
    {
        interestingObj = GetComponentInChildren<interestingObjectScript>();
        if (interestingObj)
        {
            interestingObj.isAnItem = true;
            gameObject.GetComponent<whenStruckScript>().triggerSoundOnImpact = interestingObj.GetComponent<interestingObjectAutomationScript>();
        }
    }

    void FixedUpdate()
    {
        if(!interestingObj)
        {
            interestingObj = GetComponentInChildren<interestingObjectScript>();
            if (interestingObj)
            {
                interestingObj.isAnItem = true;
            }
        }
        if (attached)
        {
            // Resetting to 0 restarts the delay after every step attached.
            detachtimer = 0;
            collisionOff();
        }
        else if (detachtimer <= 0.1f)
        {
            // The timer stays above 0.1 afterwards, so collisionOn runs once per release; at a
            // 0.02 s step that is the sixth step (0.12).
            detachtimer += Time.deltaTime;
            if (detachtimer > 0.1f)
            {
                collisionOn();
            }
        }
     }

}
