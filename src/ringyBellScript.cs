/*
 * Holds the bell at its anchor for five seconds, then hands it to physics. When its angular
 * velocity changes sharply, it plays the attached "BELL" sound, at most once every half second.
 * The object is marked noisy for two seconds after each ring.
 */
using UnityEngine;

public class ringyBellScript : MonoBehaviour
{

    private GameObject bellAnchor;
    private float ringtimer = 10f;
    private float activeTimer = 0f;
    private Vector3 lastAngularVelocity;

    // Use this for initialization
    void Start()
    {
        bellAnchor = transform.parent.FindChild("bellAnchor").gameObject;

    }

    // Update is called once per frame
    void Update()
    {
        if (activeTimer > 5)
        {
            gameObject.GetComponent<Rigidbody>().isKinematic = false;
        }
        else
        {
            activeTimer += Time.deltaTime;
            transform.position = bellAnchor.transform.position;
        }



        // Change in angular velocity since the last frame, times frame time. The bell rings when
        // the length of this value passes 0.005.
        Vector3 diff = (gameObject.GetComponent<Rigidbody>().angularVelocity - lastAngularVelocity) * Time.deltaTime;

        ringtimer += Time.deltaTime;

        if (diff.sqrMagnitude > Mathf.Pow(0.005f, 2) && ringtimer > 0.5)
        {
            SoundScript.triggerAttached("BELL", gameObject);
            ringtimer = 0;
        }

        interestingObjectScript int_obj = gameObject.GetComponent<interestingObjectScript>();
        // ringtimer starts at 10, so the bell is not noisy until its first ring.
        int_obj.isNoisy = ringtimer < 2;
        int_obj.isBarelyAudible = int_obj.isNoisy;
        lastAngularVelocity = gameObject.GetComponent<Rigidbody>().angularVelocity;

    }
}
