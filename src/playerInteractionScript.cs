/*
 * Chooses and triggers nearby interactables from what the sibling sensoryZoneScript reports.
 * returnAllValidItems keeps visible entries that are not isLookForMore and whose object either
 * awaits triggering or has an unattached, pickupable itemScript on its parent. It sorts them by
 * absolute angleFromFocus, and returnClosestItem takes the first one and returns its parent
 * object. triggerIfPlayerTriggeredObject fires a trigger when no item is needed, or when the right
 * hand or an attach point holds a matching item, which it destroys if consumesItem is set. Update
 * fills inventory lazily from the parent's playerScript.
 */
using UnityEngine;
using System.Collections.Generic;

public class playerInteractionScript : MonoBehaviour {

	protected sensoryZoneScript sense;
	protected inventoryManager inventory;
	
	bool isValidItem(GameObject g){
		
		// The two checks are independent: either one can set valid, and neither resets it.
		bool valid=false;
		//if item is awaiting triggering, it's an item
		playerTriggeredScript pts=g.GetComponent<playerTriggeredScript>();
		if (pts && pts.awaitingTriggering){
			valid=true;
		}
		
		//if not triggerable, might be pickupable
		Transform item=g.transform.parent;
		if (item!=null && item.gameObject!=null){
			itemScript i=item.gameObject.GetComponent <itemScript>();
			if (i!=null && i.attached==false && i.cannotBePickedUp==false){
				valid=true;
			}
		}
		
		
		return valid;
	}
	
	public bool isPickupItem(GameObject g){
		if (g.GetComponent<playerTriggeredScript>()){
			return false;
		}
		if(g.GetComponentInChildren<playerTriggeredScript>()){
			return false;
		}
		return true;
	}
	
	//checks if an item is awaiting player triggering, and triggers it if so, returns true if we had to queue an action
	public bool triggerIfPlayerTriggeredObject(GameObject g){
		
		bool willTrigger=false;
		if (g!=null){
			playerTriggeredScript pts=g.GetComponent<playerTriggeredScript>();
			if (pts && pts.awaitingTriggering){
				if (pts.RequiresItem==null){
					pts.trigger();willTrigger=true;
				}else if(inventory.heldItemRight!=null && inventory.heldItemRight.name.StartsWith(pts.RequiresItem.name)){
					pts.trigger ();willTrigger=true;
					if (pts.consumesItem){
						// The reference is kept in a local so the object can still be destroyed
						// after it has been dropped.
						GameObject heldRight=inventory.heldItemRight;
						inventory.dropRightItem(Vector3.down*0.1f);
						Destroy(heldRight);
					}
				}else{
					//try attachPoints
					foreach(itemAttachScript attachpt in inventory.item_attachpts){
						// The first attach point that matches wins, and break stops a second
						// trigger.
						if (pts.RequiresItem!=null && attachpt.attach!=null && attachpt.attach.name.StartsWith(pts.RequiresItem.name)){
							if (pts.consumesItem){
								GameObject heldAtt=attachpt.attach;
								attachpt.detachObj(Vector3.zero);
								Destroy(heldAtt);
							}
							pts.trigger ();willTrigger=true;
							break;
						}
					}
				}
			}
		}
		
		return willTrigger;
	}

	public sensoryItem returnClosestItemScript(){
		List<sensoryItem> l=returnAllValidItems();
		if (l!=null && l.Count>0){
			return l[0];
		}	
		return null;		
	}
	
	public GameObject returnClosestItem(){		
		sensoryItem i=returnClosestItemScript();
		if (i!=null){
			// Returns the parent, because isValidItem reads pickupable items from the parent of
			// the sensed object.
			return i.script.gameObject.transform.parent.gameObject;
		}
		return null;
	}
	
	public static int sortTargetsByInteractionPriority(sensoryItem a, sensoryItem b){
		// Compares absolute angles, so an angle of -5 sorts before 10.
		return Mathf.Abs(a.angleFromFocus).CompareTo(Mathf.Abs(b.angleFromFocus));
	}
	
	public List<sensoryItem> returnAllValidItems(){
		List<sensoryItem> sl=new List<sensoryItem>();
		foreach(GameObject g in sense.items.Keys){
			sensoryItem s=sense.items[g];
			if (s.isVisible && s.script!=null && s.script.isLookForMore==false){
				if (isValidItem(s.script.gameObject)){
					sl.Add(s);
				}
			}
		}
		
		sl.Sort(sortTargetsByInteractionPriority);


		// An empty result becomes null, so callers check for null.
		if (sl.Count>0){
			return sl;
		}
		return null;
	}

	public void triggerAllNearby(){
		foreach(GameObject g in sense.items.Keys){
			sensoryItem s=sense.items[g];
			if (s.isVisible && s.script!=null && s.script.isLookForMore==false){
					triggerIfPlayerTriggeredObject(s.script.gameObject);
			}
		}
	}
	

	
	void Start () {
		//pick up sensoryZoneScript
		sense= GetComponent<sensoryZoneScript>();		
	}
	
	void Update () {
		//pick inventory up from parent
		if (inventory==null){
			// The parent must carry playerScript, and until this has run, inventory stays null.
			inventory=transform.parent.GetComponent<playerScript>().inventory;
		}
	}
}
