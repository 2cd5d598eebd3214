/*
 * Roughly once a second, asks ballistics for a launch vector to target at speed and fires a
 * projectile along any it returns; the last vector stays drawn as a red 3-unit line.
 */
using UnityEngine;

public class testScript : MonoBehaviour {
	
	public GameObject target = null ;
	public float speed ;
	
	private float shoottimer = 0 ;
	
	// Use this for initialization
	void Start () {
	
	}
	
	private Vector3 lasttraj = Vector3.zero ;
	
	// Update is called once per frame
	void Update () {
		shoottimer += Time.deltaTime ;
		if (shoottimer > 1) {
			Vector3 traj ;
			if (ballistics.CalculateTrajectory(transform.position, target.transform.position, speed, true, out traj)) {
				Debug.Log(traj) ;
				lasttraj = traj ;
				projectileScript.fireProjectile("effect_prefabs/spider_projectile", transform.position, traj) ;
			}
			shoottimer = 0 ;
		}
		Debug.DrawLine(transform.position, transform.position + lasttraj .normalized * 3, Color.red ) ;
	}
}
