using UnityEngine;

public class lodgedWeaponHandlerScript : MonoBehaviour {

public itemScript itemscript;
public attackZoneScript attackZone;

private float stickyTimer;

// Use this for initialization
void Start () {
}

// Update is called once per frame
void Update () {
	if(attackZone.isCurrentlyStuck) { //weapon was thrown and lodged in the wall
		itemscript.cannotBePickedUp = true;
		// A lodged weapon cannot be picked up for its first 3 seconds in the wall.
		stickyTimer += Time.deltaTime;
		if(stickyTimer > 3) {
			itemscript.cannotBePickedUp = false;
		}
	} else {
		stickyTimer = 0;
	}
	
	// Being held while still marked stuck means it was pulled out, so it is released from the
	// wall.
	if(itemscript.attached && attackZone.isCurrentlyStuck) { //weapon has been plucked out of the wall after its been lodged in
		attackZone.Unstick();
	}
}
}
