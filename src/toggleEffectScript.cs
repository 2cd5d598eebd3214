using UnityEngine;

/// <summary>
/// Switches child particles, lights and sounds together when on changes.
/// </summary>
public class toggleEffectScript : MonoBehaviour {
	public bool on = true;

	private bool _wasOn;
	ParticleEmitter[] particles;
	stickyParticleSprayScript[] sparticles;
	SoundScript[] sounds = null;
	float[] soundVolumes = null;
	Light[] lights = null;
	// Use this for initialization
	void Start () {
		particles = GetComponentsInChildren<ParticleEmitter> ();
		lights = GetComponentsInChildren<Light> ();
		sparticles = GetComponentsInChildren<stickyParticleSprayScript> (); //deprecated
		sounds = GetComponentsInChildren<SoundScript> ();
		// Keeps each sound's starting volume so turning back on restores it instead of leaving it
		// silent.
		soundVolumes = new float[sounds.Length];
		for (int i=0; i < soundVolumes.Length; i++){ soundVolumes [i] = sounds [i].volume; }
		setStates ();
	}
	
	// Update is called once per frame
	void Update () {
		// Applies only on a change of state, so volumes edited elsewhere are not overwritten each
		// frame.
		if (on && !_wasOn) {
			setStates ();
		}

		if (!on && _wasOn) {
			setStates ();
		}
	}

	void setStates() {
		foreach (ParticleEmitter emitter in particles) {
			emitter.emit = on;
		}
		foreach (stickyParticleSprayScript emitter in sparticles) {
			emitter.emit = on;
		}
		//looks like Unity's references assume sound array order is not subject to change
		//but just in case suppose that array ordering really could change
		//then we store some volume numbers in a temporary array
		//and so, might as well just use the same method for lights
		foreach (Light light in lights) {
			light.enabled = on;
		}
		// Off mutes by volume zero rather than stopping the sound.
		for (int i=0; i < sounds.Length; i++){ sounds [i].volume = on?soundVolumes[i]:0f; }
		_wasOn = on;
	}

}
