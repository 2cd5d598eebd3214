/*
 * Gathers camera mount components under a host object into a shared list and picks one of them
 * relative to a given transform. initializeWithCamerasIn must run before getClosest, which returns
 * null until then and also when no mounts were found.
 */
using UnityEngine;
using System.Collections.Generic;

public class roomCamMountManager
{
	private static roomCamMountManager _instance;

	public List<cameraMountScript> cams;

	public static roomCamMountManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new roomCamMountManager();
			}
			return _instance;
		}
	}

	public void initializeWithCamerasIn(GameObject host)
	{
		cams = new List<cameraMountScript>();

		// GetComponentsInChildren includes host itself, so a mount on the host is also collected;
		// each call replaces the previous list.
		foreach (Transform child in host.GetComponentsInChildren<Transform>())
		{
			if (child.GetComponent<cameraMountScript>())
			{
				cams.Add(child.GetComponent<cameraMountScript>());
			}
		}
		Debug.Log("num cam points: " + cams.Count);
	}

	public cameraMountScript getClosest(Transform current)
	{
		if (cams == null)
			return null;

		if (cams.Count < 1)
			return null;

		//we store the closest base on score (both vis and dist) so we have to keep track of distance too
		cameraMountScript closest = null;
		float closestDistance = 0;

		float closestAngle = 0;
		
		foreach (cameraMountScript mount in cams)
		{
			float d = (mount.transform.position - current.position).sqrMagnitude;
			Vector3 thisDirection = (mount.transform.position - current.position).normalized;
			//"current" being the player's forward vector;
			Vector3 cameraDirection = current.rotation * Vector3.forward;
			float angle = Vector3.Angle(cameraDirection, thisDirection);

			float addedDist = 25;

			// The first mount is taken outright. A later mount replaces it only if it lies at a
			// wider angle from current's forward direction and its squared distance plus 25 is
			// below the held one's; for example, with the held mount at 100, a candidate at 70 (70
			// + 25 = 95 < 100) with a wider angle wins.
			if (closest == null || (angle > closestAngle && (d + addedDist)< closestDistance))
			{
				closest = mount;
				closestDistance = d;
				closestAngle = angle;
			}
		}

		return closest;
	}
}
