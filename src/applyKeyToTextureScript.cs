/*
 * Displays the currently pressed key as this object's texture, starting with "a" and replacing it
 * on any frame where a listed special key or a single typed character is detected.
 */
using UnityEngine;
using System.Collections.Generic;

public class applyKeyToTextureScript : MonoBehaviour {

	List<string> specialchars;
	
	void Start () {
		specialchars = playerMenuScript.specialChars();
		GetComponent<Renderer>().material.mainTexture = keyToTexture.make("a", 1, false);
	}
	
	public string getCurrentlyPressedKey(){
		foreach(string specialchar in specialchars){
			if(Input.GetKey(specialchar))
				return specialchar;
		}
		if(Input.inputString != string.Empty){
			// Frames with more than one typed character are ignored.
			if(Input.inputString.Length > 1){return string.Empty;}
			return Input.inputString;
		}
		return string.Empty;
	}

	void Update () {
		string keyCheck = getCurrentlyPressedKey();
		if(keyCheck != string.Empty){
			GetComponent<Renderer>().material.mainTexture = keyToTexture.make(keyCheck, 1, false);
		}
	}
}
