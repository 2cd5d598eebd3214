/*
 * A sticky web tripwire with a random tilt that holds what it catches. Creatures flagged to ignore
 * webs are released. A caught character controller is pulled back toward its position when caught,
 * and the web destroys itself after removeAfter seconds. Other caught objects get a force pulling
 * them back toward where they were caught.
 */
using UnityEngine;

public class tripwireWebScript : tripwireScript {

	GameObject focus;

	protected float removeAfter = 4f;

	// Use this for initialization
	void Start () {

		maxAngle = 45;
		InitializeWire();
		sticky = true;
		focus = transform.Find("focus").gameObject;
	}

	
	// Update is called once per frame
	void Update () {

		UpdateWire();
		focus.transform.position = transform.position;
		if(stuckObj == null){
			focus.GetComponent<playerTriggeredScript>().awaitingTriggering = true;
		}
		else if(stuckObj.GetComponent<whenStruckScript>().creature && stuckObj.GetComponent<whenStruckScript>().creature.ignoreWebs){
			detach();
		}
		else{

			focus.GetComponent<playerTriggeredScript>().awaitingTriggering = false;

			if(stuckController){
				stuckController.SimpleMove((stuckControllerOrigin - stuckController.transform.position)/2);
				removeAfter -= Time.deltaTime;
				if(removeAfter < 0){
					Destroy (gameObject);	
				}

			}else{

				Vector3 diff;
				diff = new Vector3();
				// Example: an object moved +3 on x squares to 9, loses the 1 dead zone to give 8,
				// then is negated to push back toward the origin; moves of 1 or less give no
				// force.
				diff.x = Mathf.Pow(stuckObjOrigin.x - stuckObj.transform.position.x, 2);
				diff.y = Mathf.Pow(stuckObjOrigin.y - stuckObj.transform.position.y, 2);
				diff.z = Mathf.Pow(stuckObjOrigin.z - stuckObj.transform.position.z, 2);
				float min = 1;
				if(diff.x > min){diff.x -= min;}else{diff.x = 0;}
				if(diff.y > min){diff.y -= min;}else{diff.y = 0;}
				if(diff.z > min){diff.z -= min;}else{diff.z = 0;}
				if(stuckObjOrigin.x - stuckObj.transform.position.x < 0){ diff.x = -diff.x;}
				if(stuckObjOrigin.y - stuckObj.transform.position.y < 0){ diff.y = -diff.y;} 
				if(stuckObjOrigin.z - stuckObj.transform.position.z < 0){ diff.z = -diff.z;}
				stuckObj.GetComponent<Collider>().attachedRigidbody.AddForce(diff);

			}
		}
	}
}
