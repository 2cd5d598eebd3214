/*
 * Detects melee hits for a creature's attack zone, both from trigger contacts and from a swept
 * blade. The blade remembers where evenly spaced points along its start–end line were on the
 * previous call and raycasts from each point's new position back to its old one, so a fast swing
 * still registers colliders it passed through between frames. Update sends every collider the
 * blade hits into OnTriggerEnter, or the collider a bodyPartIsNowElsewhereScript points to
 * instead. OnTriggerEnter applies damage through the target creature's impact and may pin the zone
 * to the struck body with a FixedJoint, which Unstick or the stick timer later removes.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class attackZoneBlade
{
	public bool enabled;

	public bool debug;

	public GameObject start;
	public GameObject end;

	/// <summary>
	/// Holds slices+2 points from the previous raycastAll call: start at index 0, end at the last
	/// index, and interior points between them. When it is null, the next call seeds it with the
	/// current positions, so that call's rays have zero length.
	/// </summary>
	private Vector3[] lastPositions; // null means not active!

	/// <summary>
	/// Divided by 100 in raycastAll to give the spacing between interior sample points.
	/// </summary>
	public float raycastGapCm = 5;

	public void setInactive()
	{
		lastPositions = null;
	}

	public HashSet<Collider> raycastAll ()
	{

		if ((start == null) || (end == null)) return null;

		if (lastPositions != null)
		{
			float maxdist_start = (start.transform.position - lastPositions[0]).sqrMagnitude;
			float maxdist_end = (end.transform.position - lastPositions[lastPositions.Length-1]).sqrMagnitude;

			// If both ends moved less than 0.01 (squared 0.0001) since the last sweep, nothing is
			// cast, null is returned and lastPositions keeps the older positions.
			if ((maxdist_start < 0.0001f) && (maxdist_end < 0.0001f)) return null;
		}

		HashSet<Collider> output = new HashSet<Collider>();

		float totaldistance = (start.transform.position - end.transform.position).magnitude;



		// Example: a blade of length 0.52 with the default gap gives floor(0.52 / 0.05) = 10
		// interior points, so 12 stored positions.
		int slices = Mathf.FloorToInt(totaldistance / (raycastGapCm / 100.0f));

		if (lastPositions == null)
		{
			lastPositions = updateSlicePositions(slices);
		}

		// When the blade length changes the point count, old positions are copied by index into
		// the new array. Slots beyond the old length keep their current positions, so their rays
		// are zero-length this frame.
		if (lastPositions.Length != slices + 2)
		{
			// count has changed

			Vector3[] newPositions = updateSlicePositions(slices);

			for (int i = 0; i < Mathf.Min(newPositions.Length, lastPositions.Length); i++)
			{
				newPositions[i] = lastPositions[i];
			}

			lastPositions = newPositions;
		}

		output.UnionWith(raycastSegment(start.transform.position, lastPositions[0]));
		output.UnionWith(raycastSegment(end.transform.position, lastPositions[1 + slices])); 

		for (int s = 0; s < slices; s++)
		{
			// This uses the same weighting as updateSlicePositions, so slot 1+s pairs with the
			// point stored there on the last call. With 2 slices, f is 1/3 and 2/3, which puts s=0
			// two thirds of the way toward end.
			float f = (s + 1.0f) / (slices + 1.0f);

			Vector3 pos = start.transform.position * f + end.transform.position * (1.0f - f);

			output.UnionWith(raycastSegment(pos, lastPositions[1 + s]));
		}

		lastPositions =  updateSlicePositions(slices);

		return output;


	}

	/// <summary>
	/// Casts both ways because a ray that starts inside a collider does not hit it. The two
	/// directions together catch colliders that either end point sits in. The line is drawn red
	/// when either direction hits more than one collider.
	/// </summary>
	private HashSet<Collider> raycastSegment(Vector3 start, Vector3 end)
	{
		HashSet<Collider> output = new HashSet<Collider>();

		RaycastHit[] directhits = Physics.RaycastAll(start, end-start, (end - start).magnitude, layers.COLLIDERS());

		foreach (RaycastHit hit in directhits)
		{
			output.Add(hit.collider);
		}

		RaycastHit[] reversehits = Physics.RaycastAll(end, start-end, (end - start).magnitude, layers.COLLIDERS());

		foreach (RaycastHit hit in reversehits)
		{
			output.Add(hit.collider);
		}

		if ((directhits.Length > 1) || (reversehits.Length>1))
		{
			Debug.DrawLine(start, end, Color.red);
		}
		else
		{
			Debug.DrawLine(start, end, Color.blue);
		}

		return output;
	}

	private Vector3[] updateSlicePositions(int slices)
	{
		Vector3[] output = new Vector3[slices + 2]; // don't forget to simulate the edges aswell!

		output[0] = start.transform.position;

		for (int s = 0; s < slices; s++)
		{
			float f = (s + 1.0f) / (slices + 1.0f);
			
			Vector3 pos = start.transform.position * f + end.transform.position * (1.0f - f);

			output[1 + s] = pos;
		}

		output[1 + slices] = end.transform.position;

		return output;
	}

}


public class attackZoneScript : MonoBehaviour
{



	public basicCreatureScript creatureScript;

	public bool attacking;
	public float chopWidth;

	public bool CollapseOnSolidImpact = true;

	public bool getsStuck;
	public float stickToTime = 0.2f;
	public bool isCurrentlyStuck;


	public bool doesNotHitRagdolls;

	public string damageSource;



	public attackZoneBlade blade;

	Collider stuck;
	FixedJoint link;
	float stucktimer;

	void Start ()
	{
		attacking = false;
	}

	/// <summary>
	/// Projects vPoint onto the segment and clamps the result to its ends. Example: A=(0,0,0),
	/// B=(0,0,2), P=(1,0,3) gives t=3, which is at least d=2, so B is returned.
	/// </summary>
	Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint) {
		var vVector1 = vPoint - vA;
		var vVector2 = (vB - vA).normalized;
		
		var d = Vector3.Distance(vA, vB);
		var t = Vector3.Dot(vVector2, vVector1);
		
		if (t <= 0)
			return vA;
		
		if (t >= d)
			return vB;
		
		var vVector3 = vVector2 * t;
		
		var vClosestPoint = vA + vVector3;
		
		return vClosestPoint;
	}

	void OnTriggerEnter(Collider c)
	{
		if ((attacking) && (creatureScript!=null)&&(!isCurrentlyStuck))
		{

			// Shifts the layer index into a bit and tests it against the combined mask. Hitting
			// static or big dynamic scenery can throw the attacker itself into ragdoll.
			if (((1<<c.gameObject.layer)&(layers.STATICCOLLIDERS()|layers.BIGDYNAMICCOLLIDERS())) !=0)
			{
				if (CollapseOnSolidImpact) creatureScript.enableRagDoll();
			}
			
			creaturePartScript part = c.gameObject.GetComponent<creaturePartScript>();
			
			// Parts of the attacking creature are never hit.
			if ((part != null)
			    && (part.creature.gameObject != creatureScript.gameObject))
			{
				bool hitsPart = true;
				
				if ((doesNotHitRagdolls)&&(part.creature.isRagDolling))
				{
					hitsPart=false;
				}
				
				
				
				bool cutOff = false;
				
				if (hitsPart)
				{

					cutOff = part.creature.impact (c, creatureScript.gameObject.transform.rotation*Vector3.forward*10.0f,chopWidth,
					                               transform.position,damageSource);
				}


				// The contact is recorded and the stick timer restarted even when hitsPart is
				// false.
				stuck=c;
				stucktimer = stickToTime;


				// The zone sticks only when impact reports no cut-off. It then drops the
				// right-hand item and shifts itself so the blade's closest point lands on the
				// struck body's centre of mass before jointing to it.
				if ((!cutOff)&&(getsStuck)&&(!isCurrentlyStuck))
				{
					if (link!=null)
					{
						Unstick();
					}

					isCurrentlyStuck=true;
				
					creatureScript.inventory.dropRightItem(inventoryManager.SMALL_DROP_FORCE);

					Vector3 nearest = c.transform.TransformPoint(c.attachedRigidbody.centerOfMass);
					Vector3 arm = ClosestPointOnLine(blade.start.transform.position,blade.end.transform.position, nearest);

					Debug.DrawLine(nearest, arm,Color.green);

					transform.position += nearest - arm;

					link = gameObject.AddComponent<FixedJoint>();
					
					link.connectedBody = c.GetComponent<Rigidbody>();
					
					link.anchor = nearest;

				}
				else
				if (link==null)
				{
					// Otherwise a temporary joint ties this object's rigidbody, or failing that
					// the parent's, to the struck body. Update destroys it once the stick timer
					// runs out or attacking stops.
					if (GetComponent<Rigidbody>())
					{
						link = gameObject.AddComponent<FixedJoint>();
					}
					else
					if (transform.parent.GetComponent<Rigidbody>())
					{
						link = transform.parent.gameObject.AddComponent<FixedJoint>();
					}
					

					if (link!=null)
						{
							link.connectedBody = c.GetComponent<Rigidbody>();
						}
				}
			}
		}


	}



	void OnDrawGizmosSelected()
	{
		if ((blade.start!=null)&&(blade.end!=null))
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(blade.start.transform.position,blade.end.transform.position);

		}
	}


	/// <summary>
	/// Removes the tracked joint, or any FixedJoint on this object if none is tracked, and clears
	/// every stuck field.
	/// </summary>
	public void Unstick()
	{
		if (link!=null) Destroy(link);
		else
		if (GetComponent<FixedJoint>()) Destroy(GetComponent<FixedJoint>());

		stuck=null;
		link=null;
		stucktimer=0;
		isCurrentlyStuck=false;
	}

	void Update()
	{
		// Resetting the blade while idle keeps the next attack from sweeping from stale positions
		// left over from the previous swing.
		if ((!attacking)&&(blade.enabled))
		{
			blade.setInactive();
		}

		if ((getsStuck)&&(isCurrentlyStuck))
		{
			// If the joint or its connected body has been destroyed, the stuck state is cleared.
			if ((link==null)||(link.connectedBody==null)) Unstick();
		}

		if (!isCurrentlyStuck)
		{
			// The timer counts down only while attacking. Once it runs out, or attacking stops,
			// the temporary joint is destroyed at once.
			if ((stucktimer>0) && (attacking))
			{
				stucktimer-=Time.deltaTime;
			}
			else
			{
				if (link!=null)
				{
					DestroyImmediate(link);
					stuck=null;
					link=null;
					stucktimer=0;
				}
			}
			

			if ((blade.enabled) && (attacking))
			{

				HashSet<Collider> hits = blade.raycastAll();

				if (hits!=null) {


					foreach (Collider hit in hits)
					{
						bodyPartIsNowElsewhereScript e = hit.GetComponent<bodyPartIsNowElsewhereScript>();
						
						if ((e)&&(e.location!=null)&&(e.location.GetComponent<Collider>()))
						{


							// This is rechecked on every hit because OnTriggerEnter can set
							// isCurrentlyStuck partway through the loop, which stops the remaining
							// hits this frame.
							if (!isCurrentlyStuck) OnTriggerEnter(e.location.GetComponent<Collider>());
						}
						else
						{

							if (!isCurrentlyStuck) OnTriggerEnter(hit);
						}
					}
				}



			}
		}



		
	}
}
