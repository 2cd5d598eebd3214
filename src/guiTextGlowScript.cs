using UnityEngine;
using UnityEngine.UI;

public class guiTextGlowScript : MonoBehaviour {

    private Graphic gt;
	private Color32 baseColor;
	float timer;

	// Use this for initialization
	void Start () {
        gt = GetComponent<Graphic>();
		baseColor = gt.color;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime * 8f;
        // Alpha moves between 160 and 224 with a period of about 0.79 s, because time is
        // multiplied by 8.
        int a = 192 + (Mathf.FloorToInt(32f * Mathf.Sin(timer)));
		gt.color = new Color32(baseColor.r, baseColor.g, baseColor.b, (byte)a);
	}
}
