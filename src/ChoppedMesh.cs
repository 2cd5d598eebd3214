using UnityEngine;

// a little class that holds the cut version of the mesh 
public class ChoppedMesh {
	/// <summary>
	/// outer/outerCap stay on the original object, inner/innerCap go on the severed clone.
	/// </summary>
	public Mesh outer ;
	public Mesh outerCap ;
	public Mesh inner ;
	public Mesh innerCap ;
	public SplitMeshEdges edges ;
	public Vector3 pointOfCut ;

	public ChoppedMesh(Mesh _outer, Mesh _outerCap, Mesh _inner, Mesh _innerCap, SplitMeshEdges _edges, Vector3[] _verts, GameObject _obj, Vector3 _pointOfCut) {
		outer = _outer ;
		outerCap = _outerCap ;
		inner = _inner ;
		innerCap = _innerCap ;
		edges = _edges ;
		pointOfCut = _pointOfCut ;
	}	
}
