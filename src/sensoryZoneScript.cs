using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sensing zone attached below a creature. Each check tick it walks the global list of interesting
/// objects, keeps a sensoryItem for each one within maxRangeMetres, and updates visibility,
/// audibility, identification and interest for each.
/// </summary>
public class sensoryZoneScript : MonoBehaviour {

	public float fov = 50f; //degrees
	/// <summary>
	/// Only x sets the tracking radius, in Start. The gizmos draw x, y and z as three separate
	/// circles.
	/// </summary>
	public Vector3 hearingRangeMetres = new Vector3(25f,20f,20f);
	public float sightRangeMetres = 20f;
	public float omniViewRangeMetres = 4f; //i.e. they can see things close to them even if they're behind the AI
	public float identifyTime = 4f; //time taken to identify something in their line of sight
	public float checkInterval = 0.2f; //time between sweeps of whole zone to see if items changed their status
	public float staticCheckInterval = 0.2f;

	public Dictionary<GameObject,sensoryItem> items;
	public Dictionary<GameObject,sensoryItem> inactiveItems;

	public bool debug;
	public bool newItems;
	public basicCreatureScript thisCreature;
	public interestingObjectScript thisInterestingObjScript;
	public Vector3 lastValidPosition; //used so that creature can still use their sense zone if their head goes through a wall
	public Quaternion lastValidRotation;
	public GameObject headObject; //used as a basis for calculating senses
	public bool isHeadInWall;
	/// <summary>
	/// Set in Start to the larger of sightRangeMetres and hearingRangeMetres.x. Objects further
	/// away than this are dropped from items and parked in inactiveItems.
	/// </summary>
	protected float maxRangeMetres;
	float _lastIdentTime;

	public isFocusForAICreature isInteresting;
	public isFirstTargetMoreInteresting isFirstMoreInteresting;
	public isDistractionForAICreature isDistraction;
	public AIexaminationSpeedCriteria examinationSpeed;

	public float peripheralVisionAngle;

	protected float checkTimer;
	protected float staticCheckTimer;
	
	//calculates which element of 'items' is the best choice of 'thing that the creature is interested in', and returns it
	//depends on other functions in the same script, which assign scores to interesting criteria
	public sensoryItem ReturnTopItem(){
		sensoryItem result = null;
		foreach(GameObject g in items.Keys){
			sensoryItem s = items[g];
			if(result == null){
				result = s;
			} else if(isFirstMoreInteresting != null && isFirstMoreInteresting(s,result)) {
				result = s;
			} else if(isFirstMoreInteresting == null && defaultIsFirstTargetMoreInteresting(s,result)){
				result = s;
			}
		}

		return result;
	}

	//checks 'items' to see if they've been identified, and alerts associated scripts if so
	//we do it this way over simply recording identification times because (a) we need to check the identifiability of items in the same way in multiple scripts while doing other things, and (b) we might want to restore or alter the objects identfiability by events
	void checkForNewlyIdentifiedObjects() {
		//NB new items should block the task they are associated with, but this isn't done here - must be done somewhere externally

		foreach(GameObject g in items.Keys) {
			sensoryItem s = items[g];
			// identifyTimer must pass 1, not identifyTime. examine adds time times speed, and the
			// default speed is 1/identifyTime, so with identifyTime 4 it takes about 4 seconds of
			// viewing.
			if(s.identifyTimer>1f && !s.isIdentified) {
				s.isIdentified = true;
				if(thisInterestingObjScript != null) {
					s.CheckHostilityTo(thisInterestingObjScript);
				}
			}
		}
	}

	List<sensoryItem> toremove; //used in cleanup

	//checks whether a gameobject qualifies as being sensed by the sensory zone. currently the only criteria is that the object must have an 'interestingobjectscript' component on it.
	bool isValidObject(GameObject g){
		if(g==null) { return false; }
		interestingObjectScript inter = g.GetComponent<interestingObjectScript>();
		// A creature never senses its own interestingObjectScript.
		return (inter != null && inter != thisInterestingObjScript);
	}

	//checks whether 'g' can currently sense/be sensed, by simulating interactions between their interestingObjectScripts and the parent creature's scripts
	void checkItem(GameObject g, float time){
		sensoryItem s = null;
		if(items.ContainsKey(g)) {
			s = items[g];
		}
		if(s != null) {
			// Compared as squared distances to avoid a square root. With a 25 m range the limit is
			// 625.
			if((transform.position - s.gameobject.transform.position).sqrMagnitude > maxRangeMetres*maxRangeMetres) {
				removeItem(g);
			} else {
				if(thisInterestingObjScript) {
					s.CheckFriendlinessTo(thisInterestingObjScript);					
				}
				s.CheckVisibilityTo(headObject != null ? headObject.transform : transform,fov,sightRangeMetres,omniViewRangeMetres,isHeadInWall);
				s.CheckAudibilityTo(headObject != null ? headObject.transform : transform,hearingRangeMetres);
				s.checkGuessability(time);
				// A speed above 999 is treated as instant, and the 99 pushes the timer well past
				// the identification threshold of 1.
				if(examinationSpeed != null && examinationSpeed(s) > 999f) {
					s.examine(99f);
				}
				if(examinationSpeed != null) {
					s.examine(time*examinationSpeed(s));
				} else {
					s.examine(time*defaultExaminationSpeed(s));
				}
				s.updateStatus();
				if(isInteresting != null) {
					s.isWorthLookingAt = isInteresting(s);
				} else {
					s.isWorthLookingAt = isDefaultFocusForAICreature(s);
				}
				if(s.isJustNoticed) {
					newItems = true;
				}
				s.debug = debug;
			}
		} else {
			// New objects are only picked up inside maxRangeMetres. Beyond it they are ignored and
			// no entry is made.
			if((transform.position - g.transform.position).sqrMagnitude < maxRangeMetres*maxRangeMetres) {
				addItem (g);
			}		
		}
	}

	//general function for how quickly the AI looks at something they can see that's in their immediate area
	float defaultExaminationSpeed(sensoryItem script) {
		float result = 1f/identifyTime;
		if(script.script.isLookForMore) {
			//NB override by AI because using a timer like this is a bit too robotic
			return 0f;
		}
		// Only the central part of the view identifies things. With fov 50 and
		// peripheralVisionAngle 10, an item must be within 40 degrees of focus.
		if(script.isVisible && script.angleFromFocus < fov - peripheralVisionAngle) {
			return result;
		}
		return 0f;
	}

	//adds an interestinobjectscript to the sensory zone, initialising a sensoryItem in 'items'
	void addItem(GameObject g) {
		if(isValidObject(g) && items != null) {
			if(!items.ContainsKey(g)) {
				sensoryItem si = null;
				// Reusing the inactive entry keeps what was already learned about an object that
				// left range and came back.
				if(inactiveItems.ContainsKey(g)) {
					si = inactiveItems[g];
				}
				if(si != null) {
					inactiveItems.Remove(si.gameobject);
					items.Add(si.gameobject,si);
				} else {
					items.Add (g,new sensoryItem(g));
				}
				// A zero time step refreshes the new item's flags without advancing any of its
				// timers.
				checkItem(g,0f);
			}
		}
	}

	//removes an interestingobjectsript from the sensory zone, and extinguishes the associated sensoryItem. the sensoryItem is moved to a list called inactiveItems, so we can still say things like "that thing I saw yesterday is now out of sensory range"
	void removeItem(GameObject g) {
		if(isValidObject(g) && items != null) {
			if(items.ContainsKey(g)) {
				sensoryItem s = items[g];
				if(s != null) {
					// The entry is cleared before parking, so its sense flags do not persist while
					// it is out of range.
					s.clear();
					inactiveItems.Add(g,s);
					items.Remove(g);
				}
			}
		}
	}

	void Start () {
		items = new Dictionary<GameObject,sensoryItem>();
		inactiveItems = new Dictionary<GameObject, sensoryItem>();
		thisCreature = transform.parent.GetComponent<basicCreatureScript>();
		thisInterestingObjScript = transform.parent.GetComponent<interestingObjectScript>();
		// maxRangeMetres starts at 0 unless set elsewhere, so this makes it the larger of the
		// sight range and the first hearing component.
		if(maxRangeMetres < sightRangeMetres) {
			maxRangeMetres = sightRangeMetres;
		}
		if(maxRangeMetres < hearingRangeMetres[0]) {
			maxRangeMetres = hearingRangeMetres[0];
		}
		Transform gparent = transform.parent;
		// The creature script may sit higher than the direct parent, so the search climbs the
		// hierarchy until it finds one.
		while(thisCreature == null && gparent != null) {
			gparent = gparent.parent;
			if(gparent) {
				thisCreature = gparent.GetComponent<basicCreatureScript>();
			}
		}
		if(thisCreature == null) {
			Debug.Log("Sensoryzonescript could not find associated creature " + transform.parent.gameObject.name + " or parent objects");
		} else {
			// When a creature is found, its interestingobjectscript replaces the one read from the
			// direct parent.
			thisInterestingObjScript = thisCreature.interestingobjectscript;
		}
		lastValidPosition = transform.position;
		lastValidRotation = transform.rotation;
	}


	void Update () {

		// An unconscious creature senses nothing. Its items and timers stay frozen until it wakes.
		if(thisInterestingObjScript != null && thisInterestingObjScript.isUnconscious) {
			return;
		}
		checkTimer += Time.deltaTime;
		staticCheckTimer += Time.deltaTime;
		if(checkTimer > checkInterval) {
			foreach(interestingObjectScript g in gameData.Instance.interestingObjects) { //NB this is an expensive call, becomes noticeable after 100 objects in scene, but we need every interestingobject that might be sensed, so it's the only way
				if(isValidObject(g.gameObject)){
					if(g.isMoving){
						// Using the larger of the frame time and the interval keeps a long frame
						// from under-counting elapsed time. A 0.5 s frame with a 0.2 s interval
						// advances the timers by 0.5.
						checkItem(g.gameObject,Mathf.Max(Time.deltaTime,checkInterval)); //every check except those for static objects is done with a timescale relative to their checkInterval
					}
					else if(staticCheckTimer > staticCheckInterval) {
						checkItem(g.gameObject,Mathf.Max(Time.deltaTime,staticCheckInterval));
					}
				}
			}
			// The overshoot is carried to the next tick, then clamped at 0 so a long frame cannot
			// build up a backlog.
			checkTimer -= Mathf.Max(Time.deltaTime,checkInterval);
			if(staticCheckTimer > staticCheckInterval) {
				staticCheckTimer -= Mathf.Max(Time.deltaTime,staticCheckInterval);
			}
			checkTimer = Mathf.Max(0f,checkTimer);
			staticCheckTimer = Mathf.Max(0f,staticCheckTimer);
			if(toremove != null) {
				toremove.Clear();
			} else {
				toremove = new List<sensoryItem>();
			}
			// Items whose object was destroyed are gathered first and removed afterwards, because
			// removing keys while enumerating the dictionary would throw.
			foreach(GameObject g in items.Keys) {
				sensoryItem s = items[g];
				if((s.script == null || s.script.gameObject == null)) {
					toremove.Add(s);
				}
			}
			foreach(sensoryItem s in toremove) {
				items.Remove(s.gameobject);
			}
		}
		if(thisCreature != null) {
			RaycastHit hit;
			Vector3 offset = transform.position - thisCreature.transform.position;
			// This casts from the creature's body to the zone's position. Any static collider in
			// between marks the head as inside a wall, and that flag is passed to the visibility
			// checks.
			isHeadInWall = Physics.Raycast(thisCreature.transform.position,offset,out hit,offset.magnitude,layers.STATICCOLLIDERS());
		}
		checkForNewlyIdentifiedObjects();
	}

	void OnDrawGizmos() {
		if(debug) {
			OnDrawGizmosSelected();
		}
	}

	void OnDrawGizmosSelected() {

		string catgroot = "senses";
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawFrustum(Vector3.zero,10f,0f,1f,1f);
		Vector3 noroll = transform.rotation * Vector3.forward;
		noroll.y = 0f;
		Quaternion faceFwd = Quaternion.LookRotation(noroll);
		Gizmos.matrix = Matrix4x4.TRS(transform.position,faceFwd,Vector3.one);
		QuaroraGizmos.BeginArcs();
		QuaroraGizmos.AddCircle(Mathf.Max(0.5f,hearingRangeMetres.x),QuaroraColor.darkblue);
		QuaroraGizmos.AddCircle(Mathf.Max(0.5f,hearingRangeMetres.y),QuaroraColor.blue);
		QuaroraGizmos.AddCircle(Mathf.Max(0.5f,hearingRangeMetres.z),QuaroraColor.lightblue);
		QuaroraGizmos.AddArc(Mathf.Max (0.5f,sightRangeMetres),fov,Color.green);
		QuaroraGizmos.AddCircle(Mathf.Max (0.5f,omniViewRangeMetres),Color.red);
		QuaroraGizmos.DrawArcs(64);
		Gizmos.matrix = Matrix4x4.identity;
		if(thisCreature != null) {
			if(thisCreature.attention != null) {
				Gizmos.DrawIcon(thisCreature.attention.lastKnownPosition,catgroot + "/" + "attention.png");
			}
		}
		if(items != null && items.Count > 0) {
			foreach(GameObject g in items.Keys) {
				sensoryItem s = items[g];
				if(s.script && s.script.gameObject) {
					if(!s.isIdentified){
						float speed = (examinationSpeed!= null ? examinationSpeed(s) : defaultExaminationSpeed(s));
						// A speed of 0 makes these divisions infinite. The %10 keeps the icon
						// index within a single digit.
						int frac = Mathf.CeilToInt(s.identifyTimer/speed%10f);
						int inv_frac = Mathf.CeilToInt(1/speed%10f);
						Gizmos.DrawIcon(s.script.gameObject.transform.position,catgroot + "/" + "fraction" + frac + ".png");
						Gizmos.DrawIcon(s.script.gameObject.transform.position,catgroot + "/" + "fraction_s" + inv_frac + ".png");
					}
					if(s.isVisible) {
						if(s.isHostile) {
							Gizmos.DrawIcon(s.script.gameObject.transform.position,catgroot + "/" + "eye_r.png");
						} else {
							Gizmos.DrawIcon(s.script.gameObject.transform.position,catgroot + "/" + "eye_g.png");
						}
					}
					if(s.isAudible) {
						Gizmos.DrawIcon(s.script.gameObject.transform.position,catgroot + "/" + "hear.png");
					}
					if(s.isMoving) {
						Gizmos.DrawIcon(s.script.gameObject.transform.position,catgroot + "/" + "moving.png");
					}
					if(s.isGuessableButNotSeen) {
						if(s.isHostile) {
							Gizmos.DrawIcon(s.script.gameObject.transform.position,catgroot + "/" + "rQ.png");
						} else if(s.isIdentified) {
							Gizmos.DrawIcon(s.script.gameObject.transform.position,catgroot + "/" + "gQ.png");
						} else {
							Gizmos.DrawIcon(s.script.gameObject.transform.position,catgroot + "/" + "wQ.png");
						}
					}
				}
			}
		}
	}
		
	/// <summary>
	/// Strict priority list. The first criterion on which the two items differ decides, and
	/// distance is used only when every criterion is equal.
	/// </summary>
	public static bool defaultIsFirstTargetMoreInteresting(sensoryItem s1, sensoryItem s2) {
		
		//certain class values out-rank even visibility
		if((!s1.isIdentified && s1.wasAudible && s1.script.isVeryLoud) != (!s2.isIdentified && s2.wasAudible && s2.script.isVeryLoud)) {	
			return !s1.isIdentified && s1.wasAudible && s1.script.isVeryLoud;
		} else if((!s1.isIdentified && s1.isLocatable && s1.script.isVeryFast) != (!s2.isIdentified && s2.isLocatable && s2.script.isVeryFast)) {
			return !s1.isIdentified && s1.isLocatable && s1.script.isVeryFast;
		} else if((!s1.isIdentified && s1.isLocatable && s1.script.isVeryBright) != (!s2.isIdentified && s2.isLocatable && s2.script.isVeryBright)) {
			return !s1.isIdentified && s1.isLocatable && s1.script.isVeryBright;
		} else if(s1.script.isUnconscious != s2.script.isUnconscious) {
			return !s1.script.isUnconscious;
		} else if(s1.isUnknownPosition != s2.isUnknownPosition) {
			return !s1.isUnknownPosition;
		} else if(s1.isHostile != s2.isHostile) {
			return s1.isHostile;
		} else if(s1.isVisible != s2.isVisible) {
			return s1.isVisible;
		} else if((s1.isLocatable && s1.isMoving) != (s2.isLocatable && s2.isMoving)) {
			return s1.isLocatable && s1.isMoving;
		} else if(s1.isAudible != s2.isAudible) {
			return s1.isAudible;
		} else if((s1.isAudible && s1.script.isNoisy) != (s2.isAudible && s2.script.isNoisy)) {
			return s1.isAudible && s1.script.isNoisy;
		} else if(s1.isLocatable != s2.isLocatable) {
			return s1.isLocatable;
		}

		return s1.sdistance < s2.sdistance;
	}

	public static bool isDefaultFocusForAICreature(sensoryItem s) {
		return s.isHostile && !s.script.isUnconscious && !s.isUnknownPosition;
	}

	public static bool isDefaultDistractionForAICreature(sensoryItem s) {
		// 16 is the squared distance, so this means within 4 metres.
		return s.isHostile && s.sdistance < 16f;
	}
		
}
