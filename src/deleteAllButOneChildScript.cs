/*
 * Keeps one randomly chosen direct child of this object and destroys every other direct child,
 * both on Start and whenever run is called.
 */
using UnityEngine;

public class deleteAllButOneChildScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		run ();
	}
	
	public void run() {
		// The result includes this object's own transform and all deeper descendants, not only
		// direct children.
		Transform[] _transforms=gameObject.transform.GetComponentsInChildren<Transform>();
		if (_transforms.Length>1) {
			Transform random=_transforms[Random.Range(0,_transforms.Length)];
			// Rerolls until the pick's parent is this transform; with more than one entry at least
			// one direct child exists, so this ends.
			while (random.parent!=transform) {
				random=_transforms[Random.Range(0,_transforms.Length)];
			}
			int i=0;
			while (i<_transforms.Length) {

				if (_transforms[i]!=random && _transforms[i].parent==this.transform) {
					_transforms[i].gameObject.name="__delete__";
					DestroyImmediate(_transforms[i].gameObject);
					// Rebuilt after each immediate destroy, and i is left unchanged, because the
					// removed child and its descendants drop out and later entries shift down.
					_transforms=gameObject.transform.GetComponentsInChildren<Transform>();
				} else {	
					i+=1;
				}
			}
		}
	}
}
