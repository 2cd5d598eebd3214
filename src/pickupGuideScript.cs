/*
 * Places a billboard marker over every item the sibling interaction script reports as valid. The
 * marker is tinted white when the inventory can take the item and red when it cannot, and the
 * player's controlguide.inventoryFull flag is set to match. Start builds the button textures for
 * the player's pickup binding. Update grows a pool of marker objects, moves one onto each item and
 * hides the ones left over.
 */
using UnityEngine;
using System.Collections.Generic;

public class pickupGuideScript : MonoBehaviour {
    public Texture Selectable, unSelectable, SelectableKeys, unSelectableKeys, fullSelectable, fullUnSelectable, fullSelectableKeys, fullUnSelectableKeys;

    public Material mat;

    protected List<GameObject> guides;

    protected playerInteractionScript script;
    protected playerScript player;

    protected bool isKeys;

	// Use this for initialization
	void Start () {
        guides = new List<GameObject>();
        script = GetComponent<playerInteractionScript>();
        player = transform.parent.GetComponent<playerScript>();
        
        // Keyboard players get the "Keys" texture set; XBOX and JOY players share the plain set.
        isKeys = player.input.type == characterInput.ControllerType.KBD;
        
        // Only the selectable textures for the current controller type are generated here; the
        // unselectable ones and the other type's set keep their inspector values.
        if (player.input.type == characterInput.ControllerType.XBOX) {
            Selectable = keyToTexture.makeXBOX(inputConfig.id.PICKUP, 2);
        } else if (player.input.type == characterInput.ControllerType.JOY) {
            Selectable = keyToTexture.make(player.input.config.button(inputConfig.id.PICKUP), 2);
        } else {
            SelectableKeys = keyToTexture.make(player.input.config.button(inputConfig.id.PICKUP), 2);
        }

        if (player.input.type == characterInput.ControllerType.XBOX) {
            fullSelectable = keyToTexture.makeXBOX(inputConfig.id.PICKUP, 2, true);
        } else if (player.input.type == characterInput.ControllerType.JOY) {
            fullSelectable = keyToTexture.make(player.input.config.button(inputConfig.id.PICKUP), 2, true);
        } else {
            fullSelectableKeys = keyToTexture.make(player.input.config.button(inputConfig.id.PICKUP), 2, true);
        }
    }

    void addGuide() {
        GameObject guide = new GameObject();
        guide.transform.parent = transform;
        guide.transform.position = transform.position;
        guide.AddComponent<billboardScript>();
        guide.GetComponent<billboardScript>().size = 0.2f;
        // This tints the single shared material before each marker is given it.
        mat.color = new Color(1,1,1,0.5f);
        guide.GetComponent<billboardScript>().texture = mat;
        // Puts the marker on a layer tied to this player's camera ID.
        guide.layer = layers.ONLYSHOWCAM_ID(transform.parent.GetComponent<playerScript>().camScript.cameraID);

        guides.Add(guide);
    }

    // Update is called once per frame
    void Update () {
        // Cleared every frame and set again only if a visible item cannot be picked up, so the
        // flag never stays stuck from an earlier frame.
        player.controlguide.inventoryFull = false;

        List<sensoryItem> validItems = script.returnAllValidItems();

        // The pool only grows. With 3 items one frame and 1 the next, it keeps 3 markers and hides
        // the last 2.
        while (validItems != null && guides.Count < validItems.Count) {
            addGuide();
        }

        for (int i = 0; i < guides.Count; i++) {
            if (validItems != null && i < validItems.Count && player.isAlive()) {
                          
                guides[i].transform.position = validItems[i].lastKnownPosition;

                // A marker with no Renderer is neither moved into view nor retextured.
                if (guides[i].GetComponent<Renderer>()) {
                    guides[i].GetComponent<Renderer>().enabled = true;

                    bool canPickup = player.inventory.canPickup(validItems[i].gameobject.transform.parent.gameObject);

                    // An object whose parent has no itemScript is always shown as pickupable,
                    // whatever the inventory says.
                    if (!validItems[i].gameobject.transform.parent.gameObject.GetComponent<itemScript>())
                        canPickup = true;

                    if (canPickup) {

                        if (isKeys) {
                            // The marker at index 0 gets the "Selectable" texture; every later one
                            // gets the "unSelectable" variant.
                            if (i == 0) {
                                guides[i].GetComponent<Renderer>().material.mainTexture = SelectableKeys;
                            } else {
                                guides[i].GetComponent<Renderer>().material.mainTexture = unSelectableKeys;
                            }
                        }else if (i == 0) {
                            guides[i].GetComponent<Renderer>().material.mainTexture = Selectable;
                        } else {
                            guides[i].GetComponent<Renderer>().material.mainTexture = unSelectable;
                        }
                        guides[i].GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0.5f);

                    } else {
                        player.controlguide.inventoryFull = true;

                        if (isKeys) {
                            if (i == 0) {
                                guides[i].GetComponent<Renderer>().material.mainTexture = fullSelectableKeys;
                            } else {
                                guides[i].GetComponent<Renderer>().material.mainTexture = fullUnSelectableKeys;
                            }
                        } else if (i == 0) {
                            guides[i].GetComponent<Renderer>().material.mainTexture = fullSelectable;
                        } else {
                            guides[i].GetComponent<Renderer>().material.mainTexture = fullUnSelectable;
                        }
                        guides[i].GetComponent<Renderer>().material.color = new Color(1, 0, 0, 0.5f);


                    }

                }

            } else {
                // This path covers a null item list, indices past its end and a dead player, so no
                // markers show while the player is dead.
                if (guides[i].GetComponent<Renderer>()) {
                    guides[i].GetComponent<Renderer>().enabled = false;
                }
            }
        }
    }
}
