/*
 * Shows or hides everything under this transform, and starts hidden unless on or off was called
 * before Start.
 */
using UnityEngine;

public class toggleableItemPart : ExpandedMonoBehaviour {

	protected bool set =false;
	public bool isOn = false;

	// Use this for initialization
	void Start () {
		if (!set) {
			off ();
		}
	}

	public void on()
	{
		set = true;
		enableAll (this.transform);
		isOn = true;
	}

	public void off()
	{
		set = true;
		disableAll (this.transform);
		isOn = false;
	}
}
