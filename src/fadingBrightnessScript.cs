using UnityEngine;

public class fadingBrightnessScript : MonoBehaviour {

public float speed = 1.0f;
// Use this for initialization
void Start () {

}

// Update is called once per frame
void Update () {
	// Dims by speed per second and floors at zero, so the equality test below is reached exactly
	// once the light is spent.
	GetComponent<Light>().intensity = Mathf.Max(0, GetComponent<Light>().intensity -Time.deltaTime*speed);
	if(GetComponent<Light>().intensity == 0) {
		GetComponent<Light>().enabled = false;
	}
}
}
