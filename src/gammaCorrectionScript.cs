/*
 * A full-screen image effect that builds a 256x4 greyscale lookup ramp from the gamma setting.
 * Each frame it passes the ramp to the effect material as _RampTex and blits through it.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Gamma Control")]
[ExecuteInEditMode]
public class gammaCorrectionScript : ImageEffectBase {
private float _lastGamma;

public Texture2D textureRamp;

[Range(0.0f,2.0f)]
public float gamma = 1.0f;

float blackThreshold = 0.05f;

void Start () {
	gamma = gameData.Instance.SCREEN_GAMMA;
}

void Update () {
	// _lastGamma starts at zero, so the first Update builds the ramp for any non-zero gamma; after
	// that the ramp is rebuilt only when gamma changes.
	if(gamma != _lastGamma) {
		GenerateCurve();
	}
}

float CurveFunc (float value) {
	if(value < blackThreshold) {
		return value;
	} else {
		// Inputs below 0.05 pass through unchanged. Above that, with gamma 2, an input of 0.5 maps
		// to 0.05 + 0.45^0.5 ≈ 0.72.
		return blackThreshold + Mathf.Pow(Mathf.Max(0, value-blackThreshold), 1.0f/gamma);
	}
}

void GenerateCurve () {
	_lastGamma = gamma;
	// The ramp made by the last change goes first; a ramp set in the inspector is kept.
	if (textureRamp && textureRamp.hideFlags == HideFlags.DontSave)
		DestroyImmediate (textureRamp);

	textureRamp = new Texture2D (256, 4, TextureFormat.ARGB32, false, true);
	textureRamp.hideFlags = HideFlags.DontSave;
	textureRamp.wrapMode = TextureWrapMode.Clamp; 

	for (int i = 0; i < textureRamp.width; i++) {
		float c = CurveFunc (i / (float)textureRamp.width);
		Color pixel = new Color (c, c, c);
		
		for (int j = 0; j < textureRamp.height; j++) {
			textureRamp.SetPixel (i, j, pixel);
		}
	}
		
	textureRamp.Apply();
}


void OnRenderImage (RenderTexture source, RenderTexture destination)
{
	material.SetTexture ("_RampTex", textureRamp);

	Graphics.Blit (source, destination, material);
}

}
