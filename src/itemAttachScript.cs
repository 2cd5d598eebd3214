/*
 * Holds one item rigidly on this point's parent body with a ConfigurableJoint. attachObj first
 * releases whatever is already held, marks the new item attached, switches its toggleable parts
 * off, lines up the item's "playerClip" child with the target transform and reparents the item
 * under the target's parent rigidbody. detachObj reverses this: it switches the parts back on,
 * restores the stored parent and pushes the item with a force. subMountTo and removeSubMount move
 * the current item between another object and this point by reattaching it.
 */
using UnityEngine;

public class itemAttachScript : ExpandedMonoBehaviour {

	public GameObject attach = null;
	public Transform oldParent;
	protected Rigidbody rb;
	public ConfigurableJoint joint;
	protected toggleableItemPart togglepart;
	public bool big = false;
	// Use this for initialization
	void Start () {
		rb = transform.parent.GetComponent<Rigidbody>();
	}
	
	/// <summary>
	/// attachObj switches the item's parts off, so igniteAttach runs afterwards to light the item
	/// again at its new mount.
	/// </summary>
	public void subMountTo(GameObject g) {
		attachObj(attach,g);
		igniteAttach();
	}
	public void removeSubMount() {
		attachObj(attach);
	}
	
	/// <summary>
	/// Only when no interestingObjectScript part is toggleable does this fall back to a
	/// toggleableItemPart. That part is cached in togglepart so igniteAttach can switch it back on
	/// later.
	/// </summary>
	public void extinguishAttach() {
		bool foundToggleable = false;
		togglepart = null;
		foreach( interestingObjectScript script in attach.GetComponentsInChildren<interestingObjectScript>()) {
			if (script.isAToggleableItem) {
				script.toggleItemOff();
				if (script.flammable) { script.flammable.isCurrentlyEnabled=false; }
				foundToggleable = true;
				
			}
		}
		if (!foundToggleable) {
			if (attach.GetComponentInChildren<toggleableItemPart>()) {
				togglepart = attach.GetComponentInChildren<toggleableItemPart>();
			}
			if (togglepart) {
				togglepart.off();
			} 
		}
	}
	
	public void igniteAttach() {
		bool foundToggleable = false;
		foreach( interestingObjectScript script in attach.GetComponentsInChildren<interestingObjectScript>()) {
			if (script.isAToggleableItem) {
				script.toggleItemOn();
				if (script.flammable) { script.flammable.isCurrentlyEnabled=true; }
				foundToggleable = true;
			}
		}
		if (!foundToggleable && togglepart) {
			togglepart.on();
		}
		
	}
	
	public void attachObj (GameObject g, GameObject to = null) {
		
		// Detaching first keeps at most one item and one joint on this point.
		if (attach!=null || joint!=null) { detachObj (Vector3.zero); }
		
		attach = g;
		oldParent = attach.transform.parent;
		attach.GetComponent<itemScript>().attached = true;
		extinguishAttach();
		GameObject itemClip = g.transform.Find("playerClip").gameObject;
		
		if (to == null) { to = gameObject; }
		
		Rigidbody toRB = to.transform.parent.GetComponent<Rigidbody>();
		//move/rotate the item so that its own attachment point matches this transform.
		attach.transform.rotation = to.transform.rotation*Quaternion.Inverse(itemClip.transform.localRotation);
		attach.transform.position = to.transform.position+g.transform.position-itemClip.transform.position;

		attach.transform.parent = toRB.transform;
		
		joint = g.AddComponent<ConfigurableJoint>();
		
		if (attach.GetComponent<Rigidbody>()) {
			joint.connectedBody = toRB;
		} else if (attach.GetComponent<Collider>() && attach.GetComponent<Collider>().attachedRigidbody) {
			joint.connectedBody = attach.GetComponent<Collider>().attachedRigidbody;
		} else {
			Debug.Log ("attach item error: no rigidbody");
		}
		// Linear motion and Z rotation are locked. X and Y may turn about 7 degrees each way.
		joint.xMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		joint.angularZMotion = ConfigurableJointMotion.Locked;
		joint.angularXMotion = ConfigurableJointMotion.Limited;

		joint.angularYMotion = ConfigurableJointMotion.Limited;
		SoftJointLimit _low;
		_low = new SoftJointLimit();
		_low.limit = 7;
		SoftJointLimit _high;
		_high = new SoftJointLimit();
		_high.limit = -7;
		joint.angularYLimit = _low;
		joint.highAngularXLimit = _low;
		joint.lowAngularXLimit = _high;
		joint.anchor = itemClip.transform.localPosition;
		
	}

	/// <summary>
	/// The joint is destroyed and attach is cleared even when no item is held.
	/// </summary>
	public void detachObj (Vector3 velocity) {
		if (attach) {
			igniteAttach();
			attach.GetComponent<itemScript>().attached = false;
			
			attach.transform.parent = oldParent;
			
			attach.GetComponent<Rigidbody>().AddForce(velocity);
		}
		attach = null;
		if (joint) { Destroy(joint); }		
	}
}
