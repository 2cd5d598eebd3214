/*
 * Monster AI built on the base AI creature, where most methods run one frame of a behaviour such
 * as patrolling, moving to an ambush point, closing to melee, attacking or tracking a target. They
 * share the 'attention' sensory item, the pathfinder and the attack zones. Most clear the attack
 * zones' attacking flag first, so only meleeAttack arms them. Moving sets this creature's own
 * interesting object as moving and noisy, flags the sensory zone's ranking reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class standardMonsterScript : basicAICreatureScript {

	protected sensoryZoneScript senseZone;
	protected isFlammableScript flammable;
	/// <summary>
	/// Only DEFAULT is assigned in this class, by giveUp.
	/// </summary>
	public enum STATE {DEFAULT,WAIT,PATROL,TRACK,WATCH,MOVETOMELEE,ATTACK,COLLAPSED,RANGEATTACK,SLEEP};
	public STATE state;

	#region animationNames

	/// <summary>
	/// An empty or null turn name makes turnIfNeeded skip turning, and anim_giveupSound plays only
	/// when it differs from the empty string.
	/// </summary>
	protected string anim_idle; //NB need to request separate animation components
	protected string anim_walk;
	protected string anim_closeAttack;
	protected string anim_rangedAttack;
	protected string anim_walkturnleft;
	protected string anim_walkturnright;
	protected string anim_search;
	protected string anim_giveup;
	protected string anim_track_turnleft;
	protected string anim_track_turnright;
	protected string anim_track_move;
	protected string anim_giveupSound;

	#endregion
	
	protected float switchStateTimer;
	/// <summary>
	/// Seconds of frame time spent searching in attemptToLocateTarget, reset to zero when the
	/// search gives up.
	/// </summary>
	protected float looktime;
	protected float attackTimer;

	/// <summary>
	/// Holds one slot by default; null entries are skipped wherever attacking flags are set.
	/// </summary>
	protected attackZoneScript[] attackZone = new attackZoneScript[1];

	protected bool makesNoiseMoving = true;
	protected bool makesSlightNoiseMoving = true;

	/// <summary>
	/// Plays a turn clip when the destination is more than 1 unit away and turningdelta passes ±90
	/// degrees, compared in radians (about ±1.571); e.g. -2.0 at distance 3 plays leftanim.
	/// Returning true tells callers to skip their own move clip.
	/// </summary>
	protected bool turnIfNeeded(string leftanim,string rightanim) {
		if(leftanim == null || rightanim == null) return false;
		if(leftanim.Length < 1 || rightanim.Length < 1) { return false; }
		float mintotarget = 1.0f; //ignore turning animations if the target is already very close. NB take a different approach to trackers that have 'sensor range' excess e.g. moose
		if(distanceToDestination > mintotarget  && turningdelta < -90f*Mathf.Deg2Rad) {
			Animate(leftanim,false);
			return true;
		} else if(distanceToDestination > mintotarget && turningdelta > 90f*Mathf.Deg2Rad) {
			Animate(rightanim,false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The brightness test reads the current attention item rather than the argument; every caller
	/// here passes attention itself.
	/// </summary>
	public virtual bool holdsAttention(sensoryItem script) {
		return script.isHostile || attention.script.isVeryBright; //NB hostiles and very bright things always get attention
	}

	/// <summary>
	/// A target that is no longer locatable is marked as at an unknown position, which the sensory
	/// zone's default focus test rejects, and the creature returns to DEFAULT with its path
	/// cleared.
	/// </summary>
	protected void giveUp() {
		if(attention!=null && !attention.isLocatable) {
			attention.isUnknownPosition = true;
		}
		state = STATE.DEFAULT;
		Animate(anim_giveup,false);
		pathfinder.reset();
		if(anim_giveupSound != string.Empty) {
			soundTrigger(anim_giveupSound);
		}
		switchStateTimer = 0f;
	}

	/// <summary>
	/// Searches until looktime passes lookFor seconds, looking around after the first second; a
	/// null attention gives up at once. AwareOfSurroundings may replace attention, so the previous
	/// item is restored when the new one is null or fails holdsAttention, e.g. a quiet non-hostile
	/// noise.
	/// </summary>
	protected void attemptToLocateTarget(float lookFor) {
		looktime += Time.deltaTime;
		if(looktime > lookFor || attention == null) {
			looktime = 0f;
			giveUp();
		} else {
			Animate(anim_search,false);
			if(looktime > 1f) {
				lookAround();
			}
			sensoryItem tmp = attention;
			AwareOfSurroundings();
			if(attention == null || !holdsAttention(attention)) {
				attention = tmp;
			}
		}
	}

	/// <summary>
	/// Wanders along random paths, walking with noise flags while a path exists and idling
	/// otherwise. Attention is dropped unless it is still locatable, after which the creature aims
	/// at its destination.
	/// </summary>
	protected void Patrol() {
		isDoingSomethingEnergetic = false;
		foreach(attackZoneScript a in attackZone) { //used for situations that might knock players over
			if(a != null) {
				a.attacking = false;
			}
		}
		pathfind();
		wanderRandomly();
		AwareOfSurroundings();
		if(pathfinder.pathFound) {
			interestingobjectscript.isMoving = true;
			if(!turnIfNeeded(anim_walkturnleft,anim_walkturnright)) {
				Animate(anim_walk,false);
			}
			if(makesNoiseMoving) {
				interestingobjectscript.isNoisy = true;
			}
			if(makesSlightNoiseMoving) {
				interestingobjectscript.isBarelyAudible = true;
			}
		} else {
			Animate(anim_idle,false);
		}
		if(attention == null || !attention.isLocatable) {
			attention = null;
			AimAtDestination();
		}
	}

	protected void MoveToAmbush() {
		isDoingSomethingEnergetic = false;
		foreach(attackZoneScript a in attackZone) { //used for situations that might knock players over
			if(a != null) {
				a.attacking = false;
			}
		}

		pathfind();
		// On arrival the creature idles and aims at a point 100 units along the ambush node's left
		// axis from its look axis, so it watches the way that node faces.
		if(walkToAmbushPoint()) {
			Animate(anim_idle,false);
			attention = null;
			destination = lookaxis.transform.position + pathfinder.end.transform.rotation*Vector3.left*100f;
			AimAtDestination();
			FaceAimImmediately();
		} else if(pathfinder.pathFound) { //NB don't think should set pathfinder to null when we reach destination. hence pathfound flag
			interestingobjectscript.isMoving = true;
			if(!turnIfNeeded(anim_walkturnleft,anim_walkturnright)) {
				Animate(anim_walk,false);
			}
			if(makesNoiseMoving) {
				interestingobjectscript.isNoisy = true;
			}
			if(makesSlightNoiseMoving) {
				interestingobjectscript.isBarelyAudible = true;
			}
		} else {
			Animate(anim_idle,false);
		}
		AwareOfSurroundings();
		if(attention == null || !attention.isLocatable) {
			attention = null;
			AimAtDestination();

		}


	}

	protected void teleportToUnoccupiedAmbushPoint() {

		// Only points that are free or already held by this creature qualify.
		List<waypointNode> a = GameObject.Find("levelmaker").gameObject.GetComponent<pathfindingScript>().ambushPoints.FindAll( delegate (waypointNode i) { 
			return (i.occupied == null || i.occupied == this.gameObject);}
		);
		if(a.Count > 0) {
			// Integer Random.Range excludes its maximum, so idx stays within 0 to Count-1.
			int idx = UnityEngine.Random.Range(0,a.Count);
			waypointNode p = a[idx];
			transform.position = p.floor + Vector3.up*0.1f;
			pathfinder.Begin(walktest.closestWalkableNode(),p);
			// Claiming the point makes other monsters running this search skip it.
			p.occupied = this.gameObject;
		} else {
			Debug.Log("not enough ambush points");
		}
	}

	/// <summary>
	/// Returns true when the target's last known position can be walked to directly through
	/// scenery, dropping the path and heading straight there; false leaves movement to the caller.
	/// </summary>
	protected bool MoveToMelee() {
		pathfind();
		isDoingSomethingEnergetic = true;
		foreach(attackZoneScript a in attackZone) { //used for situations that might knock players over
			if(a != null) {
				a.attacking = false;
			}
		}
		sensoryItem tmp = attention;
		AwareOfSurroundings();
		if(attention == null) {
			attention = tmp;
		}
		if(attention != null && !holdsAttention(attention)) {
			attention = tmp;
		}
		// Attention must be set here, either before the call or by AwareOfSurroundings.
		if(walktest.canWalkToThrough(attention.lastKnownPosition,layers.ALLSCENERYOBSTRUCTIONS())) {
			pathfinder.reset();
			destination = attention.lastKnownPosition;
			interestingobjectscript.isMoving = true;
			if(!turnIfNeeded(anim_track_turnleft,anim_track_turnright)) {
				Animate(anim_track_move,false);
			}
			interestingobjectscript.isBarelyAudible = true;
			Debug.DrawLine(transform.position,attention.lastKnownPosition,Color.blue);
			return true;
		}
		return false;
	}


	/// <summary>
	/// An empty a_anim falls back to anim_closeAttack, and a needed turn replaces the attack clip
	/// for that frame.
	/// </summary>
	protected void meleeAttack(float attackFrom, float attackTo,string a_anim = "") {
		if(a_anim == string.Empty) { a_anim = anim_closeAttack; }
			//NB this code should only be run in a relevant state immediately after a turnIfNeeded, otherwise need to ensure we're facing the right way too
		if(!turnIfNeeded(anim_walkturnleft,anim_walkturnright)) {
			AnimateImmediate(a_anim);
		}
		interestingobjectscript.isNoisy = true; //NB for monsters this is a quiet roar, so not isVeryNoisy
		// Zones are armed only while the attack clip is current and its time lies strictly between
		// attackFrom and attackTo; with 0.3 and 0.6, time 0.45 arms them and 0.7 disarms them.
		if(currentanim == a_anim && anims[currentanim].time > attackFrom && anims[currentanim].time < attackTo) {
			foreach(attackZoneScript a in attackZone) { //used for situations that might knock players over
				if(a != null) {
					a.attacking = true;
				}
			}
		} else {
			foreach(attackZoneScript a in attackZone) { //used for situations that might knock players over
				if(a != null) {
					a.attacking = false;
				}
			}
		}
		destination = attention.lastKnownPosition;
	}

	//horizontal distance on xz plane, with the vertical distance checked against the range separately
	public bool inAttackRange(Vector3 target, float range) {
		// Example: with range 2.5, a target 1.5 up and 2 across passes (1.5 ≤ 2.5 and 4 < 6.25);
		// one 3 up fails whatever its planar distance.
		if(Mathf.Abs(target.y - transform.position.y) > range) { return false; }
		Vector3 planar = new Vector3(target.x - transform.position.x,0f,target.z - transform.position.z);
		return (planar.sqrMagnitude < range*range);
	}
	
	/// <summary>
	/// Chases attention, restoring the previous item when awareness drops or replaces it, as in
	/// attemptToLocateTarget.
	/// </summary>
	protected void TrackTarget() {
		pathfind();
		isDoingSomethingEnergetic = true;
		foreach(attackZoneScript a in attackZone) { //used for situations that might knock players over
			if(a != null) {
				a.attacking = false;
			}
		}
		sensoryItem tmp = attention;
		AwareOfSurroundings();
		if(attention == null) {
			attention = tmp; //NB presumes we lost track a bit and lost awareness but still think we can go to last known position
		}
		if(attention != null && !holdsAttention(attention)) {
			attention = tmp; //same
		}

		// Within 2 units (squared distance below 4), a locatable target is followed directly and
		// anything else triggers a 9-second search; a null attention also ends up there and gives
		// up.
		if(attention == null || (attention.lastKnownPosition-transform.position).sqrMagnitude < 4f) {
			if(attention != null && attention.isLocatable) {
				destination = attention.lastKnownPosition;
				interestingobjectscript.isMoving = true;
				if(!turnIfNeeded(anim_track_turnleft,anim_track_turnright)) {
					Animate(anim_track_move,false);
				}
			} else {
				attemptToLocateTarget(9f);
			}
		} else if(walktest.canWalkToThrough(attention.lastKnownPosition,layers.ALLSCENERYOBSTRUCTIONS())) {
			pathfinder.reset();
			destination = attention.lastKnownPosition;
			interestingobjectscript.isMoving = true;
			if(!turnIfNeeded(anim_track_turnleft,anim_track_turnright)) {
				Animate(anim_track_move,false);
			}
			if(makesNoiseMoving) {
				interestingobjectscript.isNoisy = true;
			}
			if(makesSlightNoiseMoving) {
				interestingobjectscript.isBarelyAudible = true;
			}
		} else {
			Debug.DrawLine(attention.lastKnownPosition,transform.position,Color.yellow);
			if(pathfinder.end) { Debug.DrawLine(pathfinder.end.transform.position,transform.position,Color.cyan); }
			wanderTo(attention.lastKnownPosition,true);
			pathfinder.drawPath();
			if(pathfinder.pathFound) {
				if(pathfinder.end) {
					// Within about 1.41 units of the path end (squared 2): if the end is the node
					// nearest the target the creature searches there, otherwise the path is reset;
					// either way the frame ends without a move clip.
					if((pathfinder.end.transform.position - transform.position).sqrMagnitude < 2f) {
						if(pathfinder.end == walktest.closestWalkableOrVisibleNodeTo(attention.lastKnownPosition)) {
							attemptToLocateTarget(9f);
						} else {
							pathfinder.reset();
						}
						return;
					}
				}
				interestingobjectscript.isMoving = true;
				if(!turnIfNeeded(anim_track_turnleft,anim_track_turnright)) {
					Animate(anim_track_move,false);
				}
				if(makesSlightNoiseMoving) {
					interestingobjectscript.isBarelyAudible = true;
				}
				if(makesNoiseMoving) {
					interestingobjectscript.isNoisy = true;
				}
			} else {
				// With no path found, the creature aims straight at the last known position.
				destination = attention.lastKnownPosition;
				interestingobjectscript.isMoving = true;
				if(!turnIfNeeded(anim_track_turnleft,anim_track_turnright)) {
					Animate(anim_track_move,false);
				}
				if(makesSlightNoiseMoving) {
					interestingobjectscript.isBarelyAudible = true;
				}
				if(makesNoiseMoving) {
					interestingobjectscript.isNoisy = true;
				}
			}
		}
	}
}
