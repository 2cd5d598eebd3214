/*
 * Runs once on Start and hits colliders inside this object's sphere collider radius. Each hit
 * collider needs a whenStruckScript, and no static collider may block the straight line from the
 * centre to it. It then gets a creature impact through the basicCreatureScript on its root when
 * one exists, and otherwise a generic strike with the object force.
 */
using UnityEngine;

public class deadlyExplosionScript : MonoBehaviour {
	
	private bool kill;
	public float shot_creature_force;
	public float shot_object_force;
	
	public string damageSource;
	
	public float hp_damage = 1.0f;
	public float max_chop_width = 0.12f;
	
	
	// Use this for initialization
	void Start () {		
		explode();
	}
	
	public void explode () {
		Collider[] col = Physics.OverlapSphere(transform.position, (GetComponent<Collider>() as SphereCollider).radius);
		int count = 0;
		foreach(Collider c in col) {
			// The post-increment lets indices 0 to 30 through, so at most 31 colliders are handled
			// per explosion.
			if(count++ > 30) {
				break;
			}
			Vector3 dir = (c.transform.position - transform.position).normalized;	
			Quaternion rot = Quaternion.LookRotation(dir);						
			
			whenStruckScript w = c.gameObject.GetComponent<whenStruckScript>();
			if(w) {
				RaycastHit hit;
				if(!Physics.Raycast(transform.position, c.transform.position - transform.position, out hit, (c.transform.position - transform.position).magnitude, layers.STATICCOLLIDERS())) {
					if(w.rootScript) {
						basicCreatureScript b = w.rootScript.gameObject.GetComponent<basicCreatureScript>();
						if(b) {
							b.impact(c, dir*shot_creature_force, Random.Range(0, max_chop_width), transform.position, damageSource);
						} else {
							w.genericStrike(c.transform.position, rot, shot_object_force);
						}
					} else {
						w.genericStrike(c.transform.position, rot, shot_object_force);
					}
				}
			}
		}
	}
}
