using System;
using UnityEngine;

[Serializable]
public class potionFlavour
{
    public string name;

    public Color colour;

    public UnityEngine.Object impactEffect;

    public bool isSpawned;


}

public class potionScript : MonoBehaviour
{
    private float timer;

    public potionFlavour[] flavours;

    private potionFlavour flavour;
    private int flavourNum;

    private Renderer liquid;

    private float illumAmount = 0.2f;

	// Use this for initialization
	void Start ()
    {
        // With no saved flavour, draws at random until it gets one marked isSpawned. This never
        // ends if no flavour is spawnable or the array is empty.
        if (!loadSavedState())
        {
            do
            {
                flavourNum = UnityEngine.Random.Range(0, flavours.Length);
                flavour = flavours[flavourNum];
            }
            while (!flavour.isSpawned);  // we will loop until we find one which is set to spawn.
        }



        flavour = flavours[flavourNum];
        // find the liquid object using transform.Find to search through the children.
        liquid = transform.Find("Liquid").GetComponent<Renderer>();
        // now set the material of the renderer attached to the Liquid to the colour of the flavour.
        liquid.material.color = flavour.colour;

        saveState();

    }

    /// <summary>
    /// The saved value looks like "2:flavour:name"; only the number before the first colon is
    /// parsed.
    /// </summary>
    public bool loadSavedState()
    {
        saveItemScript sisScript = saveItemScript.findSaveItemScript(gameObject);
        if(sisScript !=null&& sisScript.data != null)
        {
            string stID = sisScript.data.getItem("flavour:" + gameObject.name);
            if(stID != null)
            {
                Debug.Log("string " + stID);
                flavourNum = int.Parse (stID.Split(':')[0]);
                return true;
            }
        }

        return false;


    }

    public void saveState()
    {
        saveItemScript sisScript = saveItemScript.findSaveItemScript(gameObject);
        if (sisScript != null && sisScript.data != null)
        {
            // The key is built from the object name, so two potions with the same name share one
            // saved flavour.
            string val = flavourNum.ToString() + ":flavour:" + gameObject.name;
            sisScript.data.setItem("flavour:" + gameObject.name, val);
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        // If the time is more than 3 seconds then the object can break
        if (timer > 3)
        {

            // If the object we hit is NOT static (i.e. it moves) then we can break
            if (!collision.rigidbody || !collision.rigidbody.isKinematic)
            {
                // And if the object itself is not static we can break... this could probably have one confusing line but want to keep it clear.
                if (!GetComponent<Rigidbody>() || !GetComponent<Rigidbody>().isKinematic)
                {
                    // Where the collision point is.
                    Vector3 position = collision.contacts[0].point;

                    // How fast we hit.
                    float force = collision.relativeVelocity.magnitude;
                    Instantiate(flavour.impactEffect, position, Quaternion.identity);
                    Destroy(gameObject);
                }
            }
        }
    }

    void Update()
    {
        timer += Time.deltaTime;

        if( liquid )
        {
            // The glow swings between 0 and 0.2 times the liquid colour, following a sine with a
            // period of about 6.3 seconds.
            liquid.material.SetColor("_IllumColor", Color.Lerp(Color.black, liquid.material.color, illumAmount * (0.5f + 0.5f * Mathf.Sin(timer))));
        }
    }
}
