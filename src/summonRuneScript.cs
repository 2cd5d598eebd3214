/*
 * Burns a rune for a random 5 to 10 seconds, then spawns the monster at summonPath, plays a small
 * explosion and destroys the rune's parent object.
 */
using UnityEngine;

public class summonRuneScript : MonoBehaviour {

	public string summonPath;
	
	protected float summonTimer;
	
	void Start () {
		summonTimer = Random.Range(5f,10f);
	}
	
	private bool fst = false;
	void Update () {
		// IGNITE starts once on the first Update; both volumes are reapplied every frame.
		if(!fst){
			SoundScript.triggerAttached("IGNITE",gameObject);
		}
		fst = true;
		SoundScript.soundVol("IGNITE",0.02f,gameObject);
		SoundScript.soundVol("BURN",0.01f,gameObject);
		summonTimer -= Time.deltaTime;
		if(summonTimer < 0){
			creatureFactory.addMonster(summonPath, null, transform.position);
			Instantiate(virtualResources.Instance.Load("effect_prefabs/explosion_small"),transform.position,Quaternion.identity);
			Destroy(transform.parent.gameObject);
			summonTimer = 99999;
		}
	}
}
