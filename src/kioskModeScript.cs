/*
 * In kiosk mode, quit requests are cancelled until quitstring's letters are typed in order. Space
 * restarts matching, and -1 marks the sequence complete.
 */
using UnityEngine;

public class kioskModeScript : MonoBehaviour {

	int keyposition = 0; string quitstring = "lozquit";

	void Start () {}

	void Update () {

		if (Input.GetKeyDown(KeyCode.Space))
		{
			keyposition = 0;
		}
		// A wrong key leaves the progress where it is.
		if (keyposition >= 0 && Input.GetKeyDown(quitstring.Substring(keyposition, 1)))
		{
			keyposition += 1;
			Debug.Log("position" + keyposition);
			if (keyposition >= quitstring.Length)
			{
				if (gameData.Instance.KIOSK_MODE)
				{
					Application.Quit();
				}
				keyposition = -1;
			}

		}
	}

	void OnApplicationQuit()
	{
		if (gameData.Instance.KIOSK_MODE && keyposition >= 0)
		{
			Application.CancelQuit();
		}
	}
}
