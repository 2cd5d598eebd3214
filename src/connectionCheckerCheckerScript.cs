/*
 * Each frame, draws a debug line from this object to 'link', green when the checker built in Start
 * can see either position from the other, red otherwise.
 */
using UnityEngine;

public class connectionCheckerCheckerScript : MonoBehaviour {

	public GameObject link;
	protected connectionChecker cc;

	// Use this for initialization
	void Start () {
		cc = new connectionChecker(0.6f,1.4f);
	}
	
	// Update is called once per frame
	void Update () {
		if(cc != null && link != null) {
			if(cc.canSeeAnyOf(transform.position,link.transform.position)) {
				Debug.DrawLine(transform.position,link.transform.position,Color.green);
			} else {
				Debug.DrawLine(transform.position,link.transform.position,Color.red);
			}
		}
	}
}
