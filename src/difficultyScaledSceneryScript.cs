/*
 * On Start, keeps this object with the probability listed for the current floor. Otherwise it
 * leaves an empty GameObject named mountPointName at the same position under the first room, then
 * destroys itself.
 */
using UnityEngine;

public class difficultyScaledSceneryScript : MonoBehaviour {


    public float[] floorProbabilities;
    public string mountPointName=string.Empty;

	// Use this for initialization
	void Start () {

        int myFloor = gameData.Instance.currentFloorNum;
        // Clamps the floor into the array, e.g. floor 7 with 3 entries uses entry 2.
        if (myFloor>=floorProbabilities.Length) myFloor=floorProbabilities.Length-1;
        if (myFloor<0) myFloor=0;

        // Entries are fractions from 0 to 1. With 0.25, any roll from 25 up to 100 removes the
        // object, so it stays about a quarter of the time.
        if (Random.Range(0f, 100f) >= floorProbabilities[myFloor]*100f)
        {

            GameObject mountPoint=new GameObject();
            mountPoint.name=mountPointName;
            mountPoint.transform.parent=gameData.Instance.rooms[0].transform;
            mountPoint.transform.position=transform.position;
            DestroyImmediate(gameObject);
        }
	}
}
