using UnityEngine;

/// <summary>
/// Marks a waypoint as an ambush point; its rotation is the facing of a monster lying in wait. It is
/// not a waypointNode: pathfindingScript adds that beside it.
/// </summary>
public class ambushNode : MonoBehaviour {

	/// <summary>
	/// True when the start of the floor can't reach this point. Only meaningful once
	/// pathfindingScript.markNodesConnectedToStart has run.
	/// </summary>
	public bool isInvalid() {
		return !GetComponent<waypointNode>().connectedToStart;
	}
}
