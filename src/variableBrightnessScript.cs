/*
 * Scales lights relative to their start values: Start records Light intensity, LensFlare
 * brightness and torch ray colour, and changeIntensityOfAll walks a transform hierarchy applying
 * one fraction to each object carrying this script.
 */
using UnityEngine;

public class variableBrightnessScript : MonoBehaviour {
	
	public float i_light = 0;
	private float i_flare = 0;
	private Color i_rays = Color.black;
	private Color color;
	
	// Use this for initialization
	void Start () {
		if(gameObject.GetComponent<Light>()){
			i_light = gameObject.GetComponent<Light>().intensity;
		}
		if(gameObject.GetComponent<LensFlare>()){
			i_flare = gameObject.GetComponent<LensFlare>().brightness;
		}
		if(gameObject.GetComponent<torchLightrayScript>()){
			i_rays = gameObject.GetComponent<torchLightrayScript>().color;
		}
	}
	
	private void changeIntensity(float fraction){
		// A zero start value leaves that component untouched; rays are checked only through the
		// red channel.
		if(i_light > 0){
			gameObject.GetComponent<Light>().intensity = i_light * fraction;
		}
		if(i_flare > 0){
			gameObject.GetComponent<LensFlare>().brightness = i_flare * fraction;
		}
		if(i_rays.r > 0){
			// Rays are capped at their start colour, while light and flare may exceed theirs, e.g.
			// 1.5 gives 1.5 times the intensity but unchanged rays.
			if(fraction > 1){
				fraction = 1;
			}
			gameObject.GetComponent<torchLightrayScript>().color = new Color(i_rays.r * fraction, i_rays.g * fraction, i_rays.b * fraction, i_rays.a * fraction);
			gameObject.GetComponent<torchLightrayScript>().updateColors();
		}
	}
	
	public static void changeIntensityOfAll(Transform t,float fraction){
		if(t.GetComponent<variableBrightnessScript>()){
			t.GetComponent<variableBrightnessScript>().changeIntensity(fraction);
		}
		for(int i = 0;i < t.GetChildCount();i++){
			changeIntensityOfAll(t.GetChild(i),fraction);
		}
	}
}
