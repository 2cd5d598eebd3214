/*
 * A tripwire variant that drops a pot onto the ground under a random point along the wire and
 * turns it into a bomb. During the first five seconds the trap removes itself if something is
 * caught or the pot moves more than one unit. After that, the same conditions light a fuse. Two
 * seconds later the pot explodes and the trap's parts are destroyed.
 */
using UnityEngine;

public class tripwireBombScript : tripwireScript {

	GameObject pot;
	Vector3 potPosition;
	bool exploded;
	float startTimer;
	float bombTimer = -1;

	
	// Use this for initialization
	new void Start () {
		pot = transform.FindChild("pot").gameObject;	
		float potDist = Random.Range (0.2f, 0.8f);
		
		base.InitializeWire ();
		
		RaycastHit hit;
		if(Physics.Raycast (startpoint + (endpoint - startpoint)*potDist, Vector3.down, out hit, 10, layers.STATICCOLLIDERS())){
			potPosition = hit.point;
			pot.transform.position = hit.point;
		}

	}
	
	// Update is called once per frame
	void Update () {
		
		if(!pot)return;
		
		startTimer += Time.deltaTime;
		if(startTimer < 5){
			if(stuckObj || (potPosition - pot.transform.position).sqrMagnitude > 1){
				Destroy(gameObject);
			}
		}
		
		if(startObj && endObj)UpdateWire();

		if(bombTimer >= 0)bombTimer += Time.deltaTime;

		if(bombTimer <= 0 && startTimer > 5 && !exploded){
			if(stuckObj || (potPosition - pot.transform.position).sqrMagnitude > 1){
				trapZone.GetComponent<Collider>().enabled = false;
				// Starting at deltaTime rather than zero keeps the timer above zero, so the fuse
				// is not relit on the next frame.
				bombTimer = Time.deltaTime;
				GameObject fuse = Instantiate(virtualResources.Instance.Load("effect_prefabs/fuse"), pot.transform.Find("fusepoint").position, Quaternion.identity) as GameObject;
				fuse.transform.parent = pot.transform;
				pot.GetComponent<playerTriggeredScript>().awaitingTriggering = false;
			}		
		}

		if(bombTimer > 2){
			BlowUp();
			bombTimer = -1;
			exploded = true;
		}

	}

	void BlowUp(){
		Instantiate (virtualResources.Instance.Load("effect_prefabs/explosion_bigdeadly"), pot.transform.position, Quaternion.identity);
		Destroy (pot.gameObject);
		Destroy (startObj);
		Destroy (endObj);
		Destroy (GetComponent<saveItemScript>());
		Destroy (trapZone);
		if(pathNode)pathNode.GetComponent<waypointNode>().trapped = false;
	}

}
