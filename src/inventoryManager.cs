using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tracks what a creature holds in each hand and what sits in its body attach points. A both-handed
/// item occupies one hand slot but blocks the other through canHold.
/// </summary>
public class inventoryManager{

	public List<itemAttachScript> item_attachpts;
	public int attached_items = 0;
	public int attached_left_items = 0;
	public int attached_right_items = 0;
	public bool nextItemEmptyLeft;
	public bool nextItemEmptyRight;
	
	public bool willDropRight = true;
	
	public GameObject heldItemLeft;
	public GameObject heldItemRight;

	public basicCreatureScript host;
	
	public float pickupTimer = 0;
	public GameObject lastLeftItem = null;

	/// <summary>
	/// Attach points are gathered once from the host's children, so pockets added to the host later
	/// are not seen by this manager.
	/// </summary>
	public inventoryManager (basicCreatureScript hostObj) {
		host=hostObj;
		item_attachpts = new List<itemAttachScript>();
		foreach (itemAttachScript item in host.GetComponentsInChildren<itemAttachScript>()) {
			item_attachpts.Add(item);
		}

		attached_items=0;
		attached_left_items=0;
		attached_right_items=0;
		pickupTimer=0;
	}

	/// <summary>
	/// Just above the physics sleep velocity, so a dropped or detached item gets enough upward
	/// speed to keep simulating instead of hanging in place.
	/// </summary>
	public static Vector3 SMALL_DROP_FORCE = Vector3.up*(Physics.sleepVelocity+0.05f);
				
	public void holdItem(GameObject t) {
		if(t == null || t.GetComponent<itemScript>() == null || t.GetComponent<itemScript>().attached) { return; }
		if(t == null || t.GetComponent<itemScript>() == null || t.GetComponent<itemScript>().cannotBePickedUp) { return; }
		foreach (interestingObjectScript obj in t.GetComponentsInChildren<interestingObjectScript>()) {
			obj.toggleItemOn();
		}
		
		t.GetComponent<itemScript>().attached = true;
		t.GetComponent<itemScript>().attachedToCreature = host;
		t.transform.parent = host.transform.parent;
	
		// An item goes only to its own hand. If that hand is full it is still marked attached but
		// is held by neither hand, so callers clear the hand first.
		if (t.GetComponent<itemScript>().isHeldInRight && !heldItemRight) {
			heldItemRight = t ;
			willDropRight=true;
		} else if (!t.GetComponent<itemScript>().isHeldInRight && !heldItemLeft) {
			heldItemLeft = t ;
			willDropRight=false;
		}
				
		countItems();
	}
	
	public void dropLeftItem(Vector3 v) {
		
		if (heldItemLeft) {
			attackZoneScript script = heldItemLeft.GetComponent<attackZoneScript>();
			if (script) {
				script.attacking=false;
			}
			heldItemLeft.GetComponent<Rigidbody>().isKinematic=false;
			heldItemLeft.GetComponent<itemScript>().attached = false;
			heldItemLeft.GetComponent<itemScript>().attachedToCreature = null;
			heldItemLeft.GetComponent<Rigidbody>().velocity = v;
			heldItemLeft=null;
		}
	}
	public void dropRightItem(Vector3 v) {
		if (heldItemRight) {
			attackZoneScript script = heldItemRight.GetComponent<attackZoneScript>();
			if (script) {
				script.attacking=false;
			}
			if (heldItemRight.GetComponent<bookScript>()) {
				heldItemRight.GetComponent<bookScript>().open=false;
			}
			heldItemRight.GetComponent<Rigidbody>().isKinematic=false;
			heldItemRight.GetComponent<itemScript>().attached = false;
			heldItemRight.GetComponent<itemScript>().attachedToCreature = null;
			heldItemRight.GetComponent<Rigidbody>().velocity = v;
			heldItemRight=null;
		}
	}
	
	public void dropItems() {
		if (heldItemLeft) {
			// The creature's own velocity is added so dropped items keep moving with it rather
			// than stopping dead beside a moving body.
			dropLeftItem (host.controller.velocity+SMALL_DROP_FORCE);
		}
		if (heldItemRight) {
			dropRightItem (host.controller.velocity+SMALL_DROP_FORCE);
		}
		// Pocketed items are only detached, not given the controller velocity, so they fall near
		// the body.
		foreach (itemAttachScript point in item_attachpts) {
			if (point.attach) { point.detachObj(SMALL_DROP_FORCE); }
		}
	}
	
	public void destroyHeldItems () {
		//destroy the items specifically because we don't want them respawning if we leave the encounter.
		if (heldItemLeft) {
			heldItemLeft.GetComponent<saveItemScript>().saveMe = false;
			UnityEngine.GameObject.Destroy(heldItemLeft);
			heldItemLeft=null;
		}
		if (heldItemRight) {
			heldItemRight.GetComponent<saveItemScript>().saveMe = false;
			UnityEngine.GameObject.Destroy(heldItemRight);
			heldItemRight=null;
		}
		foreach (itemAttachScript point in item_attachpts) {
			if (point.attach) { GameObject g = point.attach; point.detachObj(SMALL_DROP_FORCE);g.GetComponent<saveItemScript>().saveMe = false;UnityEngine.GameObject.Destroy(g);}
		}
	}
	
	/// <summary>
	/// Throws from the hand willDropRight points away from, falling back to the right hand and then
	/// the left. The throw is 10 units along the aim axis, and the 1 second pickupTimer keeps the
	/// item from being grabbed again straight away.
	/// </summary>
	public void ThrowCommand() {
		if (heldItemLeft!=null && !willDropRight) {
			pickupTimer=1f;
			dropLeftItem(host.aimaxis.transform.rotation *new Vector3(0,0,10));
		} else if (heldItemRight!=null) {
			pickupTimer=1f;
			dropRightItem(host.aimaxis.transform.rotation *new Vector3(0,0,10));
		} else if (heldItemLeft!=null) {
			pickupTimer=1f;
			dropLeftItem(host.aimaxis.transform.rotation *new Vector3(0,0,10));
		}
		// Points willDropRight at whichever hand still holds something. When both hands are empty,
		// the second check leaves it true.
		if (!heldItemRight) { willDropRight = false; }
		if (!heldItemLeft) { willDropRight = true; }
		countItems();
	}
	/// <summary>
	/// Same hand order as ThrowCommand, but a gentle drop with a longer 5 second pickup cooldown.
	/// </summary>
	public void DropCommand() {
		if (heldItemLeft!=null && !willDropRight) {
			dropLeftItem(SMALL_DROP_FORCE);
			pickupTimer=5f;
		} else if (heldItemRight!=null) {
			dropRightItem(SMALL_DROP_FORCE);
			pickupTimer=5f;
		} else if (heldItemLeft!=null) {
			dropLeftItem(SMALL_DROP_FORCE);
			pickupTimer=5f;
		}
		if (!heldItemRight) { willDropRight = false; }
		if (!heldItemLeft) { willDropRight = true; }
		countItems();
	}
	public void AutoPickupCommand(playerInteractionScript touchScript) {
	}
	
	public bool canPickup(GameObject g) {
		//can we pick up a specific thing?
			bool hold = canHold(g);
			int slot = findInventorySlotFor(g);
		return hold || slot >= 0;
	}	

	/// <summary>
	/// Refuses if the matching hand is full, if a both-handed item would meet any held item, or if
	/// a both-handed item is already held.
	/// </summary>
	public bool canHold(GameObject g) {
		bool canPickup = true;
		
		if (heldItemLeft != null && !isRightHanded(g)) { canPickup = false; }
		if (heldItemRight != null && isRightHanded(g)){ canPickup = false; }
		if (isBothHanded(g)) {
			if (heldItemLeft != null || heldItemRight != null) { canPickup = false; }
		}
		if (heldItemRight && isBothHanded(heldItemRight)) { canPickup = false; }
		if (heldItemLeft && isBothHanded(heldItemLeft)) { canPickup = false; }
		return canPickup;
	}
	
	public void PickupCommand(playerInteractionScript touchScript) {
		sensoryItem its = touchScript.returnClosestItemScript();
		GameObject g = touchScript.returnClosestItem();
		// A pickup that triggers a special interaction replaces the pickup entirely.
		if (g != null && touchScript.triggerIfPlayerTriggeredObject(its.script.gameObject)) {
			//a special pickup gets triggered! don't pick the thing up.
		} else {
			int foundSoftMatch = -1;
			if (g != null) {
				bool canPickup = canHold(g);
				foundSoftMatch = findInventorySlotFor(g);
				// Pockets are used only when the hands cannot take the item. A free hand always
				// wins over a free pocket.
				if (foundSoftMatch >= 0 && !canPickup) {
					//add to a hip slot rather than the hands.
					item_attachpts[foundSoftMatch].attachObj(g);
				} else if (canPickup) {
					//swap out any existing items if they're there.
					if (g.GetComponent<itemScript>().isBothHands) {
						if (heldItemRight) { dropRightItem(SMALL_DROP_FORCE); }
						if (heldItemLeft) { dropLeftItem(SMALL_DROP_FORCE); }
					} else if (!g.GetComponent<itemScript>().isHeldInRight && heldItemLeft != null) {
						dropLeftItem(SMALL_DROP_FORCE);
					} else if (g.GetComponent<itemScript>().isHeldInRight && heldItemRight != null) {
						dropRightItem(SMALL_DROP_FORCE);
					}
					holdItem(g);
				}
			}
		}
		countItems();
	}
	
	public bool isRightHanded(GameObject g) {
		return g != null && g.GetComponent<itemScript>() && g.GetComponent<itemScript>().isHeldInRight;
	}
	public bool isBothHanded(GameObject g) {
		return g != null && g.GetComponent<itemScript>() && g.GetComponent<itemScript>().isBothHands;
	}
	
	public void countItems() {
		attached_items=0;
		attached_left_items=0;
		attached_right_items=0;
		foreach (itemAttachScript point in item_attachpts) {
			if (point.attach) { attached_items+=1; }
			if (point.attach && isRightHanded (point.attach)) { attached_right_items+=1; }
			if (point.attach && !(isRightHanded (point.attach))) { attached_left_items+=1; }
		}
			
		// A held item is the first candidate in findSwappables, so an index at or past the count
		// of pocketed items for that hand means cycling next returns an empty hand. For example,
		// one pocketed left item and a held left item sorted to index 1 gives 1 >= 1, so the next
		// item is empty.
		int leftextradex = findSwappables(false).FindIndex(item => item == heldItemLeft);
		int rightextradex = findSwappables(true).FindIndex(item => item == heldItemRight);
		nextItemEmptyLeft = (leftextradex >= attached_left_items);
		nextItemEmptyRight = (rightextradex >= attached_right_items);
	}
	
	/// <summary>
	/// Returns the held item plus the pocketed items for one hand, in a stable order so cycling is
	/// repeatable. Larger sizes come first, then name, then instance id as a tie breaker.
	/// </summary>
	public List<GameObject> findSwappables(bool right) {
		List<GameObject> itemslist = new List<GameObject>();
		if (right && heldItemRight) { itemslist.Add (heldItemRight); }
		else if (!right && heldItemLeft) { itemslist.Add (heldItemLeft); }
		foreach (itemAttachScript point in item_attachpts) {
			if (point.attach && isRightHanded (point.attach) == right) { itemslist.Add (point.attach); }
		}
		System.Comparison<GameObject> bySize = 
			delegate(GameObject g1, GameObject g2){
				//larger things before smaller things.
				if (g1.GetComponentInChildren<itemScript>().size != g2.GetComponentInChildren<itemScript>().size) {
					return -(g1.GetComponentInChildren<itemScript>().size).CompareTo(g2.GetComponentInChildren<itemScript>().size);
				}
				if (g1.name != g2.name) {
					return g1.name.CompareTo(g2.name);
				}
				//then by instance id.
				return g1.GetInstanceID().CompareTo(g2.GetInstanceID());
			};
		itemslist.Sort(bySize);
		return itemslist;
	}
	
	/// <summary>
	/// Cycles one hand to the next item in findSwappables order, pocketing the current one. Passing
	/// the end of the list selects an empty hand by picking a free slot. If every slot is full it
	/// wraps to the first swappable item; with no pocketed item to wrap to, or no pocket to stow
	/// the held item in, the hands and pockets stay as they are.
	/// </summary>
	public void nextItem (bool nextR = true) {
		GameObject heldItem = heldItemLeft;
		if (nextR) { heldItem = heldItemRight; }
		//switch to next item.
		
		GameObject stationaryItem = heldItemRight;
		if (nextR) { stationaryItem = heldItemLeft; }
		
		//start with held item.  if in bag, switch to bag item and switch held item to bag.
		countItems();
		pickupTimer=1f;
		List<GameObject> swappableitems = findSwappables(nextR);
		// If nothing is held, -1 becomes 0, so the first swappable item is chosen.
		int currentIndex = swappableitems.FindIndex (item => item==heldItem);
		
		currentIndex +=1;

		int currentSlot = 0;
		//ugly control code to find where selected thing is	
		if (currentIndex >= swappableitems.Count) {
			currentSlot = item_attachpts.FindIndex(item => item.attach == null);
			if (currentSlot < 0 && swappableitems.Count > 0) {
				currentSlot = item_attachpts.FindIndex(item => item.attach == swappableitems[0]); 
			//when there are only these two things.
			}
		} else {
			currentSlot = item_attachpts.FindIndex(item => item.attach == swappableitems[currentIndex]);
		}
		int newSlot = currentSlot;
		//if you're holding a small item, and swap to a big item, put it in a large pocket if possible.
		if (heldItem && newSlot >= 0 && !item_attachpts[newSlot].big && heldItem.GetComponentInChildren<itemScript>().size == itemScript.SIZE.LARGE) {
			//find large pocket.
			newSlot = item_attachpts.FindIndex (item => item.big == true);
			//if it is filled with something from that hand, swap.
			if (newSlot >= 0 && item_attachpts[newSlot].attach && isRightHanded (item_attachpts[newSlot].attach) == nextR ) { currentSlot = newSlot; }
		}		
		
		//if swap returned an invalid slot, skip
		if (newSlot < 0) { return; }
		
		//if you're being shown a large item, and your hand is empty, put it.
		if (item_attachpts[newSlot].big && heldItem && heldItem.GetComponentInChildren<itemScript>().size==itemScript.SIZE.SMALL) {
			//put it in a free small pocket.
			newSlot = item_attachpts.FindIndex(item => !item.big && item.attach == null);
		}
		//swap held item.
		GameObject current = item_attachpts[currentSlot].attach;
			
		// Captured before it is updated below, so only a left item stored by an earlier
		// both-handed grab is restored on this call.
		GameObject lastLeftItem_HeldOver = lastLeftItem;
		//if we're holding a both-handed item, and grab an item: 
			//store the item we would be dropping in the left hand
		if (isBothHanded(current) && heldItemLeft) {
			lastLeftItem = heldItemLeft;
		}
		// If no free small pocket exists the swap is abandoned, though lastLeftItem may already
		// have been updated above.
		if (newSlot < 0) { return; }
		//detach items
		if ( current != null ) { item_attachpts[currentSlot].detachObj(SMALL_DROP_FORCE); }
		if ( item_attachpts[newSlot].attach ) { item_attachpts[newSlot].detachObj(SMALL_DROP_FORCE); }
		//drop held items
		if (heldItem) {
			if (isRightHanded(heldItem)) {
				dropRightItem(SMALL_DROP_FORCE);
			} else {
				dropLeftItem(SMALL_DROP_FORCE);
			}
			//attach held items
			item_attachpts[newSlot].attachObj(heldItem);
		}
		//here's where we fix the issue of dropping both-handed items into your left hand...
		if (lastLeftItem_HeldOver) {
			//if we've selected a one-handed item for the right hand.
			if (current == null || (!isBothHanded(current) && current.GetComponentInChildren<itemScript>().isHeldInRight)) {
				//return the lastLeftItem
				//find the point lastLeftItem is stored in
				int lastLeftItemSlot = item_attachpts.FindIndex(item => item.attach == lastLeftItem_HeldOver);
				if (lastLeftItemSlot >= 0) {
					item_attachpts[lastLeftItemSlot].detachObj(SMALL_DROP_FORCE);
					//return it to the player's hand.  No need to override autoswitch settings, which
					//exist to help keep things in the player's hand.
					holdItem(lastLeftItem_HeldOver);
	
					//CLEAR lastLeftItem so I don't try to hold things EXTREMELY PROBLEMATIC
					lastLeftItem = null;

				}

				
			}
		}
		//attach selected items
		if (current) {
			holdItem(current);
		}
		//if you just grabbed a one-or-both handed item from a fresh hand and have one in the other hand,
		//stash that one.
		if ((current && isBothHanded(current) && stationaryItem) || (stationaryItem && isBothHanded(stationaryItem))) {
			if (isRightHanded(stationaryItem)) {
				dropRightItem(SMALL_DROP_FORCE);
			} else {
				dropLeftItem(SMALL_DROP_FORCE);
			}
			//attach held items
			int stationarySlot = findInventorySlotFor(stationaryItem);
			if (stationarySlot>=0) { 
				item_attachpts[stationarySlot].attachObj(stationaryItem); 
				stationaryItem=null;
			}
		}
		
		
		// Points willDropRight at whichever hand still holds something. When both hands are empty,
		// the second check leaves it true.
		if (!heldItemRight) { willDropRight = false; }
		if (!heldItemLeft) { willDropRight = true; }
		countItems();
	}
	
	protected itemAttachScript freeAttachPoint(bool big) {
		return item_attachpts.Find(scr=>scr.big==big && scr.attach==null);
	}
	
	/// <summary>
	/// Returns the first empty attach point matching the item's size (big for LARGE, small
	/// otherwise), or -1 if none is free or the object has no itemScript.
	/// </summary>
	public int findInventorySlotFor (GameObject g) {
		
		int foundSoftMatch = -1;
		
		if(!g.GetComponentInChildren<itemScript>()) { return foundSoftMatch; }
		
		if (g.GetComponentInChildren<itemScript>().size == itemScript.SIZE.LARGE) {
			foundSoftMatch = item_attachpts.FindIndex(item=>item.big && item.attach==null);
		} else {
			foundSoftMatch = item_attachpts.FindIndex(item=>!item.big && item.attach==null);
		}
		return foundSoftMatch;
		
	}
	
	protected int countFreeInventorySlots() {
		return item_attachpts.FindAll(item=>item.attach==null).Count;
	}
}
