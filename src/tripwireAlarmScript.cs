/*
 * Places a bell anchor at a random fraction between 0.2 and 0.8 along a tripwire. While nothing is
 * stuck on the wire, the anchor sits on the straight line between the endpoints. Otherwise the
 * wire is two scaled segments, and the fraction picks which segment holds the bell and where along
 * it.
 */
using UnityEngine;

public class tripwireAlarmScript : tripwireScript
{
    private GameObject bellAnchor;
    private float bellposition;
    // Use this for initialization
    void Start()
    {
        InitializeWire();
        bellposition = Random.Range(0.2f, 0.8f);

        bellAnchor = transform.Find("bellAnchor").gameObject;

    }

    // Update is called once per frame
    void Update()
    {
        UpdateWire();

        if (!stuckObj)
        {
            bellAnchor.transform.position = startpoint + (endpoint - startpoint) * bellposition;
        }
        else
        {
            // factor is the start segment's share of the total z scale. Example: scales 1 and 3
            // give 0.25, so a bell fraction of 0.2 falls on the start segment.
            float factor = (startObj.transform.localScale.z / (startObj.transform.localScale.z + endObj.transform.localScale.z));
            if (bellposition <= factor)
            {
                bellAnchor.transform.position = startObj.transform.TransformPoint(new Vector3(0, 0, bellposition * (100 / factor)));
            }
            else
            {
                bellAnchor.transform.position = endObj.transform.TransformPoint(new Vector3(0, 0, (1 - bellposition) * (100 / (1 - factor))));
            }
        }

    }
}
