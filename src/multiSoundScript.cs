using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns one AudioSource per listener layer and keeps them in step for play, stop, volume, pitch and
/// loop.
/// </summary>
public class multiSoundScript : MonoBehaviour {
	public Object soundPrefab;	//	Needs an audio source, nothing more!
	private List<AudioSource> sources;
	#region Private properties:
	private bool waitingToPlay = false;
	private AudioClip _clip;
	private float _volume;
	private float loudness;
	private bool _loop;
	private float lastTimeScale;
	private float _pitch;
	#endregion
	public multiSoundScript() {
		_pitch = 1.0f;
	}
	/// <summary>
	/// Maps a linear 0..1 setting to a power curve with exponent log4(10), about 1.66; e.g. 0.5
	/// gives about 0.32.
	/// </summary>
	public static float getLoudness(float value) {
		if (value <= 0.0f)
			return 0.0f;
		if (value >= 1.0f)
			return 1.0f;
		return Mathf.Pow(Mathf.Clamp01(value), Mathf.Log(10.0f, 4.0f));
	}
	public void Play() {
		// If no source exists yet, the flag makes generatePrefab start playing once one does.
		waitingToPlay = true; //	This is the only way to make sure that all the instances of a multiSound line up.
		if (sources != null) {
			foreach (AudioSource s in sources) {
				if (s != null) {
					if (s.isPlaying) {
						s.Stop();
					}
					s.Play();
					waitingToPlay = false;
				}
			}
		}
	}
	public void Stop() {
		// Need to do this to both the individuals and the parents
		if (sources != null) {
			foreach (AudioSource s in sources) {
				if (s != null) {
					s.Stop();
					waitingToPlay = false;
				}
			}
		}
	}
	public bool isPlaying {
		get {
			// Only the first copy is checked as the playing state of the whole group.
			return sources != null && sources.Count > 0 && sources[0] != null && sources[0].isPlaying;
		}
	}
	#region Public properties:
	public AudioClip clip {
		get {
			return _clip;
		}
		set {
			// Sources are updated only on change; the stored value is always kept for copies made
			// later.
			if (sources != null && sources.Count > 0 && value != _clip) {
				foreach (AudioSource s in sources) {
					if (s != null) {
						s.clip = value;
					}
				}
			}
			_clip = value;
		}
	}
	public float volume {
		get {
			return _volume;
		}
		set {
			// loudness is the thing that controls "volume" if sources.Count == 1
			loudness = getLoudness(value);
			// If not, the actual set volume should update:
			if (sources != null && sources.Count > 0 && value != _volume) {
				foreach (AudioSource s in sources) {
					if (s != null) {
						s.volume = gameData.Instance.SOUND_VOLUME*loudness*s.GetComponent<soundClipData>().volumeModifier;
					}
				}
			}
			_volume = value;
		}
	}
	public float pitch {
		get {
			return _pitch;
		}
		set {
			updatePitch (value);
			// update stored value
			_pitch = value;
		}
	}
	private void updatePitch(float value) {
		// If not, the actual set volume should update:
		if (sources != null && sources.Count > 0 && value*Time.timeScale != sources[0].pitch) {
			foreach (AudioSource s in sources) {
				if (s != null) {
					s.pitch = value*Time.timeScale;
				}
			}
		}
	}
	public bool loop {
		get {
			return _loop;
		}
		set {
			// If not, the actual set volume should update:
			if (sources != null && sources.Count > 0 && value != sources[0].loop) {
				foreach (AudioSource s in sources) {
					if (s != null) {
						s.loop = value;
					}
				}
			}
			_loop = value;
		}
	}
	public AnimationCurve rumbleFalloff {
		get {
			if (sources != null && sources.Count > 0) {
				// Expects a RumbleFalloffScript on the sound prefab; with no copies yet the curve
				// is flat zero.
				return sources[0].GetComponent<RumbleFalloffScript>().falloff;
			} else
				return AnimationCurve.Linear(0, 0, 0, 0);
		}
	}
	#endregion
	void Start() {
		multiSoundManager.Instance.addSound(this);
	}
	void OnDestroy() {
		multiSoundManager.Instance.removeSound(this);
	}
	public void synch() {
		foreach (AudioSource s in sources) {
			s.timeSamples = sources[0].timeSamples;
		}
	}
	/////
	///	Prefab Management
	///
	public GameObject generatePrefab() {
		if (!soundPrefab) {
			Debug.Log("no sound prefab for "+name);
		}
		if (sources == null) {
			sources = new List<AudioSource>();
		}
		// The prefab must carry an AudioSource; the copy starts silent until positionPrefabs sets
		// its volume.
		GameObject g = Instantiate(soundPrefab) as GameObject;
		if (_clip)
			g.name = soundPrefab.name+"_"+_clip.name+"_"+GetInstanceID();
		g.AddComponent<soundClipData>();
		AudioSource s = g.GetComponent<AudioSource>();
		s.clip = _clip;
		s.pitch = _pitch*Time.timeScale;
		s.loop = _loop;
		s.volume = 0;
		// All that was taken care of here; right now velocity is not modeled.
		sources.Add(s);
		// position the prefabs:
		positionPrefabs();
		// A new copy jumps to the first copy's sample position so it joins in step.
		if (sources.Count > 1) {
			synch();
		}
		// do this part for the play:
		if (waitingToPlay) {
			Play();
		} else if (isPlaying) {
			s.Play();
		}
		return g;
	}
	public void destroyPrefabs() {
		while (sources != null && sources.Count > 0) {
			Destroy(sources[0].gameObject);
			sources.RemoveAt(0);
		}
	}
	/// <summary>
	/// Drops and destroys this sound's copies under the given object, such as a leaving listener's layer.
	/// </summary>
	public void destroyPrefabsIn(GameObject layer) {
		foreach (AudioSource s in layer.GetComponentsInChildren<AudioSource>()) {
			if (sources != null && sources.Remove(s)) {
				Destroy(s.gameObject);
			}
		}
	}
	public void positionPrefabs() {
		if (multiSoundManager.Instance.getPrimary()) {
			float sum = 0;
			foreach (AudioSource prefab in sources) {
				// Sets the copy's local offset inside its layer to this object's world position,
				// so the layer transforms put it in the matching place.
				prefab.gameObject.transform.localPosition = transform.position;
				// calculate distance from primary
				soundClipData d = prefab.GetComponent<soundClipData>();
				d.sDistanceFromListener = (prefab.transform.position-multiSoundManager.Instance.getPrimary().transform.position).sqrMagnitude;
				sum += d.sDistanceFromListener;
			}
			foreach (AudioSource prefab in sources) {
				soundClipData d = prefab.GetComponent<soundClipData>();
				// Volume share is 1 minus loudness of this copy's fraction of the summed squared
				// distances, so nearer listeners get more; e.g. fractions 0.2 and 0.8 give about
				// 0.93 and 0.31.
				d.volumeModifier = 1-getLoudness(d.sDistanceFromListener/sum);
				// A single copy gets full volume, since its fraction would be 1 and its share 0.
				if (sources.Count < 2)
					d.volumeModifier = 1;	// group management!
				// Louder copies get a lower priority number, so Unity keeps them playing first;
				// share 1 gives 64, share 0 gives 192.
				prefab.priority = Mathf.FloorToInt(Mathf.Clamp(192-d.volumeModifier*128, 0, 255));
				prefab.volume = gameData.Instance.SOUND_VOLUME*loudness*d.volumeModifier;
			}
		}
	}
	void Update() {
		if (sources != null && sources.Count > 0) {
			positionPrefabs();
			// The loudest copy is the timing reference.
			AudioSource a = sources[0];
			foreach (AudioSource s in sources) {
				if (s != null && s.volume > a.volume) {
					a = s;
				}
			}
			foreach (AudioSource s in sources) {
				// Only copies in their first 0.1 seconds are resynced, so a running sound is not
				// jumped audibly.
				if (s != null && s.time < 0.1f && s.timeSamples != a.timeSamples) {
					s.timeSamples = a.timeSamples;
				}
			}

			// This is where I check the timescale for pitch changes
			if (lastTimeScale != Time.timeScale) {
				// Time has been changed, so update the pitch
				updatePitch(_pitch);
				lastTimeScale = Time.timeScale;
			}
		}
	}
}
