/*
 * Drives one player-controlled creature each frame on top of basicCreatureScript. initialsetup
 * finds the interaction sphere, camera, menu and control guide, and registers the named animation
 * variants that updateAnimation later looks up by item suffix. Update runs the blindness and
 * burning timers and drives the camera. It then calls inventoryHandling while the player is alive
 * and unlocked, and calls updateAnimation last. Once the player is ragdolling, its number moves
 * from gameData's active list to its dead list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class playerScript : basicCreatureScript
{

	public int playerNumber;
	/// <summary>
	/// Read at construction; initialsetup reads gameData again and overwrites it, so a value set in
	/// the inspector does not last.
	/// </summary>
	public string startItem = gameData.Instance.STARTING_ITEM;
	public playerMenuScript playerMenu;
	/// <summary>
	/// Transform paths passed to overlayProps as attachment points for item overlays: the shoulders
	/// for one-handed items, the chest for the rifle.
	/// </summary>
	protected string shoulderL = "mixamorig:LeftArm/mixamorig:LeftForeArm/LeftShoulder_Attachment";
	protected string shoulderR = "mixamorig:RightArm/mixamorig:RightForeArm/RightShoulder_Attachment";
	protected string chest = "mixamorig:Spine1/Chest_Attachment";
	protected string handPathR = "mixamorig:RightArm/mixamorig:RightHand";
	public playerCameraScript camScript;
	protected playerInteractionScript touchScript;
	public sensoryZoneScript sensesScript;
	public controlGuideScript controlguide;
	public bool showGuide;
	public bool noIntro = false;
	public List<GameObject> renderables;

	/// <summary>
	/// While set, Update calls enableRagDoll every frame, the same route a fire death takes.
	/// </summary>
	public bool killMe = false;
	/// <summary>
	/// Seconds spent ragdolling; updateAnimation adds frame time to it while the ragdoll is active.
	/// </summary>
	protected float ragDollTimer = 0;

	private isFlammableScript flammable;

	/// <summary>
	/// Seconds spent blind; once it passes 5, Update removes BLINDED and sets it back to 0.
	/// </summary>
	public float blindTimer;

	/// <summary>
	/// Alive here simply means not ragdolling.
	/// </summary>
	public bool isAlive() {
		return (!isRagDolling);
	}

	void Start ()
	{
		initialsetup();
	}

	public override void applyeffect (basicCreatureScript.creatureEffect c)
	{
		base.applyeffect (c);
	}
	
	public override void removeeffect (basicCreatureScript.creatureEffect c) {
		base.removeeffect (c);
	}

	public void addRenderablesIn(GameObject gm) {
		// GetComponentInChildren checks the object itself first, and every GameObject has a
		// Transform, so this yields gm's own transform. Iterating it visits the direct children,
		// and the recursive call reaches the whole subtree.
		Transform renderingGoals = gm.GetComponentInChildren<Transform>();
		foreach (Transform t2 in renderingGoals) {
			if (isRendered(t2.gameObject)) {
				renderables.Add(t2.gameObject);
			}
			addRenderablesIn(t2.gameObject);
		}
	}

	public void setupCamera() {
		camScript = this.gameObject.GetComponent<playerCameraScript>();
		camScript.setupCameraMounts();
	}

	/// <summary>
	/// Order matters here. The camera is set up before attachControlGuide reads
	/// camScript.getCamera, and setAnimationProperties registers the names that updateAnimation
	/// indexes every frame.
	/// </summary>
	public void initialsetup ()
	{

		// A fresh list on each call, so running setup again does not duplicate entries.
		renderables = new List<GameObject>();
		addRenderablesIn(this.anims.gameObject);

		aimSpeed = 10;
		cameraSpeed = 4;

		assignParts (rig_root, this);
		if (camScript == null) {
			setupCamera();
		}
		// Both scripts must sit on a child named InteractionSphere; Find returns null without it.
		touchScript = gameObject.transform.Find ("InteractionSphere").gameObject.GetComponent<playerInteractionScript> ();
		sensesScript = gameObject.transform.Find ("InteractionSphere").gameObject.GetComponent<sensoryZoneScript> ();
		if (sensesScript == null) {
			// Pauses the editor if the sphere has no sensoryZoneScript.
			Debug.Break ();
		}
		// The zone senses from the aim axis and rechecks every 0.01 s.
		sensesScript.headObject = aimaxis;
		sensesScript.checkInterval = 0.01f;
		
		startItem = gameData.Instance.STARTING_ITEM;
		
		// Names of zero or one character create no starting item; any longer name is loaded from
		// decoration_prefabs.
		if (startItem.Length > 1) {
			createItem ("decoration_prefabs/" + startItem, true);
		}
		setAnimationProperties ();
		disableRagDoll();

		GameObject playerMenuPrefab = Instantiate (virtualResources.Instance.Load("ui_prefabs/playerMenu")) as GameObject;
		playerMenu = playerMenuPrefab.GetComponent<playerMenuScript>();
		playerMenu.init(this);
		attachControlGuide();
		updateControlGuide();

		// Cached for Update, which reads burningTimer every frame; it is taken from the
		// interestingobjectscript object.
		flammable = interestingobjectscript.gameObject.GetComponent<isFlammableScript>();
	}

	public void updateControlGuide() {
		controlguide.replaceCustom(input);
	}
	public void attachControlGuide() {
		// The guide starts with every mode OFF and hidden; updateAnimation rewrites its mode and
		// item states each frame.
		GameObject controlguidePrefab = Instantiate (virtualResources.Instance.Load("ui_prefabs/controlGuide")) as GameObject;
		controlguidePrefab.name = "controlguide";
		controlguide = controlguidePrefab.GetComponent<controlGuideScript>();
		controlguide.currentMode = controlGuideScript.controlMode.OFF;
		controlguide.currentLeftItem = controlGuideScript.itemMode.OFF;
		controlguide.currentRightItem = controlGuideScript.itemMode.OFF;
		controlguide.playerCamera = camScript.getCamera ();
		controlguide.init();
		showGuide = false;
	}

	void lightNearbyObjects () {
		// Called every frame while a firestick is held; igniteIfPlayerAutoLit is called on every
		// item the sensory zone currently holds.
		foreach (GameObject key in sensesScript.items.Keys) {
			sensesScript.items[key].script.igniteIfPlayerAutoLit();
		}
	}

	void FixedUpdate () {
		base.FixedUpdate ();
	}

	void inventoryHandling() {
		// Turns the interaction sphere to face where the player looks before any pickup command
		// uses it.
		touchScript.gameObject.transform.rotation = lookaxis.transform.rotation;
		if (input.pickupPress) {
			inventory.PickupCommand (touchScript);
		}
		
		if (input.dropItemPress) {
			inventory.DropCommand();
		}
		
		if (input.throwItemPress) {
			inventory.ThrowCommand();
		}
		
		if (input.nextItemPress) {
			inventory.nextItem (true);
		}

		if (input.nextLightPress) {
			inventory.nextItem (false);
		}
		
		// Auto pickup waits until pickupTimer has run down to 0 or below. It also needs a
		// controller and only takes the closest item when its sdistance is under 1.
		if(inventory.pickupTimer > 0) {
			inventory.pickupTimer -= Time.deltaTime;
		} else {
			if (controller != null) {
				if (touchScript.returnClosestItem() != null) {
					if (touchScript.returnClosestItemScript().sdistance < 1) {
						inventory.AutoPickupCommand (touchScript);
					}
				}
			}
		}
	}
	

	
	void Update () {
		// Escape quits the application from any player instance.
		if (Input.GetKey ("escape")) 
		{
			Application.Quit ();
		}
		//DARKNESS STUFF
		base.Update ();
		// Blindness lasts just over 5 seconds of frame time; at 60 fps that is 301 frames.
		if (isBlind) {
			blindTimer += Time.deltaTime;
			if (blindTimer > 5) {
				this.removeeffect (basicCreatureScript.creatureEffect.BLINDED);
				blindTimer = 0;
			}
		}

		if (killMe) {
			enableRagDoll();
		}
		
		// A burning timer above 6 records fire as the cause of death and ragdolls the player. This
		// repeats every frame while the timer stays above 6.
		if (flammable.burningTimer > 6) {
			statKeeper.Instance.stats[statKeeper.TYPE.KILLED_BY].text = "fire";
			enableRagDoll();
		}

		//cam player
		camScript.hideClosePlayer = !isRagDolling;

		// Passes the intro flag, which updateAnimation clears on input, on later levels or when
		// noIntro is set.
		camScript.updateCamera (camScript.intro);
		
		
		AimWhereYouLook ();
	
		// Inventory commands are ignored while ragdolling or while an animation holds animlock.
		if (!isRagDolling && animlock == 0) {
			inventoryHandling();
		}
		
		//ANIMATION
		updateAnimation ();
		
		// Runs once per player, because the Contains check fails after the ID has moved to
		// deadPlayerIDs.
		if (isRagDolling  
		    && gameData.Instance.playerList != null 
		    && gameData.Instance.activePlayerIDs.Contains(playerNumber)
		    ) {
			int t_id = playerNumber;
			gameData.Instance.activePlayerIDs.Remove(t_id);
			gameData.Instance.deadPlayerIDs.Add(t_id);
		}
	}
	
	/// <summary>
	/// Registers every name that updateAnimation builds as a base name plus an item suffix. A held
	/// item whose suffix has no idle entry here makes updateAnimation's animproperties lookup
	/// throw. The Vector3 is the clip's forward movement: run 4.02, walk 2.55, creep 1.11 along z.
	/// </summary>
	void setAnimationProperties ()
	{
		
		//DEFAULT ANIMATIONS (SINGLE)
		AnimationSetProperties ("run", 572.8f, new Vector3 (0, 0, 4.02f), animProps.locktype.OFF);
		// Two footstep events per cycle, at 0.1 and about 0.433; the second one carries the
		// argument 2.
		AnimationAddEvent 		("run", "run_footstep", 0.1f, "");
		AnimationAddEvent 		("run", "run_footstep", 0.433333343f, "2");

		AnimationSetProperties ("walk", 572.8f, new Vector3 (0, 0, 2.55f), animProps.locktype.OFF);
		AnimationAddEvent 		("walk", "walk_footstep", 0.1f, "");
		AnimationAddEvent 		("walk", "walk_footstep", 0.433333343f, "2");

		AnimationSetProperties ("creep", 572.8f, new Vector3 (0, 0, 1.11f), animProps.locktype.OFF);
		AnimationSetProperties ("idle", 0, new Vector3 (0, 0, 0), animProps.locktype.OFF);
		AnimationSetProperties ("look", 0, new Vector3 (0, 0, 0), animProps.locktype.OFF);
		AnimationSetProperties ("look_v", 0, new Vector3 (0, 0, 0), animProps.locktype.OFF);
		// look_walk is registered only if the clip exists; the item helpers check this
		// registration before adding their own look walk names.
		if (anims ["look_walk"])
			AnimationSetProperties ("look_walk", 0f, new Vector3 (0, 0, 0), animProps.locktype.OFF);


		//LEFT HANDED - START WITH SWORDS
		overlayProps swordright = new overlayProps ("sword_chargeup", handPathR);
		setDefaultAnimationForItem ("_genericR", swordright);

		//RIGHT HANDED - START WITH BOOKS
		overlayProps bookleft = new overlayProps ("mix_book", shoulderR);
		setDefaultAnimationForItem ("_book", bookleft);

		//RIGHT HANDED - SWORDS
		overlayProps swordleft = new overlayProps ("sword_chargeup", shoulderR);
		setDefaultAnimationForItem ("_sword_short", swordleft);

		//BOTH HANDED - CHARGE UP SWORD
		AnimationSetProperties ("sword_swing", "sword_swing", null, "idle");
		AnimationSetLockType ("sword_swing", animProps.locktype.MOVEMENT);
		AnimationSetAllowOverlays ("sword_swing");
		//Stationary first
		AnimationSetProperties ("sword_swing_run_start", 0f, new Vector3 (0, 0, 2.5f), animProps.locktype.MOVEMENT);
		AnimationSetAllowOverlays ("sword_swing_run_start");
		//then to full run
		AnimationSetProperties ("sword_swing_run_start2", 0f, new Vector3 (0, 0, 4.02f), animProps.locktype.MOVEMENT);
		AnimationSetAllowOverlays ("sword_swing_run_start2");
		AnimationSetProperties ("sword_swing_run", 0f, new Vector3 (0, 0, 0), animProps.locktype.MOVEMENT);

		

		//RIGHT HANDED - TORCH
		overlayProps torchleft = new overlayProps ("mix_torch", shoulderL);
		setDefaultAnimationForItem ("_torch", torchleft);
		// The torch look names reuse the plain look and look_v clips.
		AnimationSetProperties ("look_torch", "look");
		if (anims ["look_torch_walk"])
			AnimationSetProperties ("look_torch_walk", 0f, new Vector3 (0, 0, 0), animProps.locktype.OFF);
		AnimationSetProperties ("look_v_torch", "look_v");

		//LEFT HANDED -- FIRESTICK
		overlayProps fireleft = new overlayProps ("mix_firestick", shoulderL);
		setDefaultAnimationForItem ("_firestick", fireleft);
		
		
		
		//BOTH HANDED - GUNSTUFF
		//Held rifle
		setDefaultAnimationForWeapon("_rifle", new overlayProps("rifle_mix", chest));
		AnimationSetProperties ("look_rifle", "rifle_look", null, "look");
		AnimationSetProperties ("look_v_rifle", "rifle_look_v", null, "look_v");

		// Aimed rifle
		setDefaultImmobileAnimationForWeapon("_rifle_aim", new overlayProps("rifle_aim_mix", chest));
		AnimationSetProperties ("look_rifle_aim", "rifle_aim", null, "look");
		AnimationSetProperties ("look_v_rifle_aim", "rifle_aim_v", null, "look_v");
		AnimationSetStack("idle_rifle_aim", complexAnimatedEntity.animStackMode.LOOKANIMOVERLAYLOOK);
		AnimationSetStack("walk_rifle_aim", complexAnimatedEntity.animStackMode.LOOKANIMOVERLAYLOOK);
		AnimationSetStack("run_rifle_aim", complexAnimatedEntity.animStackMode.LOOKANIMOVERLAYLOOK);
		AnimationSetStack("creep_rifle_aim", complexAnimatedEntity.animStackMode.LOOKANIMOVERLAYLOOK);

		// Shooting
		AnimationSetProperties("shoot_rifle", "rifle_shoot", null, "idle");
		AnimationSetLockType("shoot_rifle", animProps.locktype.MOVEMENT);
		AnimationSetStack("shoot_rifle", complexAnimatedEntity.animStackMode.LOOKANIMOVERLAYLOOK);

		// Reloading
		setDefaultImmobileAnimationForWeapon ("_rifle_reload", new overlayProps ("rifle_aim_mix", chest));
		AnimationSetProperties ("reload_rifle", "rifle_reload", null, "idle");
		AnimationSetLockType("reload_rifle", animProps.locktype.MOVEMENT);
	}
	
	/// <summary>
	/// Builds up to seven names per item: run, walk, creep and idle with the overlay, plus look,
	/// look_v and, when available, look_walk without it. For example, _torch gives run_torch,
	/// look_torch and look_torch_walk.
	/// </summary>
	void setDefaultAnimationForItem (string item, overlayProps overlay)
	{
		AnimationSetProperties ("run" + item, "run", overlay, "run");
		AnimationSetProperties ("walk" + item, "walk", overlay, "walk");
		AnimationSetProperties ("creep" + item, "creep", overlay, "creep");
		AnimationSetProperties ("idle" + item, "idle", overlay, "idle");
		AnimationSetProperties ("look" + item, "look", null, "look");
		if (animproperties.ContainsKey("look_walk")) {
			AnimationSetProperties ("look" + item + "_walk", "look_walk", null, "look_walk");
		}
		AnimationSetProperties ("look_v" + item, "look_v", null, "look_v");
	}
	/// <summary>
	/// Registers only the four locomotion names; the caller registers the weapon's look names
	/// itself.
	/// </summary>
	void setDefaultAnimationForWeapon (string item, overlayProps overlay)
	{
		AnimationSetProperties ("run" + item, "run", overlay, "run");
		AnimationSetProperties ("walk" + item, "walk", overlay, "walk");
		AnimationSetProperties ("creep" + item, "creep", overlay, "creep");
		AnimationSetProperties ("idle" + item, "idle", overlay, "idle");
	}
	/// <summary>
	/// Every locomotion name is registered from idle, with idle as the last argument too.
	/// </summary>
	void setDefaultImmobileAnimationForWeapon (string item, overlayProps overlay)
	{
		string useAnimation = "idle";
		AnimationSetProperties ("run" + item, useAnimation, overlay, useAnimation);
		AnimationSetProperties ("walk" + item, useAnimation, overlay, useAnimation);
		AnimationSetProperties ("creep" + item, useAnimation, overlay, useAnimation);
		AnimationSetProperties ("idle" + item, useAnimation, overlay, useAnimation);
	}

	/// <summary>
	/// Runs each frame from Update after the camera. It resets per-frame state, takes suffixes from
	/// the held items, handles the intro, sword, rifle and drawing, picks locomotion, blends the
	/// look layers, then updates held items and the guide. Later assignments to
	/// controlguide.currentMode override earlier ones, so the last matching rule wins.
	/// </summary>
	void updateAnimation ()
	{

		// showGuide starts from the input config each frame; menu mode, the intro and ragdolling
		// then force it off.
		showGuide = input.config.controlGuide;
		input.disableMenu = (isRagDolling);
		if (input.menuMode) {
			showGuide = false;
		}
		if(camScript) {
			controlguide.gameObject.layer = layers.ONLYSHOWCAM_ID(camScript.cameraID);
		}
		
		controlguide.currentMode = controlGuideScript.controlMode.STAND;
		input.lockView = false;
		// While the intro runs, the view is locked. Any command, a nonzero last_level_id or
		// noIntro ends the intro, but the lock still applies for this frame.
		if (camScript.intro){
			showGuide = false; 
			if (input.anyCommand()) {
				camScript.intro = false;
			}
			if (gameData.Instance.last_level_id != 0) {
				camScript.intro = false;
			}
			if(noIntro) {
				camScript.intro = false;
			}
			input.lockView = true;
		}
		
		// Perception flags are cleared every frame and set again below by movement and shooting.
		interestingobjectscript.Clear();
		
		
		if (isRagDolling) {
			interestingobjectscript.isUnconscious = true;
		} else {
			interestingobjectscript.isUnconscious = false;
		}
		
				
		//WEAPON
		string currentR = "";
		string currentL = "";
		
		string currentR2 = "";
		string currentL2 = "";
		// The left item leads unless the right one has animationHasPriority. currentR is the
		// leading suffix and currentL the other one. R2 and L2 keep that order when the left leads
		// and swap it when the right leads. Example: left _torch, right _sword_short with priority
		// gives currentR _sword_short, currentL _torch, currentR2 _torch, currentL2 _sword_short.
		if (inventory.heldItemLeft && (!inventory.heldItemRight || !inventory.heldItemRight.GetComponent<itemScript>().animationHasPriority)) {
			currentR = inventory.heldItemLeft.GetComponent<itemScript> ().animationSuffix;
			if (inventory.heldItemRight) {
				currentL = inventory.heldItemRight.GetComponent<itemScript> ().animationSuffix;
			}
			currentR2 = currentR;
			currentL2 = currentL;
		} else if (inventory.heldItemRight) {
			currentR = inventory.heldItemRight.GetComponent<itemScript>().animationSuffix;
			if (inventory.heldItemLeft) {
				currentL = inventory.heldItemLeft.GetComponent<itemScript>().animationSuffix;
			}
			currentL2 = currentR;
			currentR2 = currentL;
		}
		
		//Overlays
		camScript.aim = false;
		overlayProps oleft = null;
		overlayProps oright = null;
		
		
		overlayProps oleft2 = null;
		overlayProps oright2 = null;
		// Each overlay comes from its suffix's idle entry; oleft is used for sword swings and
		// oleft2 for locomotion.
		if (currentR != string.Empty) {
			oleft = animproperties["idle" + currentR].overlay;
		}
		if (currentL != string.Empty) {
			oleft2 = animproperties["idle" + currentL].overlay;
		}
		if (currentR2 != string.Empty) {
			oright = animproperties["idle" + currentR2].overlay;
		}
		if (currentL2 != string.Empty) {
			oright2 = animproperties["idle" + currentL2].overlay;
		}
		
		
		
		
		
		//AIMING
		magicDrawScript magicCode = lookaxis.GetComponent<magicDrawScript> ();
		// Defaults are restored every frame; drawing while firing lowers sensitivity from 0.5 to
		// 0.1.
		input.dynamicAimSensitivity = 0.5f;
		magicCode.drawing = false;
		magicCode.drawingGuide = false;
		
		// The drawing guide shows when aiming, unless the selected suffixes are an aimed rifle, a
		// book or a short sword. A visible guide renderer switches the control guide to MARK.
		if (input.aim) {
			if (currentR != "_rifle_aim") {
				if (currentR2 != "_book") {
					if (currentR2 != "_sword_short") {

						magicCode.drawingGuide = true;
						if (magicCode.guide.GetComponent<Renderer>().enabled == true) {
							controlguide.currentMode = controlGuideScript.controlMode.MARK;
						}
						if (input.fire) {
							magicCode.drawing = true;
							input.dynamicAimSensitivity = 0.1f;
						}
					}
				}
			}
			
		}
		
		//BOOKS
		if (currentR == "_book" || currentL == "_book") {
			// Aiming holds the book open.
			inventory.heldItemRight.GetComponent<bookScript>().open = input.aim;
			controlguide.currentMode = controlGuideScript.controlMode.STAND_BOOK;
		}
		
		AnimationState state;
		//SWORDS
		if (currentR == "_sword_short" || currentL == "_sword_short") {
			// The chargeup clip's time works as a charge meter. Firing adds frame time and aiming
			// subtracts it. With no input, a full charge starts a swing chosen by the current
			// locomotion and resets the meter; otherwise the charge drains.
			state = anims["sword_chargeup"];
			attackZoneScript atk = inventory.heldItemRight.GetComponent<attackZoneScript>();
			atk.attacking = false;
			
			controlguide.currentMode = controlGuideScript.controlMode.STAND_MELEE;
			if(animlock == 0) {
				// Above 10% charge the guide shows READY_MELEE; weaponCharge shows the clamped
				// fraction.
				if(state.normalizedTime > 0.1f) {
					controlguide.currentMode = controlGuideScript.controlMode.READY_MELEE;
				}
				controlguide.weaponCharge = Mathf.Clamp01(state.normalizedTime);
				
				if (input.aim) { // COMBO - RIGHT MOUSE
					state.time -= Time.deltaTime;
				} else if (input.fire) {
					state.time += Time.deltaTime;
				} else if (state.normalizedTime >= 1) {
					// Running releases into the run swing sequence and walking into the standing
					// swing. Standing plays the swing at once, faces the aim and refreshes the
					// camera.
					if (currentanim == "run"+currentR) {
						Animate ("sword_swing_run_start2", false, oleft);	
					} else if (currentanim == "walk"+currentR) {
						Animate ("sword_swing", false, oleft);	
					} else {
						AnimateImmediate("sword_swing", oleft);
						soundTrigger("ATTACK");
						FaceAimImmediately();
						camScript.updateCamera(false);
					}
					state.time = 0;
				} else {
					state.time -= Time.deltaTime;
				}
				
				// Keeps the meter within 0..1, so draining cannot take it negative and firing
				// cannot push it past full.
				state.normalizedTime = Mathf.Clamp01(state.normalizedTime);
			} else if (currentanim == "sword_swing") {
				controlguide.currentMode = controlGuideScript.controlMode.BUSY;
				Animate ("idle"+currentR, false, oleft);
				atk.creatureScript = this;
				// The blade deals hits only from about 0.133 s to 0.4 s into the standing swing.
				if (anims["sword_swing"].time > 133.333333333f/1000f && anims["sword_swing"].time < 400f/1000f) {
					atk.attacking = true;
				} else {
					atk.attacking = false;
				}
				
				
			} else if (currentanim == "sword_swing_run_start" || currentanim == "sword_swing_run_start2" ) {
				controlguide.currentMode = controlGuideScript.controlMode.BUSY;
				// Both run starts chain into sword_swing_run.
				Animate ("sword_swing_run", false, oleft);
				soundTrigger("ATTACK");
			} else if (currentanim == "sword_swing_run") {
				controlguide.currentMode = controlGuideScript.controlMode.BUSY;
				Animate ("idle"+currentR, false, oleft);
				atk.creatureScript = this;
				// The run swing deals hits from its start until about 0.233 s.
				if (anims["sword_swing_run"].time >= 0 && anims["sword_swing_run"].time <= 233.333333333f/1000f ) {
					atk.attacking = true;
				} else {
					atk.attacking = false;
				}
			}
		}
		
		//FIRESTICKS //HARDCODED LEFTHAND
		if (currentR == "_firestick" || currentL == "_firestick") {
			lightNearbyObjects();
		}
		
		
		
		//GUNS
		if (currentR == "_rifle") {
			controlguide.currentMode = controlGuideScript.controlMode.STAND_RANGED;
		}
		
		// Aiming, unless mid-reload, uses the close camera mount. With a rifle, the suffix becomes
		// _rifle_aim and the mount comes from the rifle's aimMount child; an unloaded gun shows
		// RELOAD.
		if (input.aim && currentanim != "reload_rifle") {
			
			camScript.aimMount = camScript.closeMount;
			if (currentR == "_rifle") {
				currentR = currentR + "_aim";
				camScript.aimMount = inventory.heldItemRight.transform.FindChild("aimMount").GetComponent<cameraMountScript>();
				controlguide.currentMode = controlGuideScript.controlMode.AIM;
				gunScript gun = inventory.heldItemRight.GetComponent<gunScript>();
				if (!gun.isLoaded) {
					controlguide.currentMode = controlGuideScript.controlMode.RELOAD;
				}
				
			}
			
			camScript.aim = true;
		}
		
		// Firing while aimed and unlocked reloads an empty rifle instead of shooting. A shot
		// counts toward SHOTS_FIRED and passes its combo value to the guide.
		if (input.aim && input.fire && animlock == 0) { // SHOOTING GUN
			if (currentR == "_rifle_aim") {
				gunScript gun = inventory.heldItemRight.GetComponent<gunScript>();
				if (gun.isLoaded == false) {
					AnimateImmediate("reload_rifle", null);
					inventory.heldItemRight.GetComponent<gunScript>().reload();
					SoundScript.triggerAttached("RELOAD", this.gameObject);
				} else {
					AnimateImmediate("shoot_rifle", null);
					controlguide.combo = inventory.heldItemRight.GetComponent<gunScript>().fire();
					statKeeper.Instance.stats[statKeeper.TYPE.SHOTS_FIRED].number++;
				}
			}
		}
		// The player counts as very loud for as long as the shoot animation is current.
		if (currentanim == "shoot_rifle") {
			interestingobjectscript.isVeryLoud = true;
			controlguide.currentMode = controlGuideScript.controlMode.BUSY;
		}
		
		
		
		// VR
		if (gameData.Instance.OCULUS_MODE) {
			camScript.aimMount = camScript.closeMount;
			camScript.aim = true;
		}
		
		if (isRagDolling) {
			camScript.aim = false;
		}
		
		
		camScript.lean = false;

		if (animlock == 0) {
			// Compares the squared stick magnitude against squared thresholds: 3.4 or more runs, 2
			// or more walks, 0.5 or more creeps. For example, move (2, 2) gives 8, which is at
			// least 4 but below 11.56, so the player walks.
			float xV = Mathf.Pow(input.move.x, 2);
			float yV = Mathf.Pow(input.move.y, 2);
			float res = xV + yV;
			
			// Atan2(x, y) measures from forward: (0, 1) gives 0 and (1, 0) gives π/2.
			float angle = Mathf.Atan2 (input.move.x, input.move.y);
			
			facingmovingdelta = angle;
			if (res >= 3.4f * 3.4f) {
				Animate ("run"+currentR, false, oleft2);
				interestingobjectscript.isVeryFast = true;
				interestingobjectscript.isNoisy = true;
				interestingobjectscript.isMoving = true;
			} else if (res >= 2f * 2f) {
				Animate ("walk"+currentR, false, oleft2);
				interestingobjectscript.isMoving = true;
				interestingobjectscript.isBarelyAudible = true;
			} else if (res >= 0.5f * 0.5f) {
				Animate ("creep"+currentR, false, oleft2);
				interestingobjectscript.isMoving = true;
			} else {
				Animate ("idle"+currentR, false, oleft2);
			}
			// Torch instability rises by 1.4 per second while running and 0.51 while walking; it
			// is applied to the left-hand item.
			if (currentR == "_torch" || currentL == "_torch") {
				if (currentanim.Contains("run")) {
					inventory.heldItemLeft.GetComponent<torchScript>().instability += Time.deltaTime*1.4f;
				}else if (currentanim.Contains("walk")) {
					inventory.heldItemLeft.GetComponent<torchScript>().instability += Time.deltaTime*0.51f;
				}
			}
		}

		
		if (camScript.lean) {
			if (Mathf.Abs (facinglookingdelta) < Mathf.PI * 0.25f) {
				camScript.lean = false;
			}
		}
		
		//Animation of Upper body
		
		if (anims.enabled) {
			// The look layers are cleared and blended again every frame.
			AnimationsDisableOnLayer(1);
			AnimationsDisableOnLayer(10);
			AnimationsDisableOnLayer(11);
			AnimationsDisableOnLayer(12);
			string movementAppend = string.Empty;
			// _walk is appended when the current animation moves (squared speed above 0.01) and a
			// matching look walk entry exists.
			if (animproperties[currentanim].movement.sqrMagnitude > 0.01 && animproperties.ContainsKey("look"+currentR+"_walk")) {
				movementAppend = "_walk";
			}

			// The horizontal look weight is the negated facing-looking angle in degrees divided by
			// lookextents; a π/4 delta with lookextents 90 gives -0.5. NORMAL stacks blend
			// additively on layer 11, and LOOKANIMOVERLAYLOOK stacks blend normally on layer 12.
			if (animproperties[currentanim].animstack == complexAnimatedEntity.animStackMode.NORMAL) {
				AnimationBlendStatic("look" + currentR + movementAppend, 11, -(facinglookingdelta/Mathf.PI*180)/lookextents, Time.deltaTime);
				anims[animproperties["look" + currentR+movementAppend].animname].blendMode = AnimationBlendMode.Additive;
			}
			if (animproperties[currentanim].animstack == complexAnimatedEntity.animStackMode.LOOKANIMOVERLAYLOOK) {
				AnimationBlendStatic("look" + currentR+movementAppend, 12, -(facinglookingdelta/Mathf.PI*180)/lookextents, Time.deltaTime);
				anims[animproperties["look" + currentR+movementAppend].animname].blendMode = AnimationBlendMode.Blend;
			}
			// DeltaAngle maps the pitch into -180..180, so euler 330 becomes -30, which gives a
			// weight of -0.5 after dividing by 60.
			float vangle = Mathf.DeltaAngle(0,lookaxis.transform.rotation.eulerAngles.x);
			AnimationBlendStatic("look_v" + currentR, 10, (vangle)/60f, Time.deltaTime);
		}
		
		
		
		
		
		if (anims.enabled) {
			// Samples the blended animation now, before updateHeldItem runs.
			anims.Sample ();
		}
		
		updateHeldItem(inventory.heldItemLeft);
		updateHeldItem(inventory.heldItemRight);
		
		

		
		
		
		// Item modes step up, with later checks winning: OFF, then FREEHANDS when items are
		// attached, SWAP when the hand holds something, and HOLDING when it holds something and
		// the next item slot is empty.
		controlguide.currentRightItem = controlGuideScript.itemMode.OFF;
		controlguide.currentLeftItem = controlGuideScript.itemMode.OFF;
		
		if (inventory.attached_left_items > 0) {
			controlguide.currentLeftItem = controlGuideScript.itemMode.FREEHANDS;
		}
		if (inventory.attached_right_items > 0) {
			controlguide.currentRightItem = controlGuideScript.itemMode.FREEHANDS;
		}
		
		if (inventory.heldItemLeft) {
			controlguide.currentLeftItem = controlGuideScript.itemMode.SWAP;
		}
		if (inventory.heldItemRight) {
			controlguide.currentRightItem = controlGuideScript.itemMode.SWAP;
		}
		if (inventory.heldItemLeft && inventory.nextItemEmptyLeft) {
			controlguide.currentLeftItem = controlGuideScript.itemMode.HOLDING;
		}
		if (inventory.heldItemRight && inventory.nextItemEmptyRight) {
			controlguide.currentRightItem = controlGuideScript.itemMode.HOLDING;
		}
		
		
		
		
		controlguide.dropRight = inventory.willDropRight;
		
		
		if (isRagDolling) {
			camScript.backview = true;
			// Counts seconds since the ragdoll began; the guide is hidden while ragdolling.
			ragDollTimer += Time.deltaTime;
			controlguide.currentMode = controlGuideScript.controlMode.OFF;
			if (gameData.Instance.aliveplayers > 0 && ragDollTimer > 5) {
				controlguide.currentMode = controlGuideScript.controlMode.DEAD;
			}
			showGuide = false;
		}
		
		// A hidden guide clears every mode, overriding all the choices above.
		if (showGuide == false) {
			controlguide.currentMode = controlGuideScript.controlMode.OFF;
			controlguide.currentLeftItem = controlGuideScript.itemMode.OFF;
			controlguide.currentRightItem = controlGuideScript.itemMode.OFF;
		}
	}
}
