/*
 * Walks the whole transform hierarchy depth-first at start and sets projection on and
 * preprocessing off for every CharacterJoint it finds, including the root's own.
 */
using UnityEngine; 

public class SetupCharacterJointsScript : MonoBehaviour { 
	void Start() { 
		Setup(transform); 
	} 
    private void Setup(Transform t) { 

        if (t.GetComponent<CharacterJoint>()) { 
            t.GetComponent<CharacterJoint>().enableProjection = true;
            t.GetComponent<CharacterJoint>().enablePreprocessing = false;
        }

        foreach (Transform tf in t) { 
            Setup(tf); 
        }
    }
} 
