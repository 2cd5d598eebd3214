using UnityEngine;

public class scaleAfterScript : MonoBehaviour {


	public int frames;
	public Vector3 scale;

	private int elapsed;
		// Update is called once per frame
	void Update () {
		if (elapsed < frames)
		{
			elapsed ++;
			if (elapsed == frames)
			{
				transform.localScale = scale;
			}
		}
	}
}
