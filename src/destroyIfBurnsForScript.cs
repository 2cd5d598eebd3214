using UnityEngine;


[RequireComponent(typeof(isFlammableScript))]
public class destroyIfBurnsForScript : MonoBehaviour {

	public Object destroyFx;
	public float destroyAfterTime=5;

	private isFlammableScript f;

	// Use this for initialization
	void Start () {
		f=GetComponent<isFlammableScript>();
	}
	
	// Update is called once per frame
	void Update () {
		if (f!=null && f.burningTimer>destroyAfterTime) {
			Instantiate(destroyFx, transform.position, transform.rotation);
			// Clearing f stops the effect spawning again before the deferred Destroy takes effect.
			f=null;
            Destroy(gameObject);
		}
	}
}
