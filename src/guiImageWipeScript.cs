/*
 * Shows a fraction of its RawImage. wipe sets the height of both the texture's uvRect and the
 * 100-wide rect, e.g. 0.5 gives height 50. It also runs in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class guiImageWipeScript : MonoBehaviour {

	[Range(0,1)]
    public float wipe = 0;
    private RectTransform t;
	private RawImage i;

    void OnRenderObject()
    {
		if (t == null)
		{ t = GetComponent<RectTransform>(); }
		if (i == null)
		{ i = GetComponent<RawImage>(); }
		i.uvRect = new Rect(0, 0, 1, wipe);
        t.sizeDelta = new Vector2(100f, 100 * wipe);
    }

}
