/*
 * Each frame, draws debug lines for the normal (red), tangent (green) and bitangent (yellow) of
 * every mesh vertex whose world-space normal lies within 10 degrees of straight up.
 */
using UnityEngine;

public class polygonDebugScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// GetComponentInChildren also checks this object itself, so the fallback runs only when
		// neither it nor any child has a MeshFilter.
		MeshFilter meshFilter = this.gameObject.GetComponentInChildren<MeshFilter>()  ;
		if (meshFilter == null)
			meshFilter = this.gameObject.GetComponent<MeshFilter>();
		Quaternion rot = meshFilter.transform.rotation ;
		Vector3 pos = meshFilter.transform.position ;
		for (int i = 0 ; i < meshFilter.mesh.vertices.Length ; i ++) {
			if (Vector3.Angle(rot * meshFilter.mesh.normals[i], Vector3.up) < 10) {
				// Debug line for the normal
				Debug.DrawLine(pos + rot * meshFilter.mesh.vertices[i], 
				               pos + rot * meshFilter.mesh.vertices[i] + rot * meshFilter.mesh.normals[i],
				               Color.red);
				// Debug line for the tangent
				Debug.DrawLine(pos + rot * meshFilter.mesh.vertices[i], 
				               pos + rot * meshFilter.mesh.vertices[i] + rot * (Vector3)meshFilter.mesh.tangents[i],
				               Color.green);
				// Compute the cross product...
				Vector3 cross = Vector3.Cross(meshFilter.mesh.normals[i], meshFilter.mesh.tangents[i]) * meshFilter.mesh.tangents[i].w;
				// The bitangent is normal cross tangent, scaled by tangent.w so its sign follows
				// the tangent's handedness.
				Debug.DrawLine(pos + rot * meshFilter.mesh.vertices[i], 
				               pos + rot * meshFilter.mesh.vertices[i] + rot * cross,
				               Color.yellow);
			}
		}
		
	}
}
