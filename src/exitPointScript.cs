/*
 * Shows doNotSpawnIfPlayerWithin as a yellow circle in local space while selected in the editor.
 */
using UnityEngine;

public class exitPointScript : MonoBehaviour {
	public float doNotSpawnIfPlayerWithin;
	
	
	void OnDrawGizmosSelected(){
		Gizmos.matrix=transform.localToWorldMatrix;
		Gizmos.color=Color.yellow;
		QuaroraGizmos.DrawCircle(doNotSpawnIfPlayerWithin,32);
	}
}
