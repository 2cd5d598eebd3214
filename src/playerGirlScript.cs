/*
 * Does the same wiring as the boy script for the girl model, using girl_RIG bone names. Hands and
 * head become GameObjects under rig_root, and the other bones are stored as path strings. Then
 * base.Start and initialsetup run.
 */
using UnityEngine;

public class playerGirlScript : playerScript {
	
	// Use this for initialization
	void Start () {
		//found original instance
		anims=gameObject.transform.Find("anims").gameObject.GetComponent<Animation>();
		rig_root=gameObject.transform.Find("anims/girl_RIG_Root").gameObject;
		handL=rig_root.transform.Find("girl_RIG_Spine1/girl_RIG_Spine2/girl_RIG_Spine3/girl_RIG_Spine4/"
		+"girl_RIG_LeftCollar/girl_RIG_LeftShoulder/girl_RIG_LeftElbow/girl_RIG_LeftWrist/girl_RIG_leftHandAttach").gameObject;
		handR=rig_root.transform.Find("girl_RIG_Spine1/girl_RIG_Spine2/girl_RIG_Spine3/girl_RIG_Spine4/"
		+"girl_RIG_RightCollar/girl_RIG_RightShoulder/girl_RIG_RightElbow/girl_RIG_RightWrist/girl_RIG_rightHandAttach").gameObject;
		
		// As in the boy script, these paths include girl_RIG_Root and so resolve from the anims
		// object.
		handPathR=	"girl_RIG_Root/girl_RIG_Spine1/girl_RIG_Spine2/girl_RIG_Spine3/girl_RIG_Spine4/"
					+"girl_RIG_RightCollar/girl_RIG_RightShoulder/girl_RIG_RightElbow/girl_RIG_RightWrist";
		shoulderR=	"girl_RIG_Root/girl_RIG_Spine1/girl_RIG_Spine2/girl_RIG_Spine3/girl_RIG_Spine4/"
					+"girl_RIG_RightCollar";
		shoulderL=	"girl_RIG_Root/girl_RIG_Spine1/girl_RIG_Spine2/girl_RIG_Spine3/girl_RIG_Spine4/"
					+"girl_RIG_LeftCollar";
		chest=		"girl_RIG_Root/girl_RIG_Spine1/girl_RIG_Spine2/girl_RIG_Spine3/girl_RIG_Spine4";
		headObject=rig_root.transform.Find("girl_RIG_Spine1/girl_RIG_Spine2/girl_RIG_Spine3/girl_RIG_Spine4/girl_RIG_Neck1/girl_RIG_Neck2").gameObject;
		
		
		
		// This runs only after all lookups succeed, since any missing bone path throws before
		// reaching here.
		base.Start();
		
		initialsetup();
	}
}
