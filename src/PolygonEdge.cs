/*
 * Stores an edge as two vertex indices and compares edges by position, so two indices closer than
 * a tiny squared distance count as the same point; Link records in e1 or e2 which end of each edge
 * touches the other.
 */
using UnityEngine;

// this is a little class that lets you represent a polygon edge
public class PolygonEdge {
	public int v1 ;
	public int v2 ;
	public PolygonEdge e1; // links to neighbouring edges
	public PolygonEdge e2 ;
	
	public PolygonEdge (int vertID1, int vertID2) {
		v1 = vertID1 ;
		v2 = vertID2 ;
	}
	
	public static bool Same(int v1, int v2, Vector3[] verts) {
		if (v1 == v2) 
			return true ;
		// Squared length avoids a square root; the cutoff means points about 0.001 units apart or
		// closer match.
		return (verts[v1] - verts[v2]).sqrMagnitude < 1.0000001e-06f ;
	}
	
	public bool SharesVertex(PolygonEdge edge, Vector3[] verts) {
		if (Same(edge.v1, v1, verts))
			return true ;
		if (Same(edge.v1, v2, verts))
			return true ;
		if (Same(edge.v2, v1, verts))
			return true ;
		if (Same(edge.v2, v2, verts))
			return true ;
		return false ;
	}
	
	public bool SharesBothVertices(PolygonEdge edge, Vector3[] verts) {
		if (Same(v1, edge.v1, verts) && Same(v2, edge.v2, verts))
			return true ;
		if (Same(v1, edge.v2, verts) && Same(v2, edge.v1, verts))
			return true ;
		return false ;
	}
	
	/// <summary>
	/// Ends are tried in order and only the first match links; a match at this edge's v1 fills e1,
	/// at v2 fills e2, and the same rule sets the other edge's slot.
	/// </summary>
	public void Link(PolygonEdge edge, Vector3[] verts) {
		if (Same( edge.v1, v1, verts)) {
			e1 = edge ;
			edge.e1 = this ;
		} else if (Same( edge.v1, v2, verts)) {
			e2 = edge ;
			edge.e1 = this ;
		} else if (Same( edge.v2, v1, verts)) {
			e1 = edge ;
			edge.e2 = this ;
		} else if (Same( edge.v2, v2, verts)) {
			e2 = edge ;
			edge.e2 = this ;
		}
	}
}
