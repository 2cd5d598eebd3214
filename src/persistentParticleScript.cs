/*
 * Waits until the attached ParticleSystem's particles come to rest, or until 1.5 seconds pass, and
 * then once groups the resting particles into height bands, each a particlePlane. Each band is
 * passed to renderPlane, or to generatePlane with the stamp texture when processOnGPU is off.
 * Bands go into myPlanes and into the static allPlanes shared by all instances, and OnDestroy
 * removes them again.
 */
using UnityEngine;
using System.Collections.Generic;

public class persistentParticleScript : MonoBehaviour {
	
	public Material planeMaterial;
	public Texture stampTexture;
	public Material renderMaterial;
	public int stampAnimFrames = 1;
	public Color stampTint = Color.white;
	public bool processOnGPU = true;
	float timer;

	/// <summary>
	/// Heights closer than this share one plane.
	/// </summary>
	public static float Z_SHARE_THRESHOLD = 0.01f;
	static float Z_FLOAT_DISTANCE = 0.001f;
	public static allPlanes allPlanes;
	public List<particlePlane> myPlanes;
	public bool turnOffStaticParticles;
	public bool finished;
	public float scaling = 2.0f;

	// Use this for initialization
	void Start () {
		timer = 0.0f;
	}
	
	void OnDestroy ()
	{
		if (allPlanes != null && myPlanes != null)
			foreach (particlePlane p in myPlanes)
				allPlanes.Remove(p);
		myPlanes = null;
	}
	
	// assemble graphical splats by height
	void drawParticles()
	{ 
		var particlesystem = GetComponent<ParticleSystem>();
		var parts = new ParticleSystem.Particle[particlesystem.particleCount];
		particlesystem.GetParticles(parts);
		List<particlePlane> planes = new List<particlePlane>();
		for (int i = 0; i < parts.Length; i++)
		{
			// A squared speed of at most 0.01, which is a speed of at most 0.1, counts as resting,
			// as it does in allParticlesStatic and turnOffStatic.
			if (parts[i].velocity.sqrMagnitude <= 0.01f)
			{
				parts[i].size *= scaling;
				float plane = parts[i].position.y + Z_FLOAT_DISTANCE;
				// The particle joins the first plane within Z_SHARE_THRESHOLD: particles at y
				// 1.000 and 1.005 give heights 1.001 and 1.006 and share one plane.
				particlePlane p = planes.Find((particlePlane pp) => Mathf.Abs(pp.y - plane) < Z_SHARE_THRESHOLD);
				if (p == null)
				{
					p = new particlePlane(plane);
					planes.Add(p);
				}
				p.addParticle(parts[i],i);
			}
		}
		// Writes the scaled sizes back, so resting particles also grow in the live system.
		particlesystem.SetParticles(parts, parts.Length);

		if (myPlanes == null)
			myPlanes = new List<particlePlane>();

		if (allPlanes == null)
			allPlanes = new allPlanes();

		foreach (particlePlane p in planes)
		{
			if (processOnGPU)
				p.renderPlane(gameObject, stampTint, planeMaterial, renderMaterial, allPlanes);
			else
				p.generatePlane(gameObject, stampTexture, stampAnimFrames, stampTint, planeMaterial, allPlanes);
			myPlanes.Add(p);
		}

	}
	
	bool allParticlesStatic()
	{
		var particlesystem = GetComponent<ParticleSystem>();
		var parts = new ParticleSystem.Particle[particlesystem.particleCount];
		particlesystem.GetParticles(parts);
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i].velocity.sqrMagnitude > 0.01f)
				return false;
		}
		return true;
	}
	
	void turnOffStatic()
	{
		var particlesystem = GetComponent<ParticleSystem>();
		var parts = new ParticleSystem.Particle[particlesystem.particleCount];
		particlesystem.GetParticles(parts);
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i].velocity.sqrMagnitude <= 0.01f)
			{
				parts[i].color = new Color32(0,0,0,0);
			}
		}
		particlesystem.SetParticles(parts, parts.Length);
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;

		if (!finished && turnOffStaticParticles)
			turnOffStatic();
		
		// && binds before ||, so with all particles resting it draws once timer passes 0.1 s, and
		// after 1.5 s it draws whether or not particles are still moving.
		if (!finished && (allParticlesStatic() && timer > 0.1 || timer > 1.5f))
		{
			drawParticles();
			finished = true;
		}
	}
}
