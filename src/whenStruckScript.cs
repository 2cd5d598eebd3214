/*
 * Spreads strike handling over a hierarchy. Start on a hand-placed script adds a copy to each
 * descendant that has a Collider and no script, and points each copy at itself as root. Collisions
 * and strikeRay hits spawn impact effects and turn on physics through the root's
 * enablePhysicsWhenStruckScript. They then either hand the hit to the root's basicCreatureScript
 * or push the nearest Rigidbody. strikeRay is the static entry for traced strikes and handles hits
 * from nearest to farthest.
 */
using UnityEngine;
using System.Collections.Generic;

public class whenStruckScript : MonoBehaviour {

	public GameObject genericStrikeFX;
	public GameObject brutalStrikeFX;
	/// <summary>
	/// The script whose enablePhysicsWhenStruckScript, triggerSoundOnImpact and basicCreatureScript
	/// stand for the whole hierarchy; scripts added by attachToChildren point here.
	/// </summary>
	public whenStruckScript rootScript;
	[System.NonSerialized]
	public basicCreatureScript creature;
	/// <summary>
	/// Only the root's value is read: when set, an impact faster than 0.3 sets its shortNoise to 3.
	/// </summary>
	[System.NonSerialized]
	public interestingObjectAutomationScript triggerSoundOnImpact;
	List<GameObject> currentParticleEffects;

	/// <summary>
	/// Passed as impactSpeed by genericStrike and strikeRay. The value 1 is above the 0.3 cutoff
	/// and below 10, so those effects always spawn, at volume 0.01 with non-sound children removed.
	/// </summary>
	private static float ALWAYS_GENERATE_PARTICLES=1f;
		
	/// <summary>
	/// Set true on scripts added by attachToChildren so their own Start does not walk the hierarchy
	/// again.
	/// </summary>
	private bool initialized=false;

	// Until Start walks the hierarchy, a script with no root stands as its own, so a strike can reach it.
	void Awake () {
		if (!rootScript) rootScript=this;
	}

	// Use this for initialization
	void Start () {
		// A hand-placed script becomes root of its subtree here. Hand-placed scripts lower down
		// are not entered by this walk and become roots of their own subtrees in their own Start.
		if (!initialized) attachToChildren(this.gameObject,this);
		initialized=true;
		 creature = null;
		if (rootScript) creature = rootScript.GetComponent<basicCreatureScript> ();
		else
			creature = GetComponent<basicCreatureScript> ();
	}

	/// <summary>
	/// Starts at 0, so collisions are ignored for the first 3 seconds. Each handled collision sets
	/// it to 2.8, so the next is accepted about 0.2 seconds later.
	/// </summary>
	float timer=0;
	void Update() {
		timer+=Time.deltaTime;
	}

	/// <summary>
	/// Points every whenStruckScript on this object and its descendants, hand-placed ones included,
	/// at this script.
	/// </summary>
	public void MakeMeRoot() {
		whenStruckScript[] children = GetComponentsInChildren<whenStruckScript>();
		foreach (whenStruckScript child in children) {
			child.rootScript=this;
		}
	}

	void copySettings(whenStruckScript from) {
		genericStrikeFX=from.genericStrikeFX;
		brutalStrikeFX=from.brutalStrikeFX;
	}
	
	/// <summary>
	/// Always turns on physics through the root, even when no effect spawns. Returns the spawned
	/// effect, or null when impactSpeed is 0.3 or less or effect is null.
	/// </summary>
	GameObject strikeEffect(GameObject effect, Vector3 hit_position, Quaternion hitrotation, float impactSpeed) {

		if (rootScript.GetComponent<enablePhysicsWhenStruckScript>())
			rootScript.GetComponent<enablePhysicsWhenStruckScript>().enablePhysics(Vector3.zero);

		if (impactSpeed>0.3f && effect!=null) {
			if (rootScript.triggerSoundOnImpact) {
				rootScript.triggerSoundOnImpact.shortNoise=3;
			}
			GameObject particle = Instantiate(effect, hit_position, hitrotation) as GameObject;
			// Below speed 10 the effect's volume scales with speed (5 gives 0.05), and each direct
			// child without a SoundScript is destroyed, leaving only sound. From 10 up the full
			// effect is kept.
			if (impactSpeed<10f) {
				particle.AddComponent<adjustableVolumeScript>();
				particle.GetComponent<adjustableVolumeScript>().globalVolume=0.01f*impactSpeed;
				for (int k=0; k<particle.transform.childCount; k++) {
					if (!particle.transform.GetChild(k).GetComponent<SoundScript>()) Destroy(particle.transform.GetChild(k).gameObject);					
				}
			}
			return particle;
		}
		return null;
	}


	/// <summary>
	/// A kinematic Rigidbody on either side produces no effect and leaves the timer unchanged.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		if (timer>3f) {
			if (collision.rigidbody && collision.rigidbody.isKinematic) {
			} else {
				if (GetComponent<Rigidbody>() && GetComponent<Rigidbody>().isKinematic) {
				} else {
					timer=2.8f;
					Vector3 position = collision.contacts[0].point;
					float force=collision.relativeVelocity.magnitude;
					// The relative collision speed serves as impactSpeed, so only contacts faster
					// than 0.3 spawn the effect. The effect is turned 180 degrees about this
					// object's up axis.
					strikeEffect(genericStrikeFX,position,gameObject.transform.rotation*Quaternion.AngleAxis(180,Vector3.up),force);
				}
			}
		}
	}

	/// <summary>
	/// Each call also sets the calling script's rootScript to root. Children that already hold a
	/// whenStruckScript stop the descent, so their subtrees are left to them.
	/// </summary>
	void attachToChildren(GameObject g, whenStruckScript root) {
		rootScript=root;

		if (!root) Debug.Log("whenstruckscript: no root");


        // Objects without a Collider get no script, but the walk still continues into their
        // children.
        if (g.GetComponent<whenStruckScript>() == null && g.GetComponent<Collider>() != null) {
			g.AddComponent<whenStruckScript>();
			whenStruckScript script=g.GetComponent<whenStruckScript>();
			script.initialized=true;
			script.rootScript=root;
			// Copies the root's two effect prefabs so that hits on any part show the same effects.
			script.copySettings(root);
		}
		for (int i=0; i<g.transform.childCount; i++) {
			GameObject current=g.transform.GetChild(i).gameObject;
			whenStruckScript script=current.GetComponent<whenStruckScript>();
			if (script==null) attachToChildren(current,root);
		}
	}
	
	/// <summary>
	/// Tilts the hit rotation by up to 30 degrees on each axis, so repeated strikes vary. The push
	/// is force along the tilted forward axis.
	/// </summary>
	public void genericStrike(Vector3 hit_position, Quaternion hit_rotation, float force) {
		hit_rotation = Quaternion.Euler(new Vector3(Random.Range(-30f,30f),Random.Range(-30f,30f),Random.Range(-30f,30f)))*hit_rotation;
		strikeEffect(genericStrikeFX,hit_position,hit_rotation*Quaternion.AngleAxis(180,Vector3.up),ALWAYS_GENERATE_PARTICLES);
		applyForce(hit_position,hit_rotation*new Vector3(0,0,force));
	}

	/// <summary>
	/// Pushes the Rigidbody this collider is attached to, or failing that the root's. A dynamic
	/// collider with neither only logs its name.
	/// </summary>
	public void applyForce(Vector3 hit_position, Vector3 force) {

		if (rootScript.GetComponent<enablePhysicsWhenStruckScript>())
			rootScript.GetComponent<enablePhysicsWhenStruckScript> ().enablePhysics (Vector3.zero);


		if (GetComponent<Collider>().attachedRigidbody!=null) {
			GetComponent<Collider>().attachedRigidbody.WakeUp();
			GetComponent<Collider>().attachedRigidbody.AddForceAtPosition (force,hit_position);
		} else if (rootScript.GetComponent<Rigidbody>()!=null) {
			rootScript.GetComponent<Rigidbody>().WakeUp();
			rootScript.GetComponent<Rigidbody>().AddForceAtPosition (force,hit_position);
		} else if (gameObject.layer==layers.ID_DYNAMICCOLLIDERS()) {
			Debug.Log("no rigidbody for: "+ this.gameObject.name);
		}
	}

	/// <summary>
	/// Casts a ray of length range from from along direction's forward against layers.COLLIDERS.
	/// Hits on a creature root get impact with creatureforce along the ray, plus the brutal effect
	/// when nasty. Other struck objects are pushed by genericStrike with objectforce.
	/// </summary>
	public static List<RaycastHit> strikeRay(Vector3 from, Quaternion direction, float range, float creatureforce, float objectforce, float chop_width, string damageSource, bool nasty) {

		List<RaycastHit> enemies=new List<RaycastHit>();
		Vector3 to = from+direction*new Vector3(0,0,range);
		Vector3 ray=to-from;
		RaycastHit[] hits = Physics.RaycastAll(from,ray,ray.magnitude,layers.COLLIDERS()); 
		if (hits.Length>0) {
			List<RaycastHit> sortedHits=new List<RaycastHit>();
			sortedHits.AddRange (hits);
			// RaycastAll gives hits in no set order, so they are sorted by distance; otherwise the
			// static collider check could stop the walk early or late.
			sortedHits.Sort (delegate (RaycastHit a, RaycastHit b) { return (a.point-from).magnitude.CompareTo((b.point-from).magnitude);}); 
			hits=sortedHits.ToArray();

			foreach (RaycastHit hit in hits) {
				GameObject hit_object=hit.collider.gameObject;
				whenStruckScript whenStruck=hit_object.GetComponent<whenStruckScript>();

				// Hits without a whenStruckScript are neither returned nor able to stop the walk,
				// so a static collider blocks later hits only when it carries the script.
				if (whenStruck) {
					enemies.Add (hit);
					if (whenStruck.rootScript) {
						if (whenStruck.creature) {
							if (nasty && whenStruck.brutalStrikeFX!=null) {
								// Not null here, since 1 exceeds 0.3 and brutalStrikeFX was
								// checked. Parenting makes the effect follow the struck part.
								GameObject effect = whenStruck.strikeEffect(whenStruck.brutalStrikeFX,hit.point,direction,ALWAYS_GENERATE_PARTICLES);
								effect.transform.parent=hit_object.transform;
							}
							whenStruck.creature.impact(hit.collider,ray.normalized*creatureforce, chop_width, hit.point, damageSource);
						}
						else {
							whenStruck.genericStrike(hit.point,direction,objectforce);
						}

					} else {
						whenStruck.genericStrike(hit.point,direction,objectforce);
					}

					//if we hit a wall then we cannot go any further
					if (whenStruck.gameObject.layer==layers.ID_STATICCOLLIDERS()) break;

				}

			}
		}
		// Includes the static collider that ended the walk, because each hit is added before the
		// layer check.
		return enemies;
	}
}
