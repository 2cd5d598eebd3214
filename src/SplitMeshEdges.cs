using UnityEngine;
using System.Collections.Generic;

// A little class that stitches together a bunch of edges, so we can work out how to cut the mesh open
public class SplitMeshEdges {
	/// <summary>
	/// Edges seen an odd number of times; an edge marked twice cancels out, leaving only the open
	/// border of the cut.
	/// </summary>
	public List<PolygonEdge> edges ;
	public Vector3[] verts ;
	public GameObject obj ;
	public Quaternion plane ;
	
	public SplitMeshEdges(Vector3[] _verts, GameObject _obj) {
		edges = new List<PolygonEdge>();
		verts = _verts ;
		obj = _obj ;
	}
	
	public void MarkPoly(int v1, int v2, int v3) {
		Mark(new PolygonEdge(v1, v2), verts ); 
		Mark(new PolygonEdge(v3, v1), verts );
		Mark(new PolygonEdge(v2, v3), verts );
	}
	
	public void MarkEdge(int v1, int v2) {
		Mark(new PolygonEdge(v1, v2), verts);
	}
	
	/// <summary>
	/// Toggles the edge: removes a matching edge (either direction, position-equal) or adds it.
	/// Cost grows with the edge count per call.
	/// </summary>
	public void Mark(PolygonEdge edge, Vector3[] verts) {
		PolygonEdge found = null ;
		foreach (PolygonEdge x in edges) {
			if (x.SharesBothVertices(edge, verts)) {
				found = x ;
			}
		}
		if (found != null) {
			edges.Remove(found) ;

		} else {
			edges.Add(edge) ;
		}
	}
	
	public Vector3 Average() {
		Vector3 ave = Vector3.zero ;
		foreach(PolygonEdge edge in edges) {
			ave += verts[edge.v1];
		}
		return edges.Count == 0 ? ave : ave / edges.Count ;
	}
	
	/// <summary>
	/// Picks edges at 0, a third and two thirds of the list and builds a rotation facing the normal
	/// of the plane through their first vertices.
	/// </summary>
	private Quaternion edgeDirection(Vector3[] verts) {
		// take three vertices along the cut
		// might be useful to calculate plane of cut later too, not sure
		int id1 = Mathf.FloorToInt(edges.Count/3) ;
		int id2 = Mathf.FloorToInt(edges.Count*2/3) ;
		
		Vector3 a = verts[edges[0].v1] ;
		Vector3 b = verts[edges[id1].v1] ;
		Vector3 c = verts[edges[id2].v1] ;
		return Quaternion.LookRotation(Vector3.Cross(a-b, c-b)) ;
	}
	
	/// <summary>
	/// Builds a fan of triangles from edge 0's first vertex over the other edges; with n edges it
	/// yields n-1 triangles. Returns null for fewer than two edges.
	/// </summary>
	public Mesh CapMesh(Mesh parent, bool facing = true) {
		if (edges.Count < 2) {
			return null ; 
		}
		int[] tris = new int[3 * (edges.Count-1)] ;
		Vector2[] uvs = new Vector2[parent.uv.Length] ;
		Vector3[] normals = new Vector3[parent.normals.Length] ;
		Vector2 uvmin = Vector2.zero ;
		Vector2 uvmax = Vector2.zero ;
		plane = edgeDirection(parent.vertices) ;
		// Bounds of the cut vertices in cap-plane space, used to spread cap UVs over 0..1.
		for (int i = 0 ; i < edges.Count ; i ++) {
			Vector3 vert = plane * parent.vertices[edges[i].v1] ;
			if (i == 0 || vert.x < uvmin[0]) uvmin[0] = vert.x ;
			if (i == 0 || vert.x > uvmax[0]) uvmax[0] = vert.x ;
			if (i == 0 || vert.y < uvmin[1]) uvmin[1] = vert.y ;
			if (i == 0 || vert.y > uvmax[1]) uvmax[1] = vert.y ;
			Vector3 vert2 = plane * parent.vertices[edges[i].v2] ;
			if (i == 0 || vert2.x < uvmin[0]) uvmin[0] = vert2.x ;
			if (i == 0 || vert2.x > uvmax[0]) uvmax[0] = vert2.x ;
			if (i == 0 || vert2.y < uvmin[1]) uvmin[1] = vert2.y ;
			if (i == 0 || vert2.y > uvmax[1]) uvmax[1] = vert2.y ;	
		}
		for (int i = 0 ; i < edges.Count-1 ; i ++) {
			// always start directly from edge 0
			tris[i*3] = edges[0].v1 ;
			// now we need to add either ep1 or ep2 depending on which way the normals are
			tris[i*3+1] = facing ? edges[i+1].v1 : edges[i+1].v2 ;
			tris[i*3+2] = facing ? edges[i+1].v2 : edges[i+1].v1 ;
			
			// also calculate uvs
			for (int v = 0 ; v < 3 ; v ++) {
				Vector3 vert = plane * parent.vertices[tris[i*3+v]] ;
				// Example: x range -0.5..1.5, vert.x 0.5 gives u = 1/2 = 0.5.
				uvs[tris[i*3+v]] = new Vector2((vert.x-uvmin[0]) / (uvmax[0]-uvmin[0]), (vert.y-uvmin[1]) / (uvmax[1]-uvmin[1])) ;
				normals[tris[i*3+v]] = facing ? plane * Vector3.back : plane * Vector3.forward; 
			}
		}
		Mesh newMesh = new Mesh () ;
		// The cap shares all parent vertices and skinning, so it deforms with the same bones; only
		// cut vertices get triangles.
		newMesh.vertices = parent.vertices ;
		newMesh.bindposes = parent.bindposes ;
		newMesh.boneWeights = parent.boneWeights ;
		newMesh.triangles = tris ;
		newMesh.uv = uvs ;
		// Normals computed in the loop are not assigned; the mesh uses recalculated ones.
		newMesh.RecalculateNormals() ;
		return newMesh ;
	}
}
