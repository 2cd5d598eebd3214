/*
 * Moves an object along waypoint paths and picks targets from its sensory zone, without a creature
 * body. FixedUpdate steps the PathFinder. wanderRandomly starts paths from the nearest reachable
 * waypoint, and pathfind advances along them. pathfind counts calls made without a found path, and
 * after more than 50 such calls wanderRandomly picks a new destination. Target choice acts only
 * when the sensory zone has flagged new items.
 */
using UnityEngine;
using System.Collections.Generic;

public class basicAIInvisibleScript : MonoBehaviour {
	protected PathFinder pathfinder;
	protected Vector3 destination;
	protected sensoryZoneScript senses;
	
	protected connectionChecker walktest;
	
	protected sensoryItem attention;

	private int pathfindTimeout;
	
	public void FixedUpdate() {
		pathfinder.Process();
	}

	protected bool wanderRandomly() {


		// Starts a new path when none exists, after more than 50 pathfind calls without a found
		// path, or within 1 unit of the end.
		if (pathfinder.start == null || pathfindTimeout > 50 ||
		    (pathfinder.end.gameObject.transform.position - gameObject.transform.position).sqrMagnitude < 1f) {

			pathfindTimeout = 0;
			List<waypointNode> points = GameObject.Find("levelmaker").gameObject.GetComponent<pathfindingScript>().points;
			pathfinder.Begin(closestVisibleNode(),
			                 points[Random.Range(0, points.Count)],
			                 false);


			// Returns true only when the newly picked random end is already within 1 unit.
			if ((pathfinder.end.gameObject.transform.position - gameObject.transform.position).sqrMagnitude < 1f) return true;
		}
		return false;
	}
	
	
	
	// the default response:
	public void AwareOfSurroundings() {
		
		sensoryItem chosenTarget = checkForNewTargets();
		if (chosenTarget!= null) {
			attention = chosenTarget;
		}
	}
	
	/// <summary>
	/// Consumes the newItems flag and sets attention to the zone's top item; it returns null when
	/// nothing is new, leaving attention unchanged.
	/// </summary>
	public sensoryItem checkForNewTargets() {
		// pick a target from the senses list, and return it
		if (senses.newItems) {
			senses.newItems = false;
			attention = senses.ReturnTopItem();
			return attention;
		}
		return null;
	}
	
	/// <summary>
	/// Keeps seen or heard items that are hostile or not yet identified, sorts them with sortBy,
	/// and returns the first, or null when none qualify.
	/// </summary>
	public sensoryItem chooseTarget(System.Comparison<sensoryItem> sortBy) {
		// return a target from the senses list using the provided sorting method
		List<sensoryItem> sorted = new List<sensoryItem>();
		foreach (GameObject g in senses.items.Keys) {
			sensoryItem i = senses.items[g];
			if (i.isVisible || i.isAudible) {
				if (i.isHostile || !i.isIdentified) {
					sorted.Add(i);
				}
			}
		}
		sorted.Sort((sortBy));
		if (sorted.Count > 0) return sorted[0];
		return null;
	}

	/// <summary>
	/// Unlike the parameterless overload, this sets attention to null when no item qualifies.
	/// </summary>
	public void checkForNewTargets(System.Comparison<sensoryItem> sortBy) {
		if (senses.newItems) {
			senses.newItems = false;
			attention = chooseTarget(sortBy);
		}
	}

	public waypointNode closestVisibleNode() {
		
		List<waypointNode> points = GameObject.Find("levelmaker").gameObject.GetComponent<pathfindingScript>().points;
		waypointNode closestPoint = null;
		
		// Does a linear scan for the nearest node that canMoveTo accepts; closer nodes that fail
		// the test are skipped.
		foreach (waypointNode closeNode in points) if ((closestPoint == null || (closeNode.gameObject.transform.position - gameObject.transform.position).sqrMagnitude < (closestPoint.gameObject.transform.position - gameObject.transform.position).sqrMagnitude) && canMoveTo(closeNode)) {
			closestPoint = closeNode;
		}
		
		// Falls back to the first waypoint when none is reachable.
		return closestPoint != null ? closestPoint : points[0];
	}
	
	public bool canMoveTo(waypointNode node) {
		return walktest.canWalkTo(gameObject.transform.position, node.transform.position);
	}

	protected void pathfind() {
		
		if (pathfinder.pathFound) {
			
			// adjust destination
			destination = pathfinder.path[pathfinder.position].node.gameObject.transform.position;
			
			// advanced to next node if next node is walkable
			if (pathfinder.position + 1 < pathfinder.path.Count) {
				bool nextNodeIsWalkable = canMoveTo(pathfinder.path[pathfinder.position + 1].node);
				// Squared compare means within about 0.71 units; with no timer gate, the walker
				// can advance on every call.
				bool closeEnough = (destination - gameObject.transform.position).sqrMagnitude < 0.500f; // only swap if we're really close to node
				if (nextNodeIsWalkable || closeEnough) {
					pathfinder.position++;
				}
			}
		}
		else {
			pathfindTimeout++;
		}

	}
}
