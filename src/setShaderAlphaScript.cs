/*
 * Copies the alpha slider into the _Alpha property of each shared material on the renderer, in
 * edit mode too, but only when the value has changed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class setShaderAlphaScript : MonoBehaviour {
	
	float lastAlpha;
	
	[Range(0f,1f)]
	public float alpha = 0.5f;
	// Update is called once per frame
	void Update () {
		if (alpha != lastAlpha)
		{
			for (int i = 0; i < GetComponent<Renderer>().sharedMaterials.Length; i++)
			{
				Material m = GetComponent<Renderer>().sharedMaterials[i];
				m.SetFloat("_Alpha", alpha);
				GetComponent<Renderer>().sharedMaterials[i] = m;
			}
			lastAlpha = alpha;
		}
	}
}
