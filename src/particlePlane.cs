/*
 * Collects the particles of one horizontal cluster at height y and turns them into a flat textured
 * quad named "particle remains". renderPlane stamps the cluster from above into a render texture
 * through renderTextureStamperScript and then hides those particles; generatePlane paints a 128
 * texel texture on the CPU from a sprite sheet. Both register the plane in allPlanes and call
 * Optimize, which takes the groups of overlapping planes at similar heights from allPlanes.Groups
 * and merges each group into its first plane, by restamping (RenderMerge) or by resampling pixels
 * (Merge). Planes merged away are disabled and removed. calc_minmax must run before intersection
 * tests or merges read limit.
 */
using UnityEngine;
using System.Collections.Generic;

public class particlePlane {

	
	/// <summary>
	/// World-space extents on the ground plane: x holds world x and y holds world z, padded by half
	/// the biggest particle times particleSizeModifier.
	/// </summary>
	private limits2D limit;
	public float biggest;
	public float y;
	public List<ParticleSystem.Particle> particles;
	public List<int> particleIDs;
	public bool planeHasBeenMerged;
	public GameObject gameObj;
	public Texture texture;
	/// <summary>
	/// Filled only by Merge.
	/// </summary>
	public planeMergeData mergedat;
	private Color tint;
	
	/// <summary>
	/// Scales particle size both for the limit padding and for each particle's footprint on the CPU
	/// texture.
	/// </summary>
	private float particleSizeModifier = 1.5f;
	
	public particlePlane(float init_y)
	{
		limit = new limits2D();
		y = init_y;
		particles = new List<ParticleSystem.Particle>();
		particleIDs = new List<int>();
	}
	
	public void addParticle(ParticleSystem.Particle p, int id)
	{
		particles.Add(p);
		particleIDs.Add(id);
	}
	
	/// <summary>
	/// Builds a quad in the xz plane at plane_y with vertices relative to offset. UVs centre on 0.5
	/// and are scaled so a square texture covers only the rectangle's aspect; a 4 by 2 rectangle
	/// gives uvscaling (1,0.5) and v from 0.25 to 0.75.
	/// </summary>
	static Mesh createPlaneMeshObj(Vector3 offset, float plane_y, limits2D limits, Vector2 uvscaling)
	{
		// create a plane based on the extrema of the particle cluster
		Mesh mesh = new Mesh();
		mesh.name = "plane mesh";
		Vector3[] verts = new Vector3[4];
		verts[0] = new Vector3(limits.min.x - offset.x, plane_y - offset.y, limits.min.y - offset.z);
		verts[1] = new Vector3(limits.max.x - offset.x, plane_y - offset.y, limits.min.y - offset.z);
		verts[2] = new Vector3(limits.max.x - offset.x, plane_y - offset.y, limits.max.y - offset.z);
		verts[3] = new Vector3(limits.min.x - offset.x, plane_y - offset.y, limits.max.y - offset.z);
		mesh.vertices = verts;

		Vector2[] UVs = new Vector2[4];
		UVs[0] = new Vector2(0.5f - uvscaling.x * 0.5f, 0.5f - uvscaling.y * 0.5f);
		UVs[1] = new Vector2(0.5f + uvscaling.x * 0.5f, 0.5f - uvscaling.y * 0.5f);
		UVs[2] = new Vector2(0.5f + uvscaling.x * 0.5f, 0.5f + uvscaling.y * 0.5f);
		UVs[3] = new Vector2(0.5f - uvscaling.x * 0.5f, 0.5f + uvscaling.y * 0.5f);
		mesh.uv = UVs;

		int[] tris = new int[6]{	
			0, 2, 1, // lower left triangle
			0, 3, 2 // upper right triangle
		};
		mesh.triangles = tris;
		mesh.RecalculateNormals();

		return mesh;
	}
	
	/// <summary>
	/// Fills a square RGBA32 texture with mipmaps with transparent black; no Apply is done here, so
	/// callers call Apply after painting.
	/// </summary>
	public static Texture2D emptyTexture(int size)
	{
		Texture2D output = new Texture2D(size, size, TextureFormat.RGBA32, true);
		output.wrapMode = TextureWrapMode.Clamp;
		for (int i = 0; i < size; i++)
		{
			for (int j = 0; j < size; j++)
			{
				output.SetPixel(i,j,new Color(0.0f,0.0f,0.0f,0.0f));
			}
		}
		return output;
	}
	
	/// <summary>
	/// Vertices are built relative to pos, so the object's position plus the mesh reproduces the
	/// world-space limits.
	/// </summary>
	private void MakeGameObj(Vector3 pos, Vector2 uvscaling)
	{
		gameObj = new GameObject();
		gameObj.name = "particle remains";
		// make it a child of the scenery root if it exists
		if (gameData.Instance.scenery_root != null)
			gameObj.transform.parent = gameData.Instance.scenery_root.transform;
		gameObj.transform.position = pos;

		MeshFilter filter = gameObj.AddComponent<MeshFilter>();
		filter.mesh = createPlaneMeshObj(pos, y, limit, uvscaling);
	}
	
	/// <summary>
	/// Returns at once if this plane already has an object, so each plane is built once. It tints
	/// this plane's visible particles, swaps in renderparticles, puts the system on the stamp
	/// layer, stamps a square of side dmx from 0.5 above y looking down, restores material and
	/// layer, and hides the particles by zeroing size and colour.
	/// </summary>
	public void renderPlane(GameObject g, Color tintcol, Material matr, Material renderparticles, allPlanes existing) {
		// optimization
		if (gameObj != null)
			return;
		
		// find the min and max limits of the plane
		calc_minmax(g);
		
		tint = tintcol;
		var particlesystem = g.GetComponent<ParticleSystem>();
		
		var diff_x = limit.max.x - limit.min.x;
		var diff_y = limit.max.y - limit.min.y;
		// Stamps are square with side equal to the larger extent, so only the shorter axis is
		// scaled: 10 by 5 gives (1,0.5).
		var uvscaling = diff_x > diff_y ? (new Vector2(1, diff_y / diff_x)) : (new Vector2(diff_x / diff_y, 1));
		
		MakeGameObj(g.transform.position, uvscaling);
		// add a material and mesh renderer
		MeshRenderer mr = gameObj.AddComponent<MeshRenderer>();
		
		int textureSize = 512;
		Material oldPartMat = particlesystem.GetComponent<Renderer>().material;
		particlesystem.GetComponent<Renderer>().material = renderparticles;
		// particleIDs are used as indices into this array, so they must still match the system's
		// current particle order.
		var parts = new ParticleSystem.Particle[particlesystem.particleCount];
		particlesystem.GetParticles(parts);
		for (int i = 0; i < particleIDs.Count; i++) 
		{
			// Particles already hidden by an earlier plane have size 0 and are left untouched.
			if (parts[particleIDs[i]].size > 0.0f)
				parts[particleIDs[i]].color = tint;
		}
		particlesystem.SetParticles(parts, parts.Length);
		var dd = limit.max - limit.min;
		var dmx = Mathf.Max(dd.x,dd.y);
		var rendPos = new Vector3(limit.min.x + dd.x / 2,y + 0.5f,limit.min.y + dd.y / 2);
		var oldLayer = g.layer;
		g.layer = layers.ID_TEMPSTAMP();
		// The background is the tint with alpha 0.
		texture = renderTextureStamperScript.Instance.Stamp(rendPos, Quaternion.Euler(new Vector3(90, 0, 0)), dmx, textureSize, new Color(tint.r, tint.g, tint.b, 0f));
		particlesystem.GetComponent<Renderer>().material = oldPartMat;
		particlesystem.GetParticles(parts);
		for (int i = 0; i < particleIDs.Count; i++) 
		{
			parts[particleIDs[i]].color = Color.clear;
			parts[particleIDs[i]].size = 0.0f;
		}
		particlesystem.SetParticles(parts, parts.Length);

		// attach the texture to the plane
		mr.materials = new Material[1] { matr };
		mr.materials[0].mainTexture = texture;
		g.layer = oldLayer;
		// Added before Optimize so this plane takes part in the grouping.
		existing.Add(this);
		Optimize(existing,true,renderparticles);
	}
	

	/// <summary>
	/// For each particle, computes its footprint in texels relative to the limits and copies a
	/// randomly chosen frame of particleTex into it, writing the tint as colour and the larger of
	/// old and new alpha. With a 10 unit extent and 128 texels, a footprint starting 5 units in
	/// begins at texel 64.
	/// </summary>
	public void generatePlane(GameObject g, Texture particleTex, int stampcount, Color tint, Material matr, allPlanes existing)
	{
		// optimization
		if (gameObj != null)
			return;
		
		// find the min and max limits of the plane
		calc_minmax(g);
		
		this.tint = tint;
		MakeGameObj(g.transform.position, Vector2.one);
		// add a material and mesh renderer
		MeshRenderer mr = gameObj.AddComponent<MeshRenderer>();

		// adjust the texture of the material to the particle extents
		int texturesize = 128;
		texture = emptyTexture(texturesize);

		foreach (ParticleSystem.Particle p in particles)
		{
			float particleSize = p.size * particleSizeModifier;
			float
				xpos = p.position.x - particleSize / 2 - limit.min.x,
				ypos = p.position.z - particleSize / 2 - limit.min.y,
				xsize = particleSize / (limit.max.x - limit.min.x + biggest) * texturesize,
				ysize = particleSize / (limit.max.y - limit.min.y + biggest) * texturesize;
			
			// normalize xpos and ypos
			xpos = xpos / (limit.max.x - limit.min.x) * texturesize;
			ypos = ypos / (limit.max.y - limit.min.y) * texturesize;

			int 
				xs = clamp(xpos, 0, texturesize), 
				xe = clamp(xpos + xsize, 0, texturesize),
				ys = clamp(ypos, 0, texturesize),
				ye = clamp(ypos + ysize, 0, texturesize);
			
			Texture2D tt = (Texture2D)particleTex;
			// Frames are stacked vertically in particleTex, each tt.width texels tall, so rs is
			// the y offset of the chosen frame.
			int rs = Random.Range(0,stampcount) * tt.width;
			for (int x = xs; x < xe; x++)
				for (int y = ys;  y < ye; y++)
				{
					int texX = (int)Mathf.Round((float)(x - xs) / (float)(xe - xs) * tt.width);
					int texY = (int)Mathf.Round((float)(y - ys) / (float)(ye - ys) * tt.width);
					Color txcol = tt.GetPixel(texX, texY + rs);
					Color curcol = (texture as Texture2D).GetPixel(x, y);
					(texture as Texture2D).SetPixel(x, y, new Color(tint.r, tint.g, tint.b, Mathf.Max(txcol.a,curcol.a)));
				}
		}

		// attach the texture to the plane
		mr.materials = new Material[1]{matr};
		mr.materials[0].mainTexture = texture;
		existing.Add(this);
		Optimize(existing,false,null);
		(texture as Texture2D).Apply();
	}
	
	/// <summary>
	/// Rounds to the nearest integer, then clamps into [nmin, nmax]: 130.6 with nmax 128 gives 128,
	/// and -0.4 gives 0.
	/// </summary>
	public static int clamp(float num, int nmin, int nmax)
	{
		return Mathf.Max(nmin, Mathf.Min(nmax, (int)Mathf.Round(num)));
	}
	
	/// <summary>
	/// Reads particles[0], so the list must hold at least one particle. With biggest 2 and modifier
	/// 1.5, each side of the box is extended by 1.5.
	/// </summary>
	protected void calc_minmax(GameObject g)
	{
		limit.min = new Vector2(particles[0].position.x, particles[0].position.z);
		limit.max = new Vector2(particles[0].position.x, particles[0].position.z);
		biggest = particles[0].size;
		
		foreach (ParticleSystem.Particle p in particles)
		{
			if (p.position.x < limit.min.x)
				limit.min.x = p.position.x;
			if (p.position.z < limit.min.y)
				limit.min.y = p.position.z;
			if (p.position.x > limit.max.x)
				limit.max.x = p.position.x;
			if (p.position.z > limit.max.y)
				limit.max.y = p.position.z;
			if (p.size > biggest)
				biggest = p.size;
		}
		
		limit.min.x -= (biggest / 2) * particleSizeModifier;
		limit.min.y -= (biggest / 2) * particleSizeModifier;
		limit.max.x += (biggest / 2) * particleSizeModifier;
		limit.max.y += (biggest / 2) * particleSizeModifier;
		
	}
	
	/// <summary>
	/// Returns the union box of the planes' limits; Vector2 is a struct, so widening o does not
	/// change the first plane's limit.
	/// </summary>
	protected static limits2D calc_mergeminmax(List<particlePlane> planes)
	{
		if (planes.Count < 1)
			Debug.Log("whaaat?");
		
		limits2D o = new limits2D();
		o.min = planes[0].limit.min;
		o.max = planes[0].limit.max;

		foreach (particlePlane p in planes)
		{
			if (p.limit.min.x < o.min.x)
				o.min.x = p.limit.min.x;
			if (p.limit.min.y < o.min.y)
				o.min.y = p.limit.min.y;
			if (p.limit.max.x > o.max.x)
				o.max.x = p.limit.max.x;
			if (p.limit.max.y > o.max.y)
				o.max.y = p.limit.max.y;
		}
		return o;
	}

	/// <summary>
	/// Strict overlap on both ground axes, so boxes that only touch do not count, plus heights
	/// closer than Z_SHARE_THRESHOLD.
	/// </summary>
	public static bool planesIntersect(particlePlane p1, particlePlane p2)
	{
		return (p1.limit.max.x > p2.limit.min.x &&
			p2.limit.max.x > p1.limit.min.x &&
			p1.limit.max.y > p2.limit.min.y &&
			p2.limit.max.y > p1.limit.min.y &&
			Mathf.Abs(p1.y - p2.y) < persistentParticleScript.Z_SHARE_THRESHOLD);
	}
	
	/// <summary>
	/// The planeHasBeenMerged flag makes this run once per plane. Unity defers Destroy to the end
	/// of the frame, so the renderer can still be reached on the following lines.
	/// </summary>
	public void disablePlane(allPlanes all)
	{
		if (!planeHasBeenMerged)
		{
			// release existing render texture in global system (the CPU path's texture is none)
			if (texture is RenderTexture)
				renderTextureStamperScript.Instance.Release(texture as RenderTexture);
			
			// delete game object
			GameObject.Destroy(gameObj);
			
			// null out material and texture (temp)
			gameObj.GetComponent<MeshRenderer>().enabled = false;
			gameObj.GetComponent<MeshRenderer>().material.mainTexture = null;
			
			// emphasize
			planeHasBeenMerged = true;
			all.Remove(this);
		}
	}
	
	
	/// <summary>
	/// Group ids index all.all in the order Groups saw it, so they are read against a copy. Ids 1
	/// to freeid-1 are visited and groups with fewer than two members are skipped. Returns true
	/// when this plane has any nonzero group id.
	/// </summary>
	public bool Optimize(allPlanes all, bool render, Material planemat) {
		bool ret = false;
		int[] gs = all.Groups();
		// A merge removes planes from all.all, so the groups are read from a copy in Groups' order.
		List<particlePlane> planes = new List<particlePlane>(all.all);
		int mergecount = 0;
		for (int i = 1; i < all.freeid; i++)
		{
			List<particlePlane> mergethese = new List<particlePlane>();
			for (int j = 0; j < planes.Count; j++)
			{
				if (gs[j] > 0 && gs[j] == i)
					mergethese.Add(planes[j]);
				if (planes[j] == this && gs[j] > 0)
					ret = true;
			}
			if (mergethese.Count > 1)
			{
				if (render)
					RenderMerge(mergethese, all, planemat);
				else
					Merge (mergethese, all);
				mergecount++;
			}
		}
		return ret;
	}

	/// <summary>
	/// Every quad in the group gets planemat with its own texture kept and goes on the stamp layer;
	/// one stamp over the union box becomes the first plane's texture, that plane takes the union
	/// limits and mesh with its original material, and the other planes are disabled.
	/// </summary>
	public static void RenderMerge(List<particlePlane> planes, allPlanes all, Material planemat)
	{
		limits2D mergemm = calc_mergeminmax(planes);
		MeshFilter filter = planes[0].gameObj.GetComponent<MeshFilter>();
		MeshRenderer renderer = planes[0].gameObj.GetComponent<MeshRenderer>();
		Material mat = renderer.material;
		
		var diff_x = mergemm.max.x - mergemm.min.x;
		var diff_y = mergemm.max.y - mergemm.min.y;
		var uvscaling = diff_x > diff_y ? (new Vector2(1, diff_y / diff_x)) : (new Vector2(diff_x / diff_y, 1));
		
		Mesh realMesh = createPlaneMeshObj(planes[0].gameObj.transform.position, planes[0].y, mergemm, uvscaling);
		
		
		
		int textureSize = 512;
		int oldLayer = planes[0].gameObj.layer;
		Texture bakedTexture;
		
		foreach (particlePlane p in planes)
		{
			p.gameObj.layer = layers.ID_TEMPSTAMP();
			bakedTexture = p.gameObj.GetComponent<Renderer>().material.mainTexture;
			p.gameObj.GetComponent<Renderer>().material = planemat;
			p.gameObj.GetComponent<Renderer>().material.mainTexture = bakedTexture;
		}
			
		var dd = mergemm.max - mergemm.min;
		var dmx = Mathf.Max(dd.x,dd.y);
		var rendPos = new Vector3(mergemm.min.x + dd.x / 2,planes[0].y + 0.5f,mergemm.min.y + dd.y / 2);
		
		// Kept so the first plane's previous render texture is released only after the new stamp,
		// which still draws it through the quad.
		var tt = planes[0].texture as RenderTexture;
		
		planes[0].texture = renderTextureStamperScript.Instance.Stamp(rendPos, Quaternion.Euler(new Vector3(90, 0, 0)), dmx, textureSize, new Color(planes[0].tint.r, planes[0].tint.g, planes[0].tint.b, 0f));
		// release existing render textures from global system
		renderTextureStamperScript.Instance.Release(tt);
		
		
		// set up mesh filter for new plane
		planes[0].limit = mergemm;
		filter.mesh = realMesh;
			
		// set up universal material
		renderer.materials = new Material[1] { mat};
		renderer.materials[0].mainTexture = planes[0].texture;

		foreach (particlePlane p in planes)
		{
			// Layers are restored on every plane before the others are disabled.
			p.gameObj.layer = oldLayer;
			if (p != planes[0])
				p.disablePlane(all);
		}
	}

	/// <summary>
	/// Places each plane's texture inside a 128 texel merged texture, then for every merged texel
	/// keeps the highest alpha among planes covering it. With a union 20 wide and a plane starting
	/// 5 in and 10 wide: px 32, pxs 64, pwidth 64, twidth 0.5, so merged texel 42 reads source
	/// texel 20.
	/// </summary>
	public static void Merge(List<particlePlane> planes, allPlanes all)
	{
		limits2D mergemm = calc_mergeminmax(planes);
		MeshFilter filter = planes[0].gameObj.GetComponent<MeshFilter>();
		MeshRenderer renderer = planes[0].gameObj.GetComponent<MeshRenderer>();
		
		filter.mesh = createPlaneMeshObj(planes[0].gameObj.transform.position, planes[0].y, mergemm, Vector2.one);
		int texturesize = 128;
		Texture2D merged = emptyTexture(texturesize);
		
		// calculate position and tiling for merged texture
		foreach (particlePlane p in planes)
		{
			p.mergedat = new planeMergeData();
			p.mergedat.px = p.limit.min.x - mergemm.min.x;
			p.mergedat.py = p.limit.min.y - mergemm.min.y;
			p.mergedat.pxs = (p.limit.max.x - p.limit.min.x) / (mergemm.max.x - mergemm.min.x) * texturesize;
			p.mergedat.pys = (p.limit.max.y - p.limit.min.y) / (mergemm.max.y - mergemm.min.y) * texturesize;
			
			// normalize xpos and ypos
			p.mergedat.px = p.mergedat.px / (mergemm.max.x - mergemm.min.x) * texturesize;
			p.mergedat.py = p.mergedat.py / (mergemm.max.y - mergemm.min.y) * texturesize;
			
			p.mergedat.pxmin = clamp(p.mergedat.px, 0, texturesize);
			p.mergedat.pxmax = clamp(p.mergedat.px + p.mergedat.pxs, 0, texturesize);
			p.mergedat.pymin = clamp(p.mergedat.py, 0, texturesize);
			p.mergedat.pymax = clamp(p.mergedat.py + p.mergedat.pys, 0, texturesize);

			p.mergedat.pwidth = p.mergedat.pxmax - p.mergedat.pxmin;
			p.mergedat.pheight = p.mergedat.pymax - p.mergedat.pymin;

			// Source textures are square, so width serves for both ratios.
			p.mergedat.twidth = (float)p.mergedat.pwidth / (float)p.texture.width; // width == height
			p.mergedat.theight = (float)p.mergedat.pheight / (float)p.texture.width;
			
		}
		

		for (int i = 0; i < texturesize; i++)
			for (int j = 0; j < texturesize; j++)
			{
				// merged starts fully transparent, so alpha begins at 0.
				Color c = merged.GetPixel(i,j);
				float alpha = c.a;
				foreach (particlePlane p in planes)
				{
					// The strict greater-than leaves the first row and column of each plane's
					// region unsampled.
					if (i - p.mergedat.pxmin > 0 &&
						j - p.mergedat.pymin > 0 &&
						i - p.mergedat.pxmin < p.mergedat.pwidth &&
						j - p.mergedat.pymin < p.mergedat.pheight)
					{
						int ti = (int)Mathf.Round((i - p.mergedat.pxmin) / p.mergedat.twidth);
						int tj = (int)Mathf.Round((j - p.mergedat.pymin) / p.mergedat.theight);
						
						c = (p.texture as Texture2D).GetPixel(ti,tj);
						alpha = Mathf.Max(c.a, alpha);
					}
				}
				merged.SetPixel(i,j,new Color(planes[0].tint.r, planes[0].tint.g, planes[0].tint.b, alpha));

			}


		foreach (particlePlane p in planes)
			if (p != planes[0])
				p.disablePlane(all);
	
		merged.Apply();
		planes[0].limit = mergemm;
		// Sets the first plane's texture and its material's main texture to the merged result in
		// one statement.
		renderer.materials[0].mainTexture = planes[0].texture = merged;
	}
}
