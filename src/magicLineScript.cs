/*
 * Turns a stream of points passed to add into a drawn line: each point becomes a segment stored
 * relative to this object's position, the strip mesh is rebuilt from a thinned copy of the
 * segments, and shapeRecognition classifies the whole list after every point. When a rune type is
 * matched, one effect prefab is spawned as a child, kept at the segments' centroid and given a ray
 * mesh along the first segment's normal. Start must run before add so the "currentseg" child
 * preview is found; Update only swaps in glowMaterial for two rune types.
 */
using UnityEngine;
using System.Collections.Generic;

public class magicLineScript : MonoBehaviour {

	public	Material	glowMaterial;
	/// <summary>
	/// Set to true only inside add, and never cleared here.
	/// </summary>
	public	bool		isFinished = false;
	
	/// <summary>
	/// Created by the first add call; positions are offsets from transform.position at the time
	/// each point was added.
	/// </summary>
	protected List<magicLineSeg> segments	= null;
	/// <summary>
	/// Rebuilt from scratch by every makeMesh call and holds only the segments kept after
	/// straightening.
	/// </summary>
	protected List<magicLineSeg> drawSegments	= null;

	protected	runes.TYPE	type = runes.TYPE.NONE;
	
	private	GameObject	lightEffect = null;
	
	public	GameObject	tempMesh	= null;
	
	/// <summary>
	/// Length of the ray mesh's bounds diagonal, written by makeRayMesh; it stays 0 until the first
	/// rune match has built a ray mesh.
	/// </summary>
	protected	float	meshsize = 0.0f;

	// Use this for initialization
	void Start ()  {
		type	= runes.TYPE.NONE;
		// The preview child gets a thin strip 0.04 wide and one unit long, is hidden here, and is
		// moved to each new point by add.
		tempMesh	= transform.Find ("currentseg").gameObject;
		tempMesh.GetComponent<MeshFilter>().mesh = makeTempMesh();
		tempMesh.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Returns Vector2.zero while the list is empty.
	/// </summary>
	public Vector2 normal()	{
		if (segments.Count > 0)
			return segments[0].normal;
		return Vector2.zero;
	}
	
	/// <summary>
	/// Averages the stored offsets and shifts the result back to world space, e.g. offsets (0,0,0)
	/// and (2,0,0) with the object at (1,0,0) give (2,0,0).
	/// </summary>
	public Vector3 middlePosition()	{
		Vector3 ret	= new Vector3(0,0,0);
		foreach (magicLineSeg seg in segments)
			ret += seg.position;
		ret	/= segments.Count;
		ret += transform.position;
		return ret;
	}
	
	public	void	add(Vector3 pos, Vector3 norm) {
		if (segments == null)
			segments	= new List<magicLineSeg>();
		
		magicLineSeg seg = new magicLineSeg();
		seg.position	= pos - transform.position;
		seg.normal	= norm;
		
		if (tempMesh) {
			tempMesh.transform.position = pos;
		}

		// The previous last segment is recalculated now that its next neighbour exists; the very
		// first segment gets Vector3.zero as its previous neighbour, and the new segment gets
		// Vector3.zero as its next one until another point arrives.
		if (segments.Count > 0) {
			if (segments.Count > 1)
				segments[segments.Count-1].calculate(segments[segments.Count-2].position, seg.position);
			else
				segments[segments.Count-1].calculate(Vector3.zero , seg.position);
			
			seg.calculate(segments[segments.Count-1].position, Vector3.zero);
			seg .calculate2d(segments[0], segments[segments.Count-1]);	
		} else {
			seg.calculate2d(seg, null);
		}
		
		
		segments.Add(seg);
		
		// The type is recomputed from the full list on every point, but the effect below is
		// created only once, so a later change of type does not replace it.
		type = shapeRecognition.match(segments);
		if (type	!= runes.TYPE.NONE) {
			// meshsize here still holds the value from the previous makeRayMesh call, so on the
			// first match the comparison is against 0.
			if (shapeRecognition.lengthOfLastLine(segments) > meshsize/2) {
				isFinished = true;
			}
			
			if (lightEffect == null) {
				if (type == runes.TYPE.FILAMENT)
					lightEffect	= Instantiate( virtualResources.Instance.Load("effect_prefabs/rune_filament")) as GameObject;
				if (type == runes.TYPE.SUMMON)
					lightEffect	= Instantiate( virtualResources.Instance.Load("effect_prefabs/rune_summon")) as GameObject;
				if (type == runes.TYPE.INFERNO)
					lightEffect	= Instantiate( virtualResources.Instance.Load("effect_prefabs/rune_inferno")) as GameObject;
				lightEffect.transform.parent	= this.transform;
				// Counted once per line, when its effect is first created.
				statKeeper.Instance.stats [statKeeper.TYPE.SPECIAL_MARKS_MADE].number++;
			}
			// Moved to the centroid after every point; except for INFERNO it is lifted 0.3 units
			// along the first segment's normal.
			lightEffect.transform.position	= middlePosition();
			if (type != runes.TYPE.INFERNO)
				lightEffect.transform.position	+= segments[0].normal * 0.3f;
			
			Transform dirlight = lightEffect.transform.Find("directionalEffect");
			if (dirlight) {
				dirlight.transform.LookAt( lightEffect.transform.position + segments[0].normal);
			}
			
			
			// At the lowest quality setting every Light under the effect is turned off.
			if (gameData.Instance.gfxQuality () == gameData.renderQuality.MIN) {
				foreach (Light l in lightEffect.GetComponentsInChildren<Light>()) {
					l.enabled = false;
				}
			}
			
			// Ray length is 0.2 by default and 1 for FILAMENT and INFERNO.
			float ls = 0.2f;
			if (type == runes.TYPE.FILAMENT) ls = 1;
			if (type == runes.TYPE.INFERNO) ls = 1;
			
			// Segment positions are relative to this object, while the effect sits at its own
			// local offset; subtracting that offset puts the ray mesh back on the drawn line in
			// the effect's space.
			lightEffect.GetComponent<MeshFilter>().mesh = makeRayMesh(-lightEffect.transform.localPosition, ls);

		}
		
		// A strip needs two segments: makeMesh allocates (count-1)*6 triangle indices.
		if (segments.Count > 1) {
			this.GetComponent< MeshFilter >().mesh = makeMesh();
		}
	}
	
	/// <summary>
	/// Builds two vertices per segment, one on the line and one raylength along its normal, joining
	/// each consecutive pair into a quad of two triangles; 3 segments give 6 vertices and 12
	/// indices. V advances 0.25 per segment from 0.5.
	/// </summary>
	protected	Mesh makeRayMesh( Vector3 offset, float raylength) {
		Mesh	mesh	= new Mesh();
		Vector3[]	vertices	= new Vector3[segments.Count*2];
		Vector3[]	normals		= new Vector3[segments.Count*2];
		Vector2[]	uv	= new Vector2[segments.Count*2];
		int[] 		tris= new int[(segments.Count-1) *2* 3];
		
		for (int i = 0; i < segments.Count; ++i) {
			vertices[i*2]		= segments[i].position + offset;
			vertices[i*2+1]		= segments[i].position + segments[i].normal * raylength + offset;
			
			normals[i*2]		= segments[i].normal;
			normals[i*2+1]		= segments[i].normal;
			
			uv[i*2]	= new Vector2( 0.1f,  0.5f + (float)i/4);
			uv[i*2+1]	= new Vector2( 0.9f,  0.5f + (float)i/4);
			
			if (i > 0) {
				tris[(i-1)*2*3]	= i*2;
				tris[(i-1)*2*3+1]	= i*2+1;
				tris[(i-1)*2*3+2]	= (i-1)*2;
				
				tris[((i-1)*2+1)*3]	= (i-1)*2;
				tris[((i-1)*2+1)*3+1]= i*2+1;
				tris[((i-1)*2+1)*3+2]	= (i-1)*2+1;
			}
		}
		
		mesh.vertices	= vertices;
		mesh.uv			= uv;
		mesh.triangles	= tris;
		mesh.normals	= normals;
		// Stored for the isFinished test in add.
		meshsize	= mesh.bounds.size.magnitude;
		return mesh;
	}
	
	
	/// <summary>
	/// A single quad facing up, spanning x from -0.02 to 0.02 and z from 0 to 1, with v running
	/// from 0 to 0.25.
	/// </summary>
	protected 	Mesh	makeTempMesh () {
		Mesh	mesh	= new Mesh();
		Vector3[]	vertices	= new Vector3[4];
		Vector3[]	normals		= new Vector3[4];
		Vector2[]	uv	= new Vector2[4];
		int[] 		tris= new int[(2) * 3];
		
		for (int i = 0; i < 2; ++i) {
			vertices[i*2]		= new Vector3(-0.02f, 0, i);
			vertices[i*2+1]		= new Vector3(0.02f, 0, i);
			
			normals[i*2]		= Vector3.up;
			normals[i*2+1]		= Vector3.up;
			
			uv[i*2]	= new Vector2( 0.4f,  0.0f + (float)i/4);
			uv[i*2+1]	= new Vector2( 0.6f,  0.0f + (float)i/4);
			
			if (i > 0) {
				tris[(i-1)*2*3]	= i*2;
				tris[(i-1)*2*3+1]	= i*2+1;
				tris[(i-1)*2*3+2]	= (i-1)*2;
				
				tris[((i-1)*2+1)*3]	= (i-1)*2;
				tris[((i-1)*2+1)*3+1]= i*2+1;
				tris[((i-1)*2+1)*3+2]	= (i-1)*2+1;
			}
		}
		
		mesh.vertices	= vertices;
		mesh.uv			= uv;
		mesh.triangles	= tris;
		mesh.normals	= normals;
		return mesh;

	}
	
	
	protected Mesh makeMesh() {
		// Always keeps the first two and last two segments; an interior one is kept if its 2D
		// angle differs by more than angleTreshold from the last kept segment or a neighbour, or
		// if either adjacent pair bends. Because the first four indices are handled before, i-2
		// and i+2 stay in range and lastKept is never null.
		float	angleTreshold	= 0.05f;//when straightening the line
		drawSegments	= new List<magicLineSeg>();
		magicLineSeg	lastKept	= null;
		int	temp_index	= 0;
		for (int i = 0; i < segments.Count; ++i) {	//strip lines to make looks nicer
			// The original index drives the UVs below, so dropping straight segments does not
			// stretch the texture along the line.
			segments[i].temp_index = i;
			bool add =false;
			if (i == 0 || i == 1 || i == segments.Count-1 || i == segments.Count-2) add = true;
			
			else if (Mathf.Abs(magicLineSeg.deltaAngle(segments[i].angle2d, lastKept.angle2d)) > angleTreshold) add = true;
			
			else if (Mathf.Abs(magicLineSeg.deltaAngle(segments[i].angle2d, segments[i-1].angle2d)) > angleTreshold) add = true;
			else if (Mathf.Abs(magicLineSeg.deltaAngle(segments[i].angle2d, segments[i+1].angle2d)) > angleTreshold) add = true;
			
			else if (Mathf.Abs(magicLineSeg.deltaAngle(segments[i-1].angle2d, segments[i-2].angle2d)) > angleTreshold) add = true;
			else if (Mathf.Abs(magicLineSeg.deltaAngle(segments[i+1].angle2d, segments[i+2].angle2d)) > angleTreshold) add = true;
			
			if (add) {
				drawSegments.Add(segments[i]);
				lastKept	= segments[i];
			}
		}
		
		Mesh	mesh	= new Mesh();
		Vector3[]	vertices	= new Vector3[drawSegments.Count*2];
		Vector3[]	normals		= new Vector3[drawSegments.Count*2];
		Vector2[]	uv	= new Vector2[drawSegments.Count*2];
		int[] 		tris= new int[(drawSegments.Count-1) *2* 3];
		
		for (int i = 0; i < drawSegments.Count; ++i) {
			// Uses each kept segment's vertex1 and vertex2, which calculate fills in.
			vertices[i*2]		= drawSegments[i].vertex1;
			vertices[i*2+1]		= drawSegments[i].vertex2;
			
			normals[i*2]		= drawSegments[i].normal;
			normals[i*2+1]		= drawSegments[i].normal;
			
			uv[i*2]	= new Vector2( 0.4f,  0.5f + (float) drawSegments[i].temp_index  /4);
			uv[i*2+1]	= new Vector2( 0.6f,  0.5f + (float) drawSegments[i].temp_index /4);
			
			if (i > 0) {
				tris[(i-1)*2*3]	= i*2;
				tris[(i-1)*2*3+1]	= i*2+1;
				tris[(i-1)*2*3+2]	= (i-1)*2;
				
				tris[((i-1)*2+1)*3]	= (i-1)*2;
				tris[((i-1)*2+1)*3+1]= i*2+1;
				tris[((i-1)*2+1)*3+2]	= (i-1)*2+1;
			}
		}
		
		mesh.vertices	= vertices;
		mesh.uv			= uv;
		mesh.triangles	= tris;
		mesh.normals	= normals;
		return mesh;
	}
	
	/// <summary>
	/// Reassigned every frame; other rune types keep whatever material the renderer already has.
	/// </summary>
	void Update() {
		if (type == runes.TYPE.FILAMENT) {
			GetComponent<MeshRenderer>().material = glowMaterial;
		}
		
		if (type == runes.TYPE.SUMMON) {
			GetComponent<MeshRenderer>().material = glowMaterial;
		}
	}
	

}
