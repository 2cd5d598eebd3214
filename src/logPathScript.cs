using UnityEngine;

/// <summary>
/// Runs in the editor too. Start stores the full hierarchy path of this object, from the root to
/// itself, separated by slashes.
/// </summary>
[ExecuteInEditMode]
public class logPathScript : MonoBehaviour {
	public string pathstring = string.Empty;

	// Use this for initialization
	void Start () {
		pathstring = pathString(gameObject);
	}

	string pathString(GameObject obj) {
		if(obj != null && obj.transform.parent != null && obj.transform.parent.gameObject != null) {
			return pathString(obj.transform.parent.gameObject) + "/" + obj.name;
		} else {
			// Reached for a root object. A null object also reaches this branch.
			return obj.name;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
