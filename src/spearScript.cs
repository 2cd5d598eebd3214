/*
 * Animates a trap spear's shaft between 5% and 100% of spearLength along local z and keeps the
 * head on the shaft's tip point. Setting toggle flips the state for one frame, extending almost
 * instantly or retracting over two seconds. Extend removes old joints, casts a strike ray and adds
 * a joint at each hit. Update destroys joints whose body drifts too far for the current length.
 * Start begins a one-second retract.
 */
using UnityEngine;
using System.Collections.Generic;

public class spearScript : MonoBehaviour
{

    private GameObject shaft;
    private GameObject tip;
    private GameObject tipPoint;
    public float spearLength = 1;
    private bool extended = true;

    public bool toggle;
    public bool isFullyRetracted = false;
    List<ConfigurableJoint> joints;

    public string damageSource;

    // Use this for initialization
    void Start()
    {
        joints = new List<ConfigurableJoint>();

        shaft = transform.Find("SpearShaft").gameObject;
        tip = transform.Find("SpearHead").gameObject;
        tipPoint = shaft.transform.Find("headpoint").gameObject;
        retract(1);
    }

    private float timer = 0;
    private float destinationTime = 0;
    // Update is called once per frame
    void Update()
    {
        if (toggle && !extended)
        {
            extend(0.001f);
        }
        else if (toggle && extended)
        {
            retract(2f);
        }
        toggle = false;

        timer += Time.deltaTime;

        // Example: with spearLength 2 and half of destinationTime passed, retracting gives
        // 2*(1-0.475)=1.05 and extending gives 2*(0.05+0.475)=1.05.
        float scale = 0;
        if (!extended)
            scale = spearLength * (1 - 0.95f * Mathf.Min(timer / destinationTime, 1));
        else
            scale = spearLength * (0.05f + 0.95f * Mathf.Min(timer / destinationTime, 1));

        // The 0.001 above 0.05 leaves room for float error at the fully retracted size.
        isFullyRetracted = scale <= 0.051f * spearLength;
        shaft.transform.localScale = new Vector3(1, 1, scale);

        tip.transform.position = tipPoint.transform.position;

        foreach (ConfigurableJoint j in joints)
        {
            if (j != null && j.connectedBody != null)
            {
                // Example: at scale 1, a body more than 2.35 from the spear's origin loses its
                // joint.
                if ((j.connectedBody.transform.position - (transform.position)).magnitude > 0.25f + 2.1f * scale)
                {
                    Destroy(j);
                }
            }
        }
    }

    public void extend(float time)
    {
        destinationTime = time;
        timer = 0;
        extended = true;
        while (joints.Count > 0)
        {
            if (joints[0] != null)
                Destroy(joints[0]);
            joints.RemoveAt(0);
        }

        // The ray is three spear lengths long, aimed along the spear's rotation turned -90 degrees
        // about x.
        List<RaycastHit> hits = whenStruckScript.strikeRay(transform.position, transform.rotation * Quaternion.Euler(new Vector3(-90, 0, 0)), 3 * spearLength, 1, 1, 0, damageSource, false);

        foreach (RaycastHit hit in hits)
        {
            GameObject jointgo = (GameObject)Instantiate((GameObject)virtualResources.Instance.Load("trap_prefabs/spearJoint"), hit.point, transform.rotation);
            jointgo.transform.parent = transform;
            ConfigurableJoint j = jointgo.GetComponent<ConfigurableJoint>();
            // A hit without a rigidbody still gets a joint, with no connected body.
            if (hit.collider.attachedRigidbody)
                j.connectedBody = hit.collider.attachedRigidbody;
            joints.Add(j);
        }
    }

    public void retract(float time)
    {
        destinationTime = time;
        timer = 0;
        extended = false;
    }
}
