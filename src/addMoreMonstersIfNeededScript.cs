/*
 * Keeps the level populated: each frame it compares gameData's alive-creature count with the last
 * frame's, and after a drop spawns one grunt at the up-stairs floor point unless a player is
 * within the exit's no-spawn radius.
 */
using UnityEngine;

public class addMoreMonstersIfNeededScript : MonoBehaviour {

	private int lastFrameAliveCreatures;

	// Update is called once per frame
	void Update () {
	if(lastFrameAliveCreatures != gameData.Instance.aliveCreatures){
			Debug.Log(gameData.Instance.aliveCreatures + " creatures left in level (from " + lastFrameAliveCreatures + ")");
			if(lastFrameAliveCreatures > gameData.Instance.aliveCreatures && gameData.Instance.playerList != null){
				waypointNode upStairs = GetComponent<pathfindingScript>().wayUpNode;
				bool spawnIsEmpty = true;
				foreach(GameObject play in gameData.Instance.playerList){
					if(play != null){
						// Squared distances are compared, so the radius is squared instead of
						// taking a square root per player.
						if((play.transform.position - upStairs.floor).sqrMagnitude < 
							Mathf.Pow(upStairs.GetComponent<exitPointScript>().doNotSpawnIfPlayerWithin,2)){
							spawnIsEmpty = false;
							break;
						}
					}
				}
				if(spawnIsEmpty){
					Debug.Log("adding " + gameData.Instance.currentGrunt);
					// Counting the grunt before lastFrameAliveCreatures is stored means a drop
					// from 5 to 3 spawns one grunt, leaves 4, and causes no spawn next frame.
					gameData.Instance.aliveCreatures++;
					creatureFactory.addGrunt(GetComponent<pathfindingScript>().wayUpNode.floor + Vector3.up*0.1f);
				}
			}
		}
		lastFrameAliveCreatures = gameData.Instance.aliveCreatures;
	}
}
