/*
 * Keeps one observer's view of a single object: whether it is currently visible, audible or only
 * guessed at, whether it has been identified, and whether it is hostile or friendly. The Check
 * methods and checkGuessability set the sensing flags. updateStatus reads them to keep
 * lastKnownPosition and isJustNoticed current, and clear resets everything.
 */
using UnityEngine;

public class sensoryItem {
	//sensoryItem is used to store data about other interestingObjects that is specific to
	//an instance of the interestingObject, while interestingObject stores generic information
	//that pertains to all instances.
	public connectionChecker connectionCheck;
	public bool debug = false;
	public GameObject gameobject;
	public bool isIdentified = false;
	public float identifyTimer = 0;
	public float sdistance;
	public float angleFromFocus = 0;
	public bool isObservedLastFrame;
	public bool isJustNoticed;
	public bool isHostile;
	public bool isVisible;
	public bool isAudible;
	public bool wasAudible;
	public bool isGuessableButNotSeen;
	
	public bool isWorthLookingAt;
	public bool isWorthInvestigating;
	public bool isUnidentifiedFriendly;
	public float lastLocated = 0;
	
	public bool isUnknownPosition=true;
	
	public interestingObjectScript script;
	public Vector3 lastKnownPosition;
	
	public basicCreatureScript creature;
	
	public bool isMoving = false;
	
	/// <summary>
	/// creature is set only when the object has a whenStruckScript; otherwise it stays null.
	/// </summary>
	public sensoryItem (GameObject g) {
		connectionCheck = new connectionChecker(0.6f, 1.4f);
		gameobject = g;
		script = g.GetComponent<interestingObjectScript>();
		if (g.GetComponent<whenStruckScript>()) {
			creature = g.GetComponent<whenStruckScript>().rootScript.GetComponent<basicCreatureScript>();
		}
		clear ();
	}
	
	public bool isLocatable {
		get {
			return isVisible || isAudible || isGuessableButNotSeen;
		}
	}
	
	/// <summary>
	/// For a creature with a rig_root, the rig root's position is used instead of the object's own
	/// transform.
	/// </summary>
	public Vector3 getPosition() {
		GameObject rigRoot = null;
		if (gameobject.GetComponent<basicCreatureScript>() != null) {
			rigRoot = gameobject.GetComponent<basicCreatureScript>().rig_root;
		}
		if (rigRoot) {
			return rigRoot.transform.position;
		}
		return gameobject.transform.position;
	}
	
	public void clear () {
		isObservedLastFrame = false;
		isJustNoticed = false;
		isVisible = false;
		isAudible = false;
		wasAudible = false;
		isGuessableButNotSeen = false;
		isIdentified = false;
		isHostile = false;
		isUnidentifiedFriendly = false;
		isWorthLookingAt = false;
		isWorthInvestigating = false;
		isUnknownPosition = true;
		identifyTimer = 0;
		lastLocated = 0;
	    
	}
	
	public void examine(float t) {
	    identifyTimer += t;	
	}
	
	public void CheckHostilityTo (interestingObjectScript g) {
		if (script == null || g == null) {
			isHostile = false;
			if (script == null) { Debug.Log ("script==null"); } else { Debug.Log ("g==null"); }
		} else {
			// An object on team 0 is never hostile. Teams 1 and 2 are hostile to each other.
			isHostile = script.team != g.team && script.team > 0;
		}
	}
	public void CheckFriendlinessTo (interestingObjectScript g) {
		if (script == null || g == null) {
			isUnidentifiedFriendly = false;
			if (script == null) { Debug.Log ("script==null"); } else { Debug.Log ("g==null"); }
		} else {
			isUnidentifiedFriendly = script.team == g.team;
		}
	}
	/// <summary>
	/// The x, y and z of range are the hearing radii for very loud, noisy and barely audible
	/// objects, and each is compared as squared distance. For example, with range (20,10,3) a noisy
	/// object 8 away gives 64 &lt; 100, so it is audible. wasAudible is only reset by clear.
	/// </summary>
	public void CheckAudibilityTo (Transform t, Vector3 range) {
		Vector3 p = t.position;
		Vector3 direction = getPosition()-p;
		sdistance = direction.sqrMagnitude;
		isAudible = false;
		
		if (script.isVeryLoud && sdistance < range[0]*range[0]) {
			isAudible=true;
		} 
		if (script.isNoisy && sdistance < range[1]*range[1]) {
			isAudible=true;
		} 
		if (script.isBarelyAudible && sdistance < range[2]*range[2]) {
			isAudible=true;
		}
		if (isAudible) { wasAudible = true; }
	}
	
	/// <summary>
	/// Inside omnirange an object is always visible, whatever its angle or a wall. Beyond that it
	/// must be within fov degrees of forward and within range, the head must not be in a wall, and
	/// connectionCheck must find a clear sight line. A fov of 180 or more sets the angle to 0.
	/// </summary>
	public void CheckVisibilityTo (Transform t, float fov, float range, float omnirange, bool headInWall) {
		Vector3 p = t.position;
		Quaternion rot = t.rotation;
		Vector3 forwardDirection = rot*Vector3.forward;
		Vector3 direction = getPosition()-p;
		sdistance = direction.sqrMagnitude;
		float angle = 0;
		
		if (fov < 180) {
			angle = Mathf.Acos(Vector3.Dot(forwardDirection,direction.normalized))/Mathf.PI*180;
		} else {
			angle = 0;
		}
		angleFromFocus = angle;
		if (sdistance > omnirange*omnirange && (angle > fov || sdistance > range*range || headInWall)) {
			isVisible = false;
		} else {
			if (!connectionCheck.canSeeAnyOf (p,p+direction) && sdistance > omnirange*omnirange) {
				isVisible = false;
			} else {
				isVisible = true;	
			}			
		}
	}
	
	/// <summary>
	/// After an object has been examined, time counts up while it can be neither seen nor heard. It
	/// stays guessable while that time is between 0 and 2. With time 0.5 per call, the third call
	/// (1.5) is still guessable and the fourth (2.0) is not.
	/// </summary>
	public void checkGuessability(float time) {
		isGuessableButNotSeen = false;
		if (!isVisible && !isAudible && identifyTimer > 0) { //if we can't see or hear it, but we've seen it
			lastLocated += time;
		} else {
			lastLocated = 0;
		}
		if (lastLocated > 0 && lastLocated < 2) {
			isGuessableButNotSeen = true;
		}
	}
	
	/// <summary>
	/// isJustNoticed is true only on the first locatable call after an unlocatable one. Once the
	/// object has been located, isUnknownPosition stays false until clear.
	/// </summary>
	public void updateStatus() {
		Vector3 p = getPosition();
		isMoving = script.isMoving || script.isVeryFast;
		if (isLocatable) {
			lastKnownPosition = p;
			if (!isObservedLastFrame) {
				isJustNoticed = true;
			} else {
				isJustNoticed = false;
			}
			isObservedLastFrame = true;
			isUnknownPosition = false;
		} else {
			isObservedLastFrame = false;
			isJustNoticed = false;
		}
	}
}
