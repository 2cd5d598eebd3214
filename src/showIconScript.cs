using UnityEngine;

// this script makes its gameobject render an icon in the editing tool
public class showIconScript : MonoBehaviour {
	/// <summary>
	/// Icon file name passed to Gizmos.DrawIcon, looked up by the editor.
	/// </summary>
	public string icon ;
	
	// ondrawgizmos is called by unity as a callback when you want to draw something in 
	// the editing tool. we use it to draw an icon where this game object sits, so we
	// can see it. the nice thing about gizmos is that they will only ever draw when
	// the editor is running, and never in the actual game - so you don't need to worry
	// about disabling anything when the game is ready to ship
	void OnDrawGizmos () {
		// Gizmos is the built in class that lets you draw general help things in the editor	
		Gizmos.DrawIcon(transform.position, icon);
	}
}
