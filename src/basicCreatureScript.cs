/*
 * A creature controller built on complexAnimatedEntity. Each frame Update turns the look axis from
 * input, moves the CharacterController by the current animation's movement and turns the body
 * toward the aim axis. When ragdolled, the body instead follows the ragdoll's rig root. impact and
 * enableRagDoll switch to ragdoll physics: they store the controller's settings, destroy the
 * controller and detach the animation root. disableRagDoll puts these back, so it depends on
 * enableRagDoll having run first. A null controller is the shared sign of ragdoll mode, and Update
 * and both ragdoll methods check it.
 */
using UnityEngine;

public class basicCreatureScript:complexAnimatedEntity{
	
	/// <summary>
	/// Only BLINDED changes any state; NONE is accepted by the effect methods and ignored.
	/// </summary>
	public enum creatureEffect{
		NONE,
		BLINDED
	}
	
	public characterInput input;
	
	public sensoryItem attention;
	public float aimSpeed=1;
	public float attentionAngle=0;
	public float cameraSpeed = 1;
	public float lookextents = 180;
	
	public Vector3 testingmovespeed;
	
	
	
	/// <summary>
	/// Filled by enableRagDoll just before the controller is destroyed, and read back by
	/// disableRagDoll to rebuild it.
	/// </summary>
	protected controllerData controllerdata;
	
	[System.NonSerialized]
	public interestingObjectScript interestingobjectscript;
	[System.NonSerialized]
	public CharacterController controller;
	[System.NonSerialized]
	public bool isRagDolling=false;
	
	Vector3 move;
	
	protected GameObject lookpoint;
	protected GameObject lookaxis;
	
	[System.NonSerialized]
	public GameObject aimaxis;
	protected GameObject aimpoint;
	
	[System.NonSerialized]
	public GameObject rig_root;
	
	/// <summary>
	/// Signed yaw in radians from the body to the look axis, wrapped each frame by Update to about
	/// plus or minus pi.
	/// </summary>
	protected float facinglookingdelta;
	protected float facingmovingdelta;
	
	public connectionChecker walktest;
	
	public Vector3 destination;
	public Vector3 focus;
	public Vector3 focusIsVeryInteresting;
	
	
	[System.NonSerialized]
	public bool isDoingSomethingEnergetic=false;
	
	[System.NonSerialized]
	public inventoryManager inventory;
	
	
	[System.NonSerialized]
	public GameObject headObject;
	
	[System.NonSerialized]
	public bool stopCameraFollowing = false;
	
	
	public bool ignoreWebs=false;
	
	protected bool fatal_bodypart_loss = false;
	
	protected GameObject handL;
	protected GameObject handR;
	
	[System.NonSerialized]
	public System.Collections.Generic.List<string> AddToInventory;
	
	protected bool isBlind=false;
	
	public string breath_sfx="BREATH";
	
	public void Start(){
	
		
		
		
		// The child paths below must exist, or Find returns null and reading its gameObject
		// throws.
		inventory = new inventoryManager(this);
		
		base.Start();
		
		walktest = new connectionChecker(0.5f,1.3f);
		walktest.selfGameObject = gameObject;
		controller = gameObject.GetComponentInChildren<CharacterController>();
		lookaxis = gameObject.transform.Find("lookAxis").gameObject;
		lookpoint = gameObject.transform.Find("lookAxis/lookPoint").gameObject;
		aimaxis = gameObject.transform.Find("aimAxis").gameObject;
		aimpoint = gameObject.transform.Find("aimAxis/aimPoint").gameObject;
		animlock = animProps.locktype.OFF;
		focus = Vector3.zero;
		facingmovingdelta=0;
		
	}
	
	void OnApplicationPause() {
		// Zeroes both rumble motors so the controller stops vibrating while the game is paused,
		// unfocused or closing.
		if ( input!=null) input.setRumble(0,0);
	}
	void OnApplicationFocus() {
		if ( input!=null) input.setRumble(0,0);
	}
	void OnApplicationQuit() {
		if ( input!=null) input.setRumble(0,0);
	}
	public virtual void applyeffect(creatureEffect c){
		if(c==creatureEffect.BLINDED){
			isBlind = true;
		}
	}
	public virtual void removeeffect(creatureEffect c){
		if(c==creatureEffect.BLINDED){
			isBlind = false;
		}
	}
	/// <summary>
	/// Any effect other than BLINDED reports false.
	/// </summary>
	public virtual bool geteffect(creatureEffect c){
		if(c==creatureEffect.BLINDED){
			return isBlind;
		}
		return false;
	}
	/// <summary>
	/// Walks the hierarchy depth-first. A later interestingObjectScript overwrites an earlier one,
	/// so the last one found wins. Every object with a collider gets a creaturePartScript linking
	/// back to the creature, and EnableRagDollChildren and DisableRagDollChildren only act on
	/// colliders that carry that component.
	/// </summary>
	public void assignParts(GameObject g, basicCreatureScript script){
		if(g.GetComponent<interestingObjectScript>()){
			script.interestingobjectscript = g.GetComponent<interestingObjectScript>();
		}
		if(g.GetComponent<Collider>()){
			creaturePartScript c = g.AddComponent<creaturePartScript>();
			c.creature = script;
		}
		for(int i=0; i<g.transform.childCount;i++){
			assignParts(g.transform.GetChild(i).gameObject,script);
		}
	}
	
	public static bool isRendered(GameObject g){
		return (g.GetComponent<SkinnedMeshRenderer>() || g.GetComponent<MeshRenderer>());
	}
	/// <summary>
	/// A collider becomes physical only if its name lacks "Zone", it has no mesh renderer, it is on
	/// the animated skeleton layer and it has a creaturePartScript. Its rigidbody stops being
	/// kinematic and starts with the given velocity, and it moves to the dynamic collider layer
	/// unless marked with dontChangeLayerScript.
	/// </summary>
	public static void EnableRagDollChildren(GameObject obj, Vector3 velocity){
		Collider[] colliders = obj.transform.GetComponentsInChildren<Collider>();
		foreach(var c in colliders){
			if(!c.name.Contains("Zone")){
				if(!isRendered(c.gameObject)){
					if(c.gameObject.layer==layers.ID_ANIMATEDSKELETONS()){
						if(c.gameObject.GetComponent<creaturePartScript>()){
							if(c.GetComponent<Rigidbody>()){
								c.GetComponent<Rigidbody>().isKinematic=false;
								c.GetComponent<Rigidbody>().velocity = velocity;
							}
							if(!c.GetComponent<dontChangeLayerScript>()){
								c.gameObject.layer = layers.ID_DYNAMICCOLLIDERS();
							}
						}
					}
				}
			}
		}
	}
	
	public static void DisableRagDollChildren(GameObject obj){
		Collider[] colliders = obj.transform.GetComponentsInChildren<Collider>();
		foreach(var c in colliders){
			if(c.name.Contains("Zone"))
				continue;
			if(isRendered(c.gameObject))
				continue;
			// Parts that kept their skeleton layer were made physical too, so they are made kinematic again.
			if(c.gameObject.layer != layers.ID_DYNAMICCOLLIDERS() && !(c.gameObject.layer == layers.ID_ANIMATEDSKELETONS() && c.GetComponent<dontChangeLayerScript>()))
				continue;
			if(c.gameObject.GetComponent<creaturePartScript>()){
				if(c.GetComponent<Rigidbody>()){ 
					c.GetComponent<Rigidbody>().isKinematic=true;
				}
				if(!c.GetComponent<dontChangeLayerScript>()){
					c.gameObject.layer = layers.ID_ANIMATEDSKELETONS();
				}
			}
		}
	}
	
	/// <summary>
	/// The animation root is placed back at the creature's pose and reparented before the animation
	/// is resampled, so the first pose shown matches the creature. The controller is rebuilt only
	/// if enableRagDoll destroyed it.
	/// </summary>
	public void disableRagDoll(){
		isRagDolling=false;
		DisableRagDollChildren(anims.gameObject);
		anims.transform.position = gameObject.transform.position;
		anims.transform.rotation = gameObject.transform.rotation;
		anims.transform.parent = gameObject.transform;
		anims.enabled = true;
		updateAnimation();
		anims.Sample();
		if(controller==null){
			controller = gameObject.AddComponent<CharacterController>();
			controllerdata.restore(controller);
		}
	}
	
	public void addToAllLimbs(GameObject root, UnityEngine.Object instantated){
		// Children are visited before the root's own copy is instantiated, so the new copies are
		// never walked into themselves. Every node, the root included, ends up with one copy
		// parented to it.
		for(int i=0; i<root.transform.childCount;i++){
			Transform child = root.transform.GetChild(i);
			if(child.gameObject){
				addToAllLimbs(child.gameObject, instantated);
			}
		}
		GameObject g = GameObject.Instantiate(instantated,root.transform.position,root.transform.rotation) as GameObject;
		g.transform.parent = root.transform;
	}
	
	public void soundTrigger(string snd){
		SoundScript.triggerAttached(snd,gameObject);
	}
	
	/// <summary>
	/// Does nothing when already ragdolled, because the controller is null then. Otherwise it
	/// passes the controller's velocity on, so the body keeps its momentum.
	/// </summary>
	public void enableRagDoll(){
		if(controller!=null){
			isRagDolling=true;
			enableRagDoll(controller.velocity);
		}
	}
	
	/// <summary>
	/// Returns whether a cut happened. Ragdoll is turned on for every hit. wasRagDolling is
	/// captured first, so the BODYHIT sound and the alive-creature decrements happen only for the
	/// hit that starts the ragdoll.
	/// </summary>
	public bool impact(Collider c, Vector3 force, float cut_width, Vector3 hit_position, string source){
		whenStruckScript whenstruckscript = c.gameObject.GetComponent<whenStruckScript>();
		
		bool didChop = false;
		
		bool wasRagDolling = isRagDolling;
		if(GetComponent<playerScript>()){
			statKeeper.Instance.stats[statKeeper.TYPE.KILLED_BY].text = source;
		}
		if(!isRagDolling){
			soundTrigger("BODYHIT");
		}
		enableRagDoll();
		
		severableDollJointScript sdjs = c.attachedRigidbody? c.attachedRigidbody.GetComponent<severableDollJointScript>() : null;
		GameObject chopped_part = null;

		
		if(sdjs) {
			
			severableDollJointScript closest_point = null;
			// Distances are compared squared, so this starting value acts as an upper bound that
			// any sever point within about 316 units beats.
			float closest_dist = 99999;
			if(sdjs.severPoints == null) sdjs.BuildSeverList();
			foreach(var sp in sdjs.severPoints){
				if(sp != null) {
					float mg = (sp.transform.position - hit_position).sqrMagnitude;
					if(mg < closest_dist) {
						closest_point = sp;
						closest_dist = mg;
					}
				}
			}
			// A cut-through point counts as a chop no matter the blade width, but it is never
			// severed.
			if(closest_point!=null && closest_point.DoNotSeverButCutThrough){ 
				didChop = true;
			}
			// Severing needs the weapon to be wider than the joint. For example, a cut_width of
			// 0.3 severs a point with approxWidth 0.2 but not one with approxWidth 0.4. A point
			// already chopped cannot be severed again.
			if(closest_point!=null && !closest_point.chop && !closest_point.hasChopped && closest_point.approxWidth < cut_width){
				didChop = true;
				if(closest_point.lossIsFatal) { 
					fatal_bodypart_loss = true;
				}
				closest_point.particleEffect = whenstruckscript.brutalStrikeFX;
				if(!closest_point.DoNotSeverButCutThrough) { 
					chopped_part = closest_point.chopNow();
				}
				//fatality. viva la revolucion
				if(!wasRagDolling){
					gameData.Instance.aliveCreatures-=1;
				}
			}else if(closest_point==null)Debug.Log("no limbs to chop");
		}
		whenstruckscript.genericStrike(c.gameObject.transform.position, Quaternion.LookRotation(force,Vector3.up), force.magnitude);
		// The severed part also gets the strike effect, at the same position and direction as the
		// body.
		if(chopped_part) {
			whenStruckScript wss = chopped_part.GetComponent<whenStruckScript>();
			wss.genericStrike(c.gameObject.transform.position, Quaternion.LookRotation(force,Vector3.up), force.magnitude);
			
		}else if(!wasRagDolling){
			if(GetComponent<playerScript>()){
				gameData.Instance.aliveCreatures-=1;
			}
		}
		
		// The component is added only once, even across repeated hits.
		if(rig_root.GetComponent<Rigidbody>() && !rig_root.GetComponent<DontGoThroughThingsScript>()){
			rig_root.AddComponent<DontGoThroughThingsScript>();
		}
		
		
		return didChop;
	}
	/// <summary>
	/// Items are dropped even when already ragdolled. The skeleton physics and controller teardown
	/// run only while a controller exists.
	/// </summary>
	public void enableRagDoll(Vector3 velocity){
	
		inventory.dropItems();
		if(controller!=null){
			EnableRagDollChildren(anims.gameObject, velocity);
			animlock = animProps.locktype.OFF;
			anims.Stop();
			anims.enabled = false;
			controllerdata = new controllerData(controller);
			Destroy(controller);
			controller=null;
			anims.transform.parent = null;
		}
	}
	
	public void alignAxisWithRagDoll(){
		if(stopCameraFollowing)return;
		RaycastHit hit;
		// If static ground lies within 1 unit below the rig root, the creature snaps 0.01 above
		// it.
		if(Physics.Raycast(rig_root.transform.position,new Vector3(0,-1,0),out hit,1,layers.STATICCOLLIDERS()))
		{
			gameObject.transform.position = hit.point + new Vector3(0,0.01f,0);
		}else{
			Vector3 dir = rig_root.transform.position + new Vector3(0,-0.99f,0) - gameObject.transform.position;
			float set_speed = 0.25f;
			// Otherwise it drifts at 0.25 units per second toward 0.99 below the rig root. At a
			// deltaTime of 0.02 that is 0.005 per frame, and it snaps exactly once the remaining
			// gap is smaller than one step.
			if(dir.sqrMagnitude > Time.deltaTime*Time.deltaTime*set_speed*set_speed){
				gameObject.transform.position += dir.normalized*Time.deltaTime*set_speed;
			}else{
				gameObject.transform.position = rig_root.transform.position + new Vector3(0,-0.99f,0);
			}
		}
		// The aim axis points far along the rig root's local left, and the body then turns at once
		// to match it.
		Vector3 aim_pos = rig_root.transform.position + rig_root.transform.rotation*(Vector3.left*1000f);
		aimaxis.transform.LookAt(aim_pos);
		
		
		FaceAimImmediately();
	}
	public void AimWhereYouLook(){
			aimaxis.transform.rotation = Quaternion.Slerp( aimaxis.transform.rotation, lookaxis.transform.rotation, Time.deltaTime*aimSpeed);
	}
	
	public void AimAtDestination(){
		
		Quaternion aim_start = aimaxis.transform.rotation;
		aimaxis.transform.LookAt(destination);
		float distance_to_dest = (destination - aimaxis.transform.position).magnitude;
		// The angle comes from the dot product of two unit forward vectors, in radians, and is
		// compared against 60 degrees converted to radians.
		float to_dest_angle = Mathf.Acos(Vector3.Dot((aim_start*Vector3.forward), aimaxis.transform.rotation*Vector3.forward));
		if(distance_to_dest < 2f && to_dest_angle <  60f/180f*3.141592f ){
			//Allows the creature to stop point in same direction if close.
			//Don't react zany to the player crossing near the face. 
			aimaxis.transform.rotation = aim_start;
			
		}
		
		
		Quaternion face_start = lookaxis.transform.rotation;
		
		lookaxis.transform.LookAt(focus);
		
		// The look axis eases only part of the way toward focus each frame, by deltaTime times
		// aimSpeed.
		lookaxis.transform.rotation = Quaternion.Slerp(face_start, lookaxis.transform.rotation, Time.deltaTime*aimSpeed );		
		
	}
	
	public void FaceAimImmediately(){
		// Any limit over 999 makes turn apply the whole remaining angle in one call.
		turn(1000);
	}
	public void FaceFocusImmediately(){
		destination = focus;
		AimAtDestination();
		FaceAimImmediately();
	}
	
	/// <summary>
	/// initial_limit is a turn rate in degrees per second. dir is the aim yaw minus the body yaw,
	/// in radians, plus facingmovingdelta, wrapped into the range minus pi to pi. For example, an
	/// aim yaw of 350 and a body yaw of 10 give 340 degrees, which wraps to -20 degrees. With a
	/// limit of 90 and a deltaTime of 0.02 that becomes a step of at most about 0.0314 rad.
	/// </summary>
	public void turn(float initial_limit){
	
		float limit = Mathf.Abs(initial_limit/180f*3.1415926f);
		float dir =  (aimaxis.transform.eulerAngles.y - transform.eulerAngles.y)/180*3.1415926f;
		dir += facingmovingdelta;
		for(;dir>Mathf.PI;dir-=2*Mathf.PI){}
		for(;dir<-Mathf.PI;dir+=2*Mathf.PI){}
		turningdelta = dir;
		if(limit > 0){
			float actual_turn = dir;
			if(actual_turn > limit*Time.deltaTime)actual_turn = limit*Time.deltaTime;
			if(actual_turn < -limit*Time.deltaTime)actual_turn = -limit*Time.deltaTime;
			if(Mathf.Abs(actual_turn)>Mathf.Abs(dir) || initial_limit > 999)actual_turn = dir;
			transform.RotateAround(Vector3.up,actual_turn);
			// Counter-rotating the child axes by the same angle keeps their world direction fixed
			// while the body turns under them.
			lookaxis.transform.RotateAround(Vector3.up,-actual_turn);
			aimaxis.transform.RotateAround(Vector3.up,-actual_turn);
			facinglookingdelta-=actual_turn;
		}
	}
	
	bool inventoryMade=false;
	void MakeInventory(){
		inventoryMade=true;
		if(AddToInventory!=null){
			foreach(string item in AddToInventory){
				var newitem = itemFactory.createItem(item,Vector3.zero,Quaternion.identity,gameData.Instance.scenery_root);
				int i=0;
				
				// Each item goes to the first empty attach point. If every point is taken, the
				// item is created but not attached.
				while(i < inventory.item_attachpts.Count && inventory.item_attachpts[i].attach != null){
					i++;
				}
				if(i < inventory.item_attachpts.Count){
					inventory.item_attachpts[i].attachObj(newitem);
				}
			}
		}
	}
	
	
	
	public void Update(){
		
		
		if(AddToInventory!=null && !inventoryMade){
			MakeInventory();
		}
		
		
		//do aiming
		if(attention != null){
			attentionAngle = Vector3.Angle(transform.rotation*Vector3.forward,attention.lastKnownPosition-transform.position);
		}
		
		//more turning
		float unscaledDeltaTime = Time.deltaTime/(Time.timeScale<0.001f?1:Time.timeScale);
		lookaxis.transform.RotateAround(Vector3.up,input.look.x*cameraSpeed/180*3.14f*unscaledDeltaTime*50f);
		lookaxis.transform.RotateAround(lookaxis.transform.rotation*new Vector3(1f,0,0),-input.look.y*cameraSpeed/180*3.14f*unscaledDeltaTime*50f);
		var lookangleupdown = lookaxis.transform.rotation.eulerAngles.x;
		if(lookangleupdown>180){
			lookangleupdown-=360f;
		}
		// Pitch is read as minus 180 to 180, so an eulerAngles.x of 300 becomes -60. A step that
		// pushes pitch past 60 degrees either way is undone by rotating back by the same amount.
		if(lookangleupdown<-60 || lookangleupdown>60){
			lookaxis.transform.RotateAround(lookaxis.transform.rotation*new Vector3(1f,0,0),input.look.y*cameraSpeed/180*3.14f*unscaledDeltaTime*50f);
		}
		facinglookingdelta = (lookaxis.transform.eulerAngles.y - transform.eulerAngles.y)/180*3.1415926f;
		while(facinglookingdelta>3.14f){
			facinglookingdelta-=2*3.1415926f;
		}
		while(facinglookingdelta<-3.14f){
			facinglookingdelta+=2*3.1415926f;
		}
		
		input.update();
		
		if(controller==null && rig_root!=null){
			alignAxisWithRagDoll();
		}
		
		
		if(currentanim != null && animproperties[currentanim]!= null){
			move = animproperties[currentanim].movement;
		}else{
			move = new Vector3(0,0,0);
		}
		// Animation movement applies only while the clip time lies between startMove and endMove.
		if(currentanim != null){
			if(anims[animproperties[currentanim].animname].time < animproperties[currentanim].startMove){
				move = new Vector3(0,0,0);
			}
			if(anims[animproperties[currentanim].animname].time > animproperties[currentanim].endMove){
				move = new Vector3(0,0,0);
			}
		}
		
		// A nonzero testingmovespeed overrides the animation's movement entirely.
		if(testingmovespeed.sqrMagnitude > 0){
			move = testingmovespeed;
		}
		if(controller!=null && controller.enabled){
			// move is in local space and is turned into world space before SimpleMove.
			controller.SimpleMove(transform.TransformDirection(move));
		}
		turn(maxturnangle);
	}
	
	public void FixedUpdate(){
	
	}
	
	
	protected void updateHeldItem(GameObject g){
		if(g){
			Transform hand = handL.transform;
			// The item goes to the left hand unless the item asks for the right. An aimed item
			// takes the aim axis rotation instead of the hand's.
			if(g.GetComponent<itemScript>().isHeldInRight){
				hand = handR.transform;
			}
			g.GetComponent<Rigidbody>().isKinematic=true;
			if(g.GetComponent<itemScript>().aimed){
				g.transform.rotation = aimaxis.transform.rotation;
			}else{
				g.transform.rotation = hand.transform.rotation;
			}
			
			g.transform.position = hand.position;
			// The rigidbody position is set as well as the transform, so physics sees the item at
			// the hand in the same frame.
			g.GetComponent<Rigidbody>().position = hand.position;
			if(g.transform.FindChild("playerHoldPoint")){
				var t = g.transform.FindChild("playerHoldPoint").transform;
				g.transform.rotation*=t.localRotation;
				// A playerHoldPoint child shifts the grip by its local rotation and offset.
				g.transform.position+=t.rotation*t.localPosition;
				g.GetComponent<Rigidbody>().position+=t.rotation*t.localPosition;
			}
		}
	}
	
	/// <summary>
	/// Returns null when the factory produces nothing. Only an attached item is handed to the
	/// inventory to hold.
	/// </summary>
	public GameObject createItem(string itemname, bool attached=true){
		if(attached){
			var obj = itemFactory.createItem(itemname,gameObject.transform.position,Quaternion.identity,null);
			if(obj){	
				inventory.holdItem(obj);
				return obj;
			}
		}else{
			var obj = itemFactory.createItem(itemname,gameObject.transform.position,Quaternion.identity,null);
			if(obj){
				return obj;
			}
		}
		return null;
	}
	
	public bool RestoreInventory(){
		Debug.Log("----------------- RESTORING INVENTORY --------------");
		
		saveItemScript sis = saveItemScript.findSaveItemScript(gameObject);
		if(sis!=null && sis.data!=null){
			// Returns true only when the save data holds a right-hand item for this creature's
			// name; the entry is logged, not recreated.
			string right = sis.data.getItem("rightItem:"+name);
			if(right!=null){
				Debug.Log("string " + right);
				return true;
			}
		}
		return false;
	}
}
