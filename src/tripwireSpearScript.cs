/*
 * A tripwire that fires spears from both ends. Its own InitializeWire replaces the base one: it
 * tries 36 headings ten degrees apart and keeps the heading with the shortest span whose wall hits
 * pass an angle test. It then places the wire there with a 5-unit maximum length. Start adds four
 * spears, two per end at heights 0.9 and 0.4, each pointing along the wire. Update extends the
 * spears when something is caught and they are retracted, retracts them after five seconds, and
 * waits for the wire to clear before firing again.
 */
using UnityEngine;
using System.Collections.Generic;

public class tripwireSpearScript : tripwireScript {
	
	List<spearScript> spears;
	float spearTimer;
	bool waitForClear;
	bool extended;


	// Use this for initialization
	void Start () {
		
		InitializeWire();
		
		spears = new List<spearScript>();
		spears.Add(addSpear(startpoint + Vector3.up*0.9f, transform.rotation*Quaternion.Euler(new Vector3(0,0,-90)), length/2));
		spears.Add(addSpear(endpoint + Vector3.up*0.9f, transform.rotation * Quaternion.Euler(new Vector3(0,0,90)), length/2));
		spears.Add(addSpear(startpoint + Vector3.up*0.4f, transform.rotation*Quaternion.Euler(new Vector3(0,0,-90)), length/2));
		spears.Add(addSpear(endpoint + Vector3.up*0.4f, transform.rotation * Quaternion.Euler(new Vector3(0,0,90)), length/2));
		
	}
	
	
	/// <summary>
	/// Hides the base method through new, so the call in Start reaches this version.
	/// </summary>
	protected new void InitializeWire () {
		
		trapZone = transform.FindChild("trapzone").gameObject;	
		
		
		float bestAngle = 0;
		float bestLength = 9999;
		
		for(float angle = 0; angle < 360; angle += 10){
			
			transform.rotation = Quaternion.identity;
			transform.RotateAround(Vector3.up, angle);
			
			startpoint = Vector3.zero;
			endpoint = Vector3.zero;
			
			RaycastHit hit;
			bool gotIt = Physics.Raycast (transform.position, transform.rotation*Vector3.left*100, out hit, 100, layers.STATICCOLLIDERS());
			if(gotIt){
				startpoint = hit.point; 	
			}
			
			// A start hit whose surface normal is more than 45 degrees from the direction back to
			// the object is rejected by zeroing startpoint.
			if(Vector3.Angle (hit.normal, (transform.position - startpoint).normalized) > 45){
				startpoint = Vector3.zero;
			}
			
			gotIt = Physics.Raycast (transform.position, transform.rotation*Vector3.right*100, out hit, 100, layers.STATICCOLLIDERS());
			
			if(gotIt){
				endpoint = hit.point;
			}
			
			if(Vector3.Angle (hit.normal, (startpoint - endpoint).normalized) > 45){
				endpoint = Vector3.zero;
			}
			
			length = (startpoint - endpoint).magnitude - 0.2f;
			
			
			// Vector3.zero marks a rejected or missing hit, so headings with either endpoint at
			// zero never win; if none qualify, bestAngle stays 0.
			if(length < bestLength && startpoint != Vector3.zero && endpoint != Vector3.zero){
				bestAngle = angle;
				bestLength = length;
			}
			
		}
		
		transform.rotation = Quaternion.identity;
		transform.RotateAround(Vector3.up, bestAngle);
		
		startpoint = Vector3.zero;
		endpoint = Vector3.zero;
		RaycastHit wallHit;
		bool foundWall = Physics.Raycast (transform.position, transform.rotation*Vector3.left*100, out wallHit, 100, layers.STATICCOLLIDERS());
		if(foundWall){
			startpoint = wallHit.point;
		}
		
		foundWall = Physics.Raycast (transform.position, transform.rotation*Vector3.right*100, out wallHit, 100, layers.STATICCOLLIDERS());
		
		if(foundWall){
			endpoint = wallHit.point;
		}
		
		length = (startpoint - endpoint).magnitude - 0.2f;
		
		
		trapZone.transform.localScale = new Vector3(length, 2, 0.5f);
		trapZone.transform.position = (startpoint + endpoint)/2;
		
		
		
		startpoint += transform.rotation * new Vector3(0.1f, 0, 0);
		endpoint += transform.rotation * new Vector3(-0.1f, 0, 0);
		
		RaycastHit hit2;
		if( length > 5 || 
		   length < 0.5f || 
		   (startpoint - endpoint).sqrMagnitude < 0.5f ||
		   Physics.Raycast (startpoint, endpoint-startpoint, out hit2, (endpoint-startpoint).magnitude, layers.COLLIDERS())){
			disabled = true;
			Destroy (gameObject);
		}
		
		startObj = makeMesh(length/2, startpoint, endpoint);
		endObj = makeMesh(length/2, endpoint, startpoint);
		
	}
	
	spearScript addSpear(Vector3 position, Quaternion rotation, float len){
		
		Vector3 checkPos = position;
		RaycastHit hit;
		// Moves the spear along the rotation's down axis to 0.07 beyond the static surface it hits
		// within 10 units.
		if(Physics.Raycast (position, rotation * Vector3.down, out hit, 10, layers.STATICCOLLIDERS())){
			checkPos = hit.point + rotation * Vector3.down * 0.07f;
		}
		
		GameObject spearObj = Instantiate(virtualResources.Instance.Load("trap_prefabs/spear"), checkPos, rotation) as GameObject;
		spearObj.transform.parent = transform;
		// Example: a 2.8 wire passes len 1.4, giving a spearLength of about 0.61.
		spearObj.GetComponent<spearScript>().spearLength = len/2.3f;
		return spearObj.GetComponent<spearScript>();
		
	}
	
	// Update is called once per frame
	void Update () {	
		
		if(extended)spearTimer += Time.deltaTime;
		if(startObj && endObj)UpdateWire();
		
		if(spears[0].isFullyRetracted){
			SoundScript.getAttached("RETRACT", gameObject).Stop();
		}
		
		
		// waitForClear blocks a second extension while the same catch persists; it resets only
		// when the spears are not extended and nothing is caught.
		if(stuckObj && !extended && !waitForClear && spears[0].isFullyRetracted){
			Extend();
			extended = true;
			waitForClear = true;
		}else if(!extended && !stuckObj){
			waitForClear = false;
		}else if(extended && spearTimer > 5){
			spearTimer = 0;
			Retract();
			extended = false;
		}
		
	}
	
	void Extend(){
		SoundScript.triggerAttached("EXTEND", gameObject);
		foreach(spearScript spear in spears){
			spear.extend (0.001f);
		}
	}
	
	void Retract(){
		SoundScript.triggerAttached ("RETRACT", gameObject);
		foreach(spearScript spear in spears){
			spear.retract(2f);
		}
	}

}
