/*
 * Each frame, destroys this object when its direct child count equals the number of SoundScripts
 * on it and its descendants, and none of those is playing. For example, two children each carrying
 * one idle SoundScript pass the check.
 */
using UnityEngine;

public class destroyWhenNoChildrenNoSoundScript : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		int childCount=transform.childCount;
		SoundScript[] soundScripts = GetComponentsInChildren<SoundScript>();
		bool playing=false;
		foreach(SoundScript soundScript in soundScripts) {
			if (soundScript.isPlaying()) playing=true;
		}
		if (childCount==soundScripts.Length && !playing)	{
			Destroy(this.gameObject);
		}
	}
}
