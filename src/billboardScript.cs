using UnityEngine;

// gives the object a flat textured quad mesh of the chosen size
public class billboardScript : MonoBehaviour {
	/// <summary>
	/// Material for the quad, despite the field name.
	/// </summary>
	public Material texture ;
	public float size = 0.2f ;
	// Use this for initialization
	void Start () {
		this.gameObject.AddComponent<MeshRenderer>() ;
		this.gameObject.AddComponent<MeshFilter>() ;
		this.gameObject.GetComponent<MeshFilter>().mesh = makeQuad(size) ;
		GetComponent<MeshRenderer>().material = texture ;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Builds a 1 by 1 quad scaled in the XY plane; scale 0.2 gives corners at plus or minus 0.1.
	/// </summary>
	public static Mesh makeQuad(float scale) {
		Mesh mesh = new Mesh() ;
		Vector3[] verts = new Vector3[4] ;
		Vector3[] normals = new Vector3[4] ;
		Vector2[] uvs = new Vector2[4] ;
		int[] indices = new int[6] ;
		
		verts[0] = new Vector3(-scale/2, -scale/2, 0);
		verts[1] = new Vector3(scale/2, -scale/2, 0);
		verts[2] = new Vector3(-scale/2, scale/2, 0);
		verts[3] = new Vector3(scale/2, scale/2, 0);

		for (int i = 0 ; i < 4 ; i ++) {
			// Normals point along -Z, the way the quad's winding faces.
			normals[i] = Vector3.back ;
		}
		
		// bottom left
		uvs[0] = new Vector2(0,0) ;
		// bottom right
		uvs[1] = new Vector2(1,0) ;
		// top left
		uvs[2] = new Vector2(0,1);
		// top right
		uvs[3] = new Vector2(1,1);
		
		// Two triangles, (0,2,1) and (1,2,3), sharing the diagonal from 1 to 2; this winding faces
		// -Z.
		indices[0] = 0 ;
		indices[1] = 2 ;
		indices[2] = 1 ;
		indices[3] = 1 ;
		indices[4] = 2 ;
		indices[5] = 3 ;
		
		mesh.vertices = verts ;
		mesh.uv = uvs ;
		mesh.triangles = indices ;
		mesh.normals = normals ;		
		return mesh ;
	}
}
