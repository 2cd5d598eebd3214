/*
 * Drives a pathfinding creature that picks what to attend to from its sensory zone, aims its gaze,
 * and walks waypoint paths. Start builds the PathFinder and finds the sensory zone child. Update
 * keeps the walk-test ignore list in step with attention and sets focus. FixedUpdate advances the
 * pathfinder each physics step and resets it on failure. wanderRandomly, walkToAmbushPoint and
 * wanderTo start paths, and pathfind then steers along them by moving destination node by node,
 * carrying nodeSwapTimer and distanceToDestination between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class basicAICreatureScript : basicCreatureScript {
	protected PathFinder pathfinder;
	protected sensoryZoneScript senses;
	protected int statetimer;
	protected float distanceToDestination;
	protected bool avoidTraps;
	public bool canCarryItems;
	
	private bool isLookingAround = false;
	protected float lookingAroundTimer = 0f;

	protected sensoryItem lastAttention = null;
	
	protected float nodeSwapTimer = 10f;
	
	// Use this for initialization
	public new void Start () {
		pathfinder = new PathFinder();

		// Expects a child named "sensoryZone"; Transform.Find returns null when none exists, and
		// calling GetComponent on that null would throw.
		senses = gameObject.transform.Find("sensoryZone").GetComponent<sensoryZoneScript>();

		statetimer = 0;
		base.Start();
	}
	
	/// <summary>
	/// Keeps the current attention unless it stops being interesting, or unless the top item is a
	/// distraction while the current attention is not. The sensory zone's delegates make each test,
	/// and the default rules apply when a delegate is null.
	/// </summary>
	public void AwareOfSurroundings() {
		sensoryItem closestItem = senses.ReturnTopItem();

		bool currentAttentionIsInteresting = false;
		bool currentAttentionIsDistraction = false;
		if (attention != null) {
			if (senses.isInteresting != null) currentAttentionIsInteresting = senses.isInteresting(attention);
			else currentAttentionIsInteresting = sensoryZoneScript.isDefaultFocusForAICreature(attention);

			if (senses.isDistraction != null) currentAttentionIsDistraction = senses.isDistraction(attention);
			else currentAttentionIsDistraction = sensoryZoneScript.isDefaultDistractionForAICreature(attention);
		}

		if (closestItem != null) {

			bool closestItemIsDistraction;
			if (senses.isDistraction != null) closestItemIsDistraction = senses.isDistraction(closestItem);
			else closestItemIsDistraction = sensoryZoneScript.isDefaultDistractionForAICreature(closestItem);

			if (!currentAttentionIsInteresting || (!currentAttentionIsDistraction && closestItemIsDistraction)) {
				attention = closestItem;
			}
		}

		senses.newItems = false;
	}

	/// <summary>
	/// Rebuilds walktest.ignoreList with this creature and, when attention is a creature part, the
	/// whole creature owning it; lastAttention records which attention the list was built for.
	/// </summary>
	protected void updateIgnoreList() {
		walktest.ignoreList.Clear();
		walktest.ignoreList.Add(gameObject);
		if (attention != null && attention.gameobject.GetComponent<creaturePartScript>()) {
			walktest.ignoreList.Add(attention.gameobject.GetComponent<creaturePartScript>().creature.gameObject);
		}
		lastAttention = attention;
	}


	public void lookAround() {
		isLookingAround = true;
	}

	public new void Update () {
		pathfinder.debug = debug;
		walktest.debug = debug;

		// Rebuilds only when attention changed or the list is empty, as on the first frame.
		if ((attention != lastAttention) || (walktest.ignoreList.Count < 1)) {
			updateIgnoreList();
		}


		// Counts frames, not seconds.
		statetimer++;
		
		if (isLookingAround) {
			lookingAroundTimer += Time.deltaTime;
			// Steps the gaze every 3 seconds through -80, 0 and +80 degrees. At 4 s, floor(4/3)=1,
			// 1%3=1 and (1-1)*80=0. At 7 s it gives 80, and at 10 s floor gives 3, 3%3=0, so the
			// angle is -80.
			float lookAngle = ((Mathf.Floor(lookingAroundTimer / 3f) % 3f) - 1) * 80;
			// Targets a point 10 units ahead of the creature, turned by lookAngle about the
			// vertical axis.
			focus = transform.position + (transform.rotation * (Quaternion.AngleAxis(lookAngle, Vector3.up) * new Vector3 (0f, 0f, 10f)));
			// The flag clears every frame, so lookAround must be called each frame to keep
			// scanning; any frame without it resets the timer to zero.
			isLookingAround = false;
		} 
		else if (attention != null && attention.isWorthLookingAt) {
			focus = attention.lastKnownPosition;
			lookingAroundTimer = 0f;
		} else {
			focus = aimpoint.transform.position;
			lookingAroundTimer = 0f;
		}

		base.Update();
	}
	
	public void FixedUpdate() {
		base.FixedUpdate();
		if (pathfinder != null) {
			pathfinder.Process();
			// A failed search is reset here, and the behaviour methods below start a new path when
			// they see failed or a null start.
			if (pathfinder.failed) pathfinder.reset();
		}
	}
	 
	
	protected void wanderRandomly() {
		

		// Compared with a squared distance, so the end counts as reached within 1 unit.
		float minDistanceToEnd = 1f;
		
		// start is tested before end is read, so end is only read once a path has begun.
		if (pathfinder.failed || pathfinder.start == null ||
		    (pathfinder.end.gameObject.transform.position - lookaxis.transform.position).sqrMagnitude < minDistanceToEnd) {
			
			List<waypointNode> points = GameObject.Find("levelmaker").gameObject.GetComponent<pathfindingScript>().points;
			pathfinder.checkPathsForTraps = avoidTraps;
			pathfinder.Begin(walktest.closestWalkableNode(),
			                 points[Random.Range(0, points.Count)],
			                 false);
		}
	}
	
	protected bool walkToAmbushPoint() {
		
		// Squared threshold: size*size*4 means within 2*size. For example, size 0.5 gives 1, which
		// is within 1 unit.
		float minDistanceToEnd = walktest.size * walktest.size * 4f;
		if (pathfinder.start != null) {
			if ((pathfinder.end.gameObject.transform.position - lookaxis.transform.position).sqrMagnitude < minDistanceToEnd) {
				// Claims the node; the ambush search below only picks nodes that are free or
				// claimed by this creature.
				pathfinder.end.occupied = gameObject;
				return true;
			}
		}
		
		
		// Picks a new ambush point when there is no path, the search failed, or another creature
		// claimed the target.
		if (pathfinder.failed || pathfinder.start == null ||
		    (pathfinder.end.occupied != null && pathfinder.end.occupied != gameObject)) {
			
			List<waypointNode> points = GameObject.Find("levelmaker").gameObject.GetComponent<pathfindingScript>().ambushPoints.FindAll(i => i.occupied == null || i.occupied == gameObject);
			pathfinder.checkPathsForTraps = avoidTraps;

			// Falls back to random wandering when other creatures hold every ambush point.
			if (points.Count < 1) wanderRandomly();
			else {
				waypointNode target = points[Random.Range(0, points.Count)];
				pathfinder.Begin(walktest.closestWalkableNode(), target, false);
			}
		}
		// Returns true only on arrival at the claimed end, and false while travelling or
		// replanning.
		return false;
	}
	
	
	protected void wanderTo(Transform t, bool checkPathForDynamics = false) {
		wanderTo(t.position + new Vector3(0f, 0.1f, 0f), checkPathForDynamics); // 0.1m hack to prevent stallouts if the waypoint is too close to a wall
	}
	
	/// <summary>
	/// Begins a search only when no path is active, so calling this every frame does not restart a
	/// path in progress.
	/// </summary>
	protected void wanderTo(Vector3 t, bool checkPathForDynamics = false) {
		if (pathfinder.start == null) {
			pathfinder.checkPathsForTraps = avoidTraps;
			pathfinder.Begin(walktest.closestWalkableNode(),
			                 walktest.closestWalkableOrVisibleNodeTo(t), checkPathForDynamics);
		}
	}
	
	protected void pathfind() {
		
		nodeSwapTimer += Time.deltaTime;
		
		if (pathfinder.pathFound) {
			
			
			// adjust destination
			if (pathfinder.path.Count < 1) destination = pathfinder.start.gameObject.transform.position;
			else destination = pathfinder.path[pathfinder.position].node.gameObject.transform.position;
			
			
			// advanced to next node if next node is walkable
			if (pathfinder.position + 1 < pathfinder.path.Count) {
				bool nextNodeIsWalkable = walktest.canWalkToThrough(pathfinder.path[pathfinder.position + 1].node, layers.ALLOBSTRUCTIONS());
				// distanceToDestination comes from the previous call; it is recomputed at the end
				// of this method.
				bool closeEnough = distanceToDestination < 0.5f; // only swap if we're really close to node
				if (nextNodeIsWalkable || closeEnough) {
					// Advances only once more than 0.5 s have passed since the last back-step or
					// restart.
					if (nodeSwapTimer > 0.5f) pathfinder.position++;
					
					
				}
			}

			int mask = layers.ALLOBSTRUCTIONS();
			// With avoidTraps, traps count as blocking too.
			if (avoidTraps) mask = layers.ALLOBSTRUCTIONSANDTRAPS();
			// if not walkable, go back a node
			if (!walktest.canWalkToThrough(pathfinder.path[pathfinder.position].node, mask)) {
				Collider problem = walktest.collider;

				// A second test against static geometry alone tells a permanent block apart from a
				// dynamic one.
				if (!walktest.canWalkToThrough(pathfinder.path[pathfinder.position].node, layers.STATICCOLLIDERS())) {
					// a static piece of geometry is blocking this node!
					// pathfind to next node backwards
					if (pathfinder.position > 0) {
						pathfinder.position--;
						nodeSwapTimer = 0f;
					}
					// we can't move backwards! try re-starting pathfinder a the closestWalkableNode
					else if (nodeSwapTimer > 0.5f) {
						nodeSwapTimer = 0f;
						
						waypointNode newStart = walktest.closestWalkableNode();
						if (newStart != null ) pathfinder.Begin(newStart, pathfinder.end);
						else {
							if (debug) Debug.Log("no nodes available for pathing");
						}
					}
				} else if (nodeSwapTimer > 2f && problem != null && problem.gameObject != null) {

					// a dynamic object is blocking this node
					// re-pathfind if it will still be there when we get there
					
					nodeSwapTimer = 0f;
					
					Vector3 problemVelocity = Vector3.zero;
					
					Rigidbody problemRigidbody = problem.attachedRigidbody;
					CharacterController problemController = problem.gameObject.GetComponent<CharacterController>();
					
					if (problemRigidbody != null) {
						problemVelocity = problemRigidbody.velocity;
					} else if (problemController != null) {
						problemVelocity = problemController.velocity;
					} else {
						Debug.Log("WARNING: path blocked by mystery dynamic object " +problem.gameObject.name);
					}
					
					// Gives the angle in degrees between this creature's velocity and the
					// blocker's. Opposite directions give a dot of -1, acos of pi, and 180
					// degrees.
					float angle = (Mathf.Acos(Vector3.Dot(controller.velocity.normalized, problemVelocity.normalized)) / (3.14159f)) * 180f;
					
					// A squared speed under 0.1 means moving slower than about 0.32 units per
					// second.
					if (problemVelocity.sqrMagnitude < 0.1) {
						// if the object is not moving, always re-path
						pathfinder.Begin(walktest.closestWalkableNode(), pathfinder.end, true);
					} else if (Mathf.Abs(angle) > 150f) {
						pathfinder.Begin(walktest.closestWalkableNode(), pathfinder.end, true);
					}
				}
			}
		}
		// Stored for the closeEnough test on the next call.
		distanceToDestination = (destination - lookaxis.transform.position).magnitude;
	}
}
