/*
 * Per-copy values that multiSoundScript.positionPrefabs writes: the squared distance to the
 * primary listener and the volume share.
 */
using UnityEngine;

public class soundClipData : MonoBehaviour {
	public float sDistanceFromListener;
	public float volumeModifier;
}
