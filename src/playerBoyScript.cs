/*
 * Wires the boy model's rig bones into the fields inherited from playerScript and only then runs
 * the shared player setup. Hands and head are stored as GameObjects found under rig_root.
 * Shoulders, chest and the right wrist are kept as path strings.
 */
using UnityEngine;

public class playerBoyScript : playerScript {
	
	// Use this for initialization
	void Start () {
		//found original instance
		anims=gameObject.transform.Find("anims").gameObject.GetComponent<Animation>();
		rig_root=gameObject.transform.Find("anims/boy_RIG_Root").gameObject;
		handL=rig_root.transform.Find("boy_RIG_Spine1/boy_RIG_Spine2/boy_RIG_Spine3/boy_RIG_Spine4/"
		+"boy_RIG_LeftCollar/boy_RIG_LeftShoulder/boy_RIG_LeftElbow/boy_RIG_LeftWrist/boy_RIG_leftHandAttach").gameObject;
		handR=rig_root.transform.Find("boy_RIG_Spine1/boy_RIG_Spine2/boy_RIG_Spine3/boy_RIG_Spine4/"
		+"boy_RIG_RightCollar/boy_RIG_RightShoulder/boy_RIG_RightElbow/boy_RIG_RightWrist/boy_RIG_rightHandAttach").gameObject;
		
		// These strings start at boy_RIG_Root, so they resolve from the anims object rather than
		// from rig_root.
		handPathR=	"boy_RIG_Root/boy_RIG_Spine1/boy_RIG_Spine2/boy_RIG_Spine3/boy_RIG_Spine4/"
					+"boy_RIG_RightCollar/boy_RIG_RightShoulder/boy_RIG_RightElbow/boy_RIG_RightWrist";
		shoulderR=	"boy_RIG_Root/boy_RIG_Spine1/boy_RIG_Spine2/boy_RIG_Spine3/boy_RIG_Spine4/"
					+"boy_RIG_RightCollar";
		shoulderL=	"boy_RIG_Root/boy_RIG_Spine1/boy_RIG_Spine2/boy_RIG_Spine3/boy_RIG_Spine4/"
					+"boy_RIG_LeftCollar";
		chest=		"boy_RIG_Root/boy_RIG_Spine1/boy_RIG_Spine2/boy_RIG_Spine3/boy_RIG_Spine4";
		headObject=rig_root.transform.Find("boy_RIG_Spine1/boy_RIG_Spine2/boy_RIG_Spine3/boy_RIG_Spine4/boy_RIG_Neck1/boy_RIG_Neck2").gameObject;
		
		
		// Every Find above must succeed first, because calling .gameObject on a missing path
		// throws before base.Start or initialsetup runs.
		base.Start();
		
		initialsetup();
	}
}
