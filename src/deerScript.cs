/*
 * Runs a deer head that never takes an interest in anything but slowly turns to look at visible
 * items in front of it, with random ear flicks. Start registers the clips and puts the sensory
 * zone on the head bone. Update then points destination at what is seen, or straight ahead, and
 * blends horizontal and vertical look clips toward it before calling AimAtDestination and
 * base.Update.
 */
using UnityEngine;

public class deerScript : basicAICreatureScript {

	/// <summary>
	/// Head bone that the sensory zone is parented to, so sensing follows where the head points.
	/// </summary>
	private GameObject head;
	private sensoryZoneScript 	senseZone;
	/// <summary>
	/// Seconds left until the next ear flick, redrawn from 10 to 60 after each one.
	/// </summary>
	private float randomIdleTimer;

	void Start () {

		anims = gameObject.transform.Find("deerhead").gameObject.GetComponent<Animation>();

		head=gameObject.transform.Find("deerhead/Deerhead_Root/Deerhead_Neck/Deerhead_Neck01/Deerhead_Head").gameObject;
		
		base.Start();

		input = new characterInput(characterInput.ControllerType.NONE, 0); // we're not controlled by external input
		
		AnimationSetProperties("idle", 0, new Vector3(0,0,0), animProps.locktype.OFF);
		
		AnimationSetProperties("look_horizontal", 0, new Vector3(0,0,0), animProps.locktype.OFF);
		AnimationSetProperties("look_vertical", 0, new Vector3(0,0,0), animProps.locktype.OFF);

		AnimationSetProperties("ear_flick1", 0, new Vector3(0,0,0), animProps.locktype.OFF);
		AnimationSetProperties("ear_flick2", 0, new Vector3(0,0,0), animProps.locktype.OFF);
		AnimationSetProperties("ear_flick3", 0, new Vector3(0,0,0), animProps.locktype.OFF);
		AnimationSetProperties("ear_flick4", 0, new Vector3(0,0,0), animProps.locktype.OFF);

		rig_root = gameObject.transform.Find("deerhead/Deerhead_Root").gameObject;
		assignParts(rig_root, this);
		
		senseZone = gameObject.transform.Find("sensoryZone").gameObject.GetComponent<sensoryZoneScript>();
		senseZone.gameObject.transform.parent = head.transform;
		senseZone.isInteresting = null;
		senseZone.isInteresting += holdsAttention;
		senseZone.examinationSpeed = null;
		senseZone.examinationSpeed += examinationSpeed;
		
		randomIdleTimer=UnityEngine.Random.Range(10f,60f);
		
		// Cleared after assignParts, so the rig root is no longer kept by this script.
		rig_root = null;

	}
	
	/// <summary>
	/// Always false, so nothing ever becomes a held target.
	/// </summary>
	public bool holdsAttention(sensoryItem script){
		return false;
	}
	/// <summary>
	/// Items are examined at 0.25 only while visible within 30 degrees of the head's focus. Items
	/// flagged isLookForMore are never examined.
	/// </summary>
	public float examinationSpeed(sensoryItem script){
		float examinationspeed=0.25f;
		if(script.script.isLookForMore==true){
			return 0;
		}
		if(script.isVisible==true && script.angleFromFocus<30){
			return examinationspeed;
		} else {
			return 0f;
		}
	}
	
	void Update () {
		
		AwareOfSurroundings();
		
		if(attention!=null && attention.isVisible==true){
			destination = attention.lastKnownPosition;		// don't disable this, killed by switching
		} else {
			// With nothing seen, aims 100 units straight ahead of itself, so the head drifts back
			// to rest.
			destination=transform.position+transform.rotation*(new Vector3(0,0,100));
		}
		
		randomIdleTimer-=Time.deltaTime;
		if(randomIdleTimer<0f){
			// Range with int bounds excludes 4, so one of ear_flick1 to ear_flick3 plays.
			Animate("ear_flick"+UnityEngine.Random.Range(1,4),false, null);
			randomIdleTimer=UnityEngine.Random.Range(10f,60f);
		} else {
			Animate("idle",false, null);
		}
		
		AnimationBlendStatic("look_horizontal",11,facinglookingdelta/Mathf.PI*180.0f/lookextents,Time.deltaTime);
		// DeltaAngle maps the pitch into -180 to 180, so 350 becomes -10. Dividing by 60 gives a
		// weight of about -0.167.
		float vertlook = Mathf.DeltaAngle(0,lookaxis.transform.rotation.eulerAngles.x);
		AnimationBlendStatic("look_vertical",10,vertlook/60.0f,Time.deltaTime);

		AimAtDestination();
		
		base.Update ();
		
	}

	
}
