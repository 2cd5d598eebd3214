/*
 * Scales a ParticleSystem's emission rate up and its start lifetime down according to how fast the
 * object moved since the last frame. When it stands still, it restores the values captured in
 * Start.
 */
using UnityEngine;

public class shurikenParticlesEmitFasterWhenMoving : MonoBehaviour {
	
	ParticleSystem particles;
	float defaultLifetime;
	float defaultEmissionMax;
	float defaultEmissionMin;
	Vector3 lastPosition;
	
	public float emissionIncrease = 1.0f;
	public float lifetimeDecrease = 1.0f;
	
	// Use this for initialization
	void Start () {
		particles = GetComponent<ParticleSystem>();
		defaultLifetime = particles.startLifetime;
		defaultEmissionMax = particles.emission.rate.constantMax;
		defaultEmissionMin = particles.emission.rate.constantMin;
		lastPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		float velocity = (lastPosition - transform.position).magnitude / Time.deltaTime;
		if (velocity > 0.0f)
		{
			// For example, a speed of 2 with both factors at 1 divides the lifetime by 3 and
			// triples both rate limits.
			particles.startLifetime = defaultLifetime / (1.0f + velocity * lifetimeDecrease);
			var emit = particles.emission;
			var rate = emit.rate;
			rate.constantMax = defaultEmissionMax * (1.0f + velocity * emissionIncrease);
			rate.constantMin = defaultEmissionMin * (1.0f + velocity * emissionIncrease);
			// The rate is a copy, so it must be assigned back through the emission module to take
			// effect.
			emit.rate = rate;
		}
		else
		{
			particles.startLifetime = defaultLifetime;
			var emit = particles.emission;
			var rate = emit.rate;
			rate.constantMax = defaultEmissionMax;
			rate.constantMin = defaultEmissionMin;
			emit.rate = rate;
		}
		
		lastPosition = transform.position;
	}
}
