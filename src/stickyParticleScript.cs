/*
 * Moves one particle by its own velocity and force each physics step, and sticks it to, and
 * parents it under, the first collider its path crosses.
 */
using UnityEngine;

public class stickyParticleScript : MonoBehaviour {
	
	public Vector3 velocity;
	public Vector3 force;
	public bool stuck;
	public bool off;
	isFlammableScript flammable;
	public float aliveTimer;
	public float stuckTimer;
	public Vector3 worldPosition = new Vector3(0,0,0);
	
	// Use this for initialization
	void Start () {
		flammable = GetComponent<isFlammableScript>();
		if (worldPosition == Vector3.zero)
			worldPosition = transform.position;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		Process ();
	}
	
	public void Process()
	{
		if (flammable)
			flammable.isWhiteHot = !stuck && !off;
		
		if (stuck || off)
		{
			// Only flying particles build aliveTimer and only stuck ones build stuckTimer; the
			// spray uses these for its kill timers.
			aliveTimer = 0.0f;
			if (stuck)
				stuckTimer = stuckTimer + Time.deltaTime;
			return;
		}
		stuckTimer = 0.0f;
		aliveTimer = aliveTimer + Time.deltaTime;
		
		RaycastHit hit;
		if (Physics.Linecast(transform.position, transform.position + velocity * Time.deltaTime, out hit, layers.COLLIDERS()))
		{
			transform.parent = hit.collider.transform;
			stuck = true;
		}
		else
		{
			// Position is integrated in worldPosition and written out, so moving the parent does
			// not carry a flying particle along.
			worldPosition += velocity * Time.deltaTime;
			transform.position = worldPosition;
			velocity += force * Time.deltaTime;
		}
	}
}
