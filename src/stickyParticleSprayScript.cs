/*
 * Keeps a fixed pool of maxParticles sticky particles, parented to this object and starting
 * switched off. While emit is set, Update launches them in pool order at emissionSpeed per second,
 * wrapping round when recycleParticles is set. It also switches off particles that have flown or
 * stuck longer than the kill times, after first replacing any destroyed entries.
 */
using UnityEngine;

public class stickyParticleSprayScript : MonoBehaviour {

	public bool emit;
	public int maxParticles = 10;
	public Object prefab;
	public Vector3 velocity;
	public Vector3 scatter;
	public float emissionSpeed = 1.0f;
	public bool recycleParticles = true;
	public float killIfAirborneAfter = 0.0f;
	public float killIfStuckAfter = 0.0f;
	GameObject[] particles;
	int lastEmitted;
	float emissionTimer;

	// Use this for initialization
	void Start () {
		particles = new GameObject[maxParticles];
		for (int i = 0; i < maxParticles; i++)
		{
			particles[i] = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
			particles[i].transform.parent = transform;
			Reset(particles[i]);
		}
	}

	void Reset(GameObject particle)
	{
		particle.GetComponent<isFlammableScript>().isLit = false;
		stickyParticleScript particlebehaviour = particle.GetComponent<stickyParticleScript>();
		particlebehaviour.off = true;
	}


	void Enable(GameObject particle)
	{
		particle.GetComponent<isFlammableScript>().isLit = true;
		stickyParticleScript particlebehaviour = particle.GetComponent<stickyParticleScript>();
		// Running Process once while off clears the white-hot flag and the airborne timer. The
		// particle is then moved back to the spray and reparented away from anything it stuck to.
		particlebehaviour.off = true;
		particlebehaviour.Process ();
		particlebehaviour.worldPosition = transform.position;
		particle.transform.position = particlebehaviour.worldPosition;
		particle.transform.parent = transform;
		particlebehaviour.off = false;
		particlebehaviour.stuck = false;
		particlebehaviour.stuckTimer = 0.0f;
		// Each axis of scatter adds a random offset within plus or minus that component, and the
		// sum is then turned by this object's rotation.
		particlebehaviour.velocity = transform.rotation * (velocity + new Vector3(Random.Range(-1.0f,1.0f) * scatter.x, Random.Range(-1.0f,1.0f) * scatter.y, Random.Range(-1.0f,1.0f) * scatter.z));
	}

	// Update is called once per frame
	void Update () {

		// A particle destroyed with what it stuck to is replaced, so the pool holds no dead entry.
		for (int i = 0; i < particles.Length; i++)
			if (!particles[i])
			{
				particles[i] = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
				particles[i].transform.parent = transform;
				Reset(particles[i]);
			}

		if (killIfAirborneAfter > 0.0f)
			foreach(GameObject particle in particles)
		{
				stickyParticleScript particlebehaviour = particle.GetComponent<stickyParticleScript>();
				if (particlebehaviour.aliveTimer > killIfAirborneAfter)
					Reset(particle);
		}

		if (killIfStuckAfter > 0.0f)
			foreach(GameObject particle in particles)
		{
				stickyParticleScript particlebehaviour = particle.GetComponent<stickyParticleScript>();
				if (particlebehaviour.stuckTimer > killIfStuckAfter)
					Reset(particle);
		}

		// While emit is off the timer is held at zero, so the first particle launches on the first
		// emitting frame.
		if (emit)
		{
			// setup recurring emitter
			emissionTimer -= Time.deltaTime;
			// Several particles can launch in one frame: with emissionSpeed 10 and a 0.25 s frame,
			// the timer goes -0.25, -0.15, -0.05, 0.05, launching three.
			while (emissionTimer < 0.0f)
			{
				// Without recycling, emission stops once the whole pool has been launched.
				if (lastEmitted < maxParticles)
				{
					Enable(particles[lastEmitted]);
					lastEmitted++;
					if (lastEmitted >= maxParticles && recycleParticles)
						lastEmitted = 0;
				}
				emissionTimer += 1.0f / emissionSpeed;
			}
		}
		else
			emissionTimer = 0.0f;
	}
}
