/*
 * Relays animation event callbacks from this child object to the basicCreatureScript on its
 * parent, which Start caches. Footstep and attack events play a sound only when the named clip's
 * blend weight is above 0.5. Sounds are looked up by id in a map that is built on the first
 * trigger from the SoundScript components under the creature.
 */
using UnityEngine;

using System.Collections.Generic;

public class animationCallbacksScript : MonoBehaviour {
	
	protected basicCreatureScript saveScript;


	void Start() {
		saveScript = transform.parent.GetComponent<basicCreatureScript> ();
	}

	public void animationComplete(string animname)
	{
		if (saveScript)
		{
			saveScript.animationComplete(animname);
		}
		else
		{
			Debug.Log ("animationcomplete callback failed: no linked creaturescript");
		}
	

	}

	public void creep_footstep(string animname)
	{
		// A weight above 0.5 means this clip dominates the current blend, so events from clips
		// that are fading in or out make no sound.
		if (saveScript.anims[animname].weight>0.5) soundTrigger("FOOT_CREEP");

	}

	public void run_footstep(string animname)
	{
		if (saveScript.anims[animname].weight>0.5) soundTrigger("FOOT_RUN");
	}
	
	public void walk_footstep(string animname)
	{
		if (saveScript.anims[animname].weight>0.5) soundTrigger("FOOT_WALK");
	}

	public void attack(string animname)
	{
		if (saveScript.anims[animname].weight>0.5) soundTrigger("ATTACK");
	}

	private Dictionary<string,SoundScript> attachedsounds;

	protected void soundTrigger(string snd)
	{
		// The map is built only once. If two sounds share an id, the later one wins, and ids with
		// no sound are ignored.
		if (attachedsounds==null)
		{
			attachedsounds = new Dictionary<string, SoundScript>();

			SoundScript[] sounds = saveScript.gameObject.GetComponentsInChildren<SoundScript>();

			foreach (SoundScript sound in sounds)
			{
				attachedsounds[sound.id] = sound;
			}
		}

		if (attachedsounds.ContainsKey(snd))
		{
			attachedsounds[snd].Play();
		}
	

	}


	public void FaceAimImmediately(string animname)
	{
		if ((saveScript) && (saveScript.stillAnimatingEvent()))
		{
			saveScript.FaceAimImmediately();		
		}
	}
}
