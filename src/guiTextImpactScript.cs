using UnityEngine;
using UnityEngine.UI;

public class guiTextImpactScript : MonoBehaviour {

    private Graphic gt;
	/// <summary>
	/// Starts above 1 so the first frame disables the graphic. Re-enabling it elsewhere plays a
	/// one-second fade from white.
	/// </summary>
	float timer = 2f;

	// Use this for initialization
	void Start () {
        gt = GetComponent<Graphic>();
	}

	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
        if (timer > 1) { timer = 1; gt.enabled = false; }
		// While the graphic is disabled the timer is held at 0, so the fade restarts from full
		// alpha.
		if (!gt.enabled) { timer = 0; }

		int a = Mathf.FloorToInt(255f * (1f - timer));
        gt.color = new Color32(255, 255, 255, (byte)a);
	}
}
