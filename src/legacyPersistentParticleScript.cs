/*
 * Once an emitter's particles have nearly stopped, bakes them into flat textured quads and
 * disables the particle renderer. Particles are grouped by the height of their bottom edge. Each
 * group gets XZ bounds, a four-vertex quad at that height, and a 128x128 texture stamped with the
 * particle texture's alpha.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the particles that share one height y, plus the XZ bounds (min.y and max.y store Z) used
/// to size the quad and place particles on its texture.
/// </summary>
public class legacyParticlePlane {
	public Vector2 min, max;
	public float biggest;
	public float y;
	public List<Particle> particles;
	
	private float particleSizeModifier = 1.5f;
	
	public legacyParticlePlane(float init_y) {
		y = init_y;
		particles = new List<Particle>();
	}
	
	public void addParticle(Particle p) {
		particles.Add(p);
	}
	
	public void generatePlane(GameObject g, Texture particleTex, Material matr) {
		if(g.GetComponent<MeshFilter>()) {
			return;
		}
		
		calc_minmax(g);
		
		GameObject plane = new GameObject();
		plane.name = "particle remains";
		plane.transform.parent = g.transform.parent;
		plane.transform.position = g.transform.position;
		MeshFilter mf = plane.AddComponent<MeshFilter>();
		MeshRenderer mr = plane.AddComponent<MeshRenderer>();
		Mesh m = new Mesh();
		m.name = "plane mesh";
		
		float x = g.transform.position.x;
		float y2 = g.transform.position.y;
		float z = g.transform.position.z;
		
		// Vertices are offsets from the target's position, because the new plane is placed at that
		// position.
		m.vertices = new Vector3[]{new Vector3(min.x - x, y - y2, min.y-z), 
								 new Vector3(max.x - x, y - y2, min.y-z), 
								 new Vector3(max.x - x, y - y2, max.y-z), 
								 new Vector3(min.x - x, y - y2, max.y-z)
								 };
		
		m.uv = new Vector2[]{new Vector2(0,0), new Vector2(1,0), new Vector2(1,1), new Vector2(0,1)};
        m.triangles = new int[]{0,2,1, 0,3,2};
		m.RecalculateNormals();
		mf.mesh = m;
		
		int res = 128;
		Texture2D tex = new Texture2D(res, res,TextureFormat.RGBA32, true);
		
		for(int i = 0; i < res; i++) {
			for(int j = 0; j < res; j++) {
				tex.SetPixel(i, j, new Color(0,0,0,0));
			}
		}
		
		foreach(Particle p in particles) {
			float size = p.size*particleSizeModifier;
			
			// The x*0.0f term adds nothing, so this is the particle's left edge measured from min.
			// Example: bounds -1..1, particle x 0.5, scaled size 0.3 gives 1.35, and 1.35/2*128 ≈
			// 86.4, so startX is 86.
			float transX = p.position.x - x*0.0f - size/2.0f - min.x;
			float transZ = p.position.z - z*0.0f - size/2.0f - min.y;
			
			// This is the texel span of the stamp. In the same example with biggest 0.2,
			// 0.3/2.2*128 ≈ 17.5, so endX rounds 103.9 to 104.
			float sizeX = size/(max.x - min.x + biggest)*res;
			float sizeZ = size/(max.y - min.y + biggest)*res;
			
			transX /= max.x - min.x;
			transZ /= max.y - min.y;
			transX *= res;
			transZ *= res;
			
			
			
			int startX = clamp(transX, 0, res);
			int endX = clamp(transX + sizeX, 0, res);
			
			int startZ = clamp(transZ, 0, res);
			int endZ = clamp(transZ + sizeZ, 0, res);
			
			Texture2D pTex = (Texture2D)particleTex;
			
			for(int i = startX; i < endX; i++) {
				for(int j = startZ; j < endZ; j++) {
					int pX =(int)Mathf.Round((i - startX)/(float)(endX-startX) * pTex.width);
					int pY =(int)Mathf.Round((j - startZ)/(float)(endZ-startZ) * pTex.width);
					Color pCol = pTex.GetPixel(pX,pY);
										
					Color oldCol = tex.GetPixel(i,j);
					// Keeping the larger alpha lets overlapping particles merge instead of a later
					// particle overwriting an earlier one.
					tex.SetPixel(i,j, new Color(0.3215686f,0,0, Mathf.Max(pCol.a, oldCol.a)));
				}
			}
		}
		
		tex.Apply();
		
		Material[] mats = new Material[1];
		mats[0] = matr;
		mr.materials = mats;
		
		mr.materials[0].mainTexture = tex;
	}
	
	/// <summary>
	/// Rounds to the nearest integer, then limits the result to the range nmin..nmax inclusive.
	/// </summary>
	int clamp(float num, int nmin, int nmax) {
		return Mathf.Max(nmin, Mathf.Min(nmax, (int)Mathf.Round(num)));
	}
	
	/// <summary>
	/// Reads particles[0] without a check. Each plane is created just before a particle is added to
	/// it, so the list is never empty here. The bounds are widened by half the largest scaled size
	/// so particles at the edges fit.
	/// </summary>
	protected void calc_minmax(GameObject g) {
		min = new Vector2( particles[0].position.x, particles[0].position.z);
		max = new Vector2( particles[0].position.x, particles[0].position.z);
		biggest = particles[0].size;
		
		foreach(Particle p in particles) {
			if(p.position.x < min.x) {
				min.x = p.position.x;
			}
			if(p.position.z < min.y) {
				min.y = p.position.z;
			}
			
			if(p.position.x  > max.x) {
				max.x = p.position.x;
			}
			if(p.position.z > max.y) {
				max.y = p.position.z;
			}
			
			if(p.size > biggest) {
				biggest = p.size;
			}
		}
		
		min.x-= biggest/2.0f*particleSizeModifier;
		min.y -= biggest/2.0f*particleSizeModifier;
		max.x +=  biggest/2.0f*particleSizeModifier;
		max.y += biggest/2.0f*particleSizeModifier;
	}
}

public class legacyPersistentParticleScript : MonoBehaviour {

public Material planeMaterial;

private float timer;

// Use this for initialization
void Start () {
	timer = 0;
}

void drawParticles() {
	ParticleEmitter em = gameObject.GetComponent<ParticleEmitter>();
	
	List<legacyParticlePlane> planes = new List<legacyParticlePlane>();
	foreach(Particle p in em.particles) {
		float plane = p.position.y - p.size/2.0f;
		
		// A particle joins the first plane whose height is within 0.1 of its own; otherwise it
		// starts a new plane.
		legacyParticlePlane partPlane = planes.Find( delegate(legacyParticlePlane pp)             {return Mathf.Abs (pp.y - plane) < 0.1f;} );
				
		if(partPlane == null) {
			partPlane = new legacyParticlePlane(plane);
			planes.Add(partPlane);
		}
		
		partPlane.addParticle(p);
	}
	
	foreach(legacyParticlePlane pp in planes) {
		pp.generatePlane(transform.parent.gameObject, gameObject.GetComponent<ParticleRenderer>().material.mainTexture, planeMaterial);	
	}

}

bool allParticlesStatic() {
	ParticleEmitter em = gameObject.GetComponent<ParticleEmitter>();
	
	foreach(Particle p in em.particles) {
		if(p.velocity.sqrMagnitude > 0.01f) {
			return false; //not a static particle system
		}
	}
	
	return true;
}

void Update() {
	timer += Time.deltaTime;
	if(timer > 0.5  && allParticlesStatic()) {
		drawParticles();
		// A large negative timer stops the 0.5 check from passing again, so the bake happens only
		// once.
		timer = -99999.0f;
		gameObject.GetComponent<ParticleRenderer>().enabled = false;
	}
}


}
