/*
 * Serializable data pairing a name with screen and block offset vectors.
 */
using UnityEngine;

[System.Serializable]
public class controlGuideElement {
	public string name;
	public Vector2 screen_position;
	public Vector2 block_offset;
}
