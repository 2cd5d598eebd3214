using UnityEngine;

public class destroyAfterTimeScript : MonoBehaviour {

    public float seconds;

	private float timeElapsed;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
		timeElapsed+=Time.deltaTime;
		// A seconds value of 0 or less never destroys. Setting -1 afterwards stops Destroy from
		// repeating.
		if (seconds>0 && timeElapsed>seconds) {
			Destroy (this.gameObject);
			seconds=-1;
		}
    }
}
