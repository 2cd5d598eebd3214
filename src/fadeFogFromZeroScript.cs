using UnityEngine;

/// <summary>
/// Only records the current fog distances in Start.
/// </summary>
public class fadeFogFromZeroScript : MonoBehaviour {

	float fogStart, fogEnd;

	// Use this for initialization
	void Start () {
		fogStart = RenderSettings.fogStartDistance;
		fogEnd = RenderSettings.fogEndDistance;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
