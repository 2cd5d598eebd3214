using UnityEngine;
using System.Collections.Generic;

// this is the class that does the work of splitting the mesh up
public class ChopMesh {
	
	
	/// <summary>
	/// True when the weights this vertex gives to the listed bones add up above threshold; weights
	/// on unlisted bones are ignored.
	/// </summary>
	private static bool isPartOf(BoneWeight b, List<int> indices,float threshold) {
		float sum = 0 ;
		foreach (int i in indices) {
			if (b.boneIndex0 == i) {
				sum += b.weight0 ;
			}
			if (b.boneIndex1 == i) {
				sum += b.weight1 ;
			}
			if (b.boneIndex2 == i) {
				sum += b.weight2 ;
			}
			if (b.boneIndex3 == i) {
				sum += b.weight3 ;
			}
		}
		return sum > threshold ;
	}
	
	// the main function you should call that does chopping
	// call with an object and a specific bone name, and this will split that bone off from the mesh
	// returns a chopped mesh.
	// bad things may happen when there are no polygons in either new mesh, thats why the threshold thing exists
	public static ChoppedMesh chop(GameObject obj, GameObject bone, float threshold) {
		return splitMesh(obj.GetComponent<SkinnedMeshRenderer>(),bone,threshold) ;
	}
	
	public static SplitMeshEdges findSeperationEdges(GameObject obj, GameObject bone, float threshold) {
		return splitMesh(obj.GetComponent<SkinnedMeshRenderer>(),bone,threshold,false).edges ;
	}
	
	/// <summary>
	/// A triangle goes to the severed mesh if any of its vertices belongs to the bone set, else to
	/// the kept mesh. With makeMeshes false only the cut edges are gathered.
	/// </summary>
	private static ChoppedMesh splitMesh(SkinnedMeshRenderer meshRenderer, GameObject bone, float threshold, bool makeMeshes = true) {
		// get original mesh, which is constant between both new meshes
		Mesh originalMesh = meshRenderer.sharedMesh ;
		BoneWeight[] boneWeights = originalMesh.boneWeights ;
		Vector3[] verts = originalMesh.vertices ;
		
		// a little object to hold our edges
		SplitMeshEdges edges = new SplitMeshEdges(verts, meshRenderer.gameObject) ;
		
		// work out indices for the bone we're getting rid of, including all child bones
		List<int> indices = new List<int>() ;
		
		// GetComponentsInChildren includes the bone itself, so the bone and all its descendants
		// are removed together.
		foreach(Transform t in bone.GetComponentsInChildren<Transform>()){
			for (int i = 0 ; i < meshRenderer.bones.Length ; i ++) {
				if (meshRenderer.bones[i] == t) {
					indices.Add(i) ;
				}
			}
		}
		
		// This gets complex, since we don't know exactly how many triangles each mesh will
		// have in advance.
		// So we're going to build them up using lists, then export as arrays.
		// Each triangle is stored as three consecutive elements in the triangle array.
		Mesh leftHandMesh = null ;
		Mesh rightHandMesh = null ;
		if (makeMeshes) {
			// Copies keep vertices, weights and bindposes; only triangle lists are replaced per
			// submesh.
			leftHandMesh = Object.Instantiate<Mesh>(originalMesh) ;
			rightHandMesh = Object.Instantiate<Mesh>(originalMesh) ;
		}
		// Voodoo Magic is done if you have more than one submesh
		if (originalMesh.subMeshCount > 0 ) {
			for (int submesh = 0 ; submesh < originalMesh.subMeshCount ; submesh ++) {
				int[] tris = originalMesh.GetTriangles(submesh) ;
				List<int> leftHandIndices = new List<int>() ;
				List<int> rightHandIndices = new List<int>() ;
				for (int i = 0 ; i < tris.Length ; i += 3) {
					bool v0 = isPartOf(boneWeights[tris[i]], indices, threshold) ;
					bool v1 = isPartOf(boneWeights[tris[i+1]], indices, threshold) ;
					bool v2 = isPartOf(boneWeights[tris[i+2]], indices, threshold) ;
					if (v0 || v1 || v2) {
						// an edge along the cut
						if (v0 && !v1 && !v2) {
							// When exactly one vertex is on the severed side, the opposite edge
							// lies along the cut and is marked.
							edges.MarkEdge(tris[i+1], tris[i+2]) ;
						}
						if (!v0 && v1 && !v2) {
							edges.MarkEdge(tris[i+2], tris[i]) ;
						}
						if (!v0 && !v1 && v2) {
							edges.MarkEdge(tris[i], tris[i+1]) ;
						}
						if (makeMeshes) {
							rightHandIndices.Add(tris[i]) ;
							rightHandIndices.Add(tris[i+1]) ;
							rightHandIndices.Add(tris[i+2]) ;
						}
					} else if (makeMeshes) {
						// add to the left hand mesh
						leftHandIndices.Add(tris[i]) ;
						leftHandIndices.Add(tris[i+1]) ;
						leftHandIndices.Add(tris[i+2]) ;
					}
				}
				if (makeMeshes) {
					leftHandMesh.SetTriangles(leftHandIndices.ToArray(), submesh) ;
					rightHandMesh.SetTriangles(rightHandIndices.ToArray(), submesh) ;
				}
			}
		} else {
			Debug.Log("no submeshes") ;
		}
		if (makeMeshes) {
			// Both caps are built from the kept mesh, with opposite winding so each faces out of
			// its own wound.
			return new ChoppedMesh(leftHandMesh, edges.CapMesh(leftHandMesh, true), 
			                       rightHandMesh, edges.CapMesh(leftHandMesh, false),
			                       edges, verts, meshRenderer.gameObject, edges.Average()) ;
		}
		return new ChoppedMesh(null, null, null, null, edges, null, null, Vector3.zero) ;
	}	
}
