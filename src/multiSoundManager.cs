using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lazily created singleton joining listeners and sounds: every sound has one copy in every
/// listener's layer.
/// </summary>
public class multiSoundManager {
	protected List<multiListenerScript> listener;
	protected List<multiSoundScript> sound;
	protected multiListenerScript primary = null;
	public multiSoundManager() {
		listener = new List<multiListenerScript>();
		sound = new List<multiSoundScript>();
	}
	private static multiSoundManager instance = null;
	public multiListenerScript getPrimary() {
		return primary;
	}
	public void addSound(multiSoundScript s) {
		createSound(s);
		sound.Add(s);
	}
	public void removeSound(multiSoundScript s) {
		destroySound(s);
		sound.Remove(s);
	}
	public void addListener(multiListenerScript s) {
		listener.Add(s);
		// The first listener, or any listener when none is primary, becomes primary.
		if (numListeners() < 2 || primary == null) {
			setupPrimary(s);
		} else {
			createLayer(s);
		}
	}
	public void removeListener(multiListenerScript s) {
		// A removed primary hands over to the next listener, whose new layers join the playing
		// copies; then the removed listener's layer goes with its copies (all layers, for the primary).
		if (!listener.Remove(s))
			return;
		if (s == primary && listener.Count > 0)
			setupPrimary(listener[0]);
		foreach (multiSoundScript mss in sound)
			mss.destroyPrefabsIn(s.isPrimary ? s.gameObject : s.outerContainer);
		Object.Destroy(s.outerContainer);
	}
	public int numListeners() {
		return listener.Count;
	}
	private void setupPrimary(multiListenerScript script) {
		primary = script;
		primary.isPrimary = true;
		primary.gameObject.AddComponent<AudioListener>();
		// Make sure all the other nonssense that pile up before set primary are now prepared
		foreach (multiListenerScript mls in listener) {
			createLayer(mls);
		}

	}
	private void createLayer(multiListenerScript l) {
		// Create the container stuff:
		l.outerContainer = new GameObject("audiolayer"+(l.isPrimary?"_primary":string.Empty));
		// All layers hang under the primary, whose AudioListener hears every copy.
		l.outerContainer.transform.parent = primary.transform;
		l.outerContainer.transform.localPosition = Vector3.zero;
		l.outerContainer.transform.localRotation = Quaternion.identity;
		l.innerContainer = new GameObject("audiolayer_inner");
		l.innerContainer.transform.parent = l.outerContainer.transform;
		l.innerContainer.transform.localPosition = Vector3.zero;
		l.innerContainer.transform.localRotation = Quaternion.identity;
		// Prepare the layers with the one sound per listener:
		foreach (multiSoundScript mss in sound) {
			GameObject g = mss.generatePrefab();
			g.transform.parent = l.innerContainer.transform;
			mss.positionPrefabs();
		}
	}
	private void createSound(multiSoundScript s) {
		// It will create one prefab per listener layer
		foreach (multiListenerScript mls in listener) {
			GameObject g = s.generatePrefab();
			g.transform.parent = mls.innerContainer.transform;
		}
		s.positionPrefabs();
	}
	private void destroySound(multiSoundScript s) {
		s.destroyPrefabs();
	}
	/////	Main thing:
	public static multiSoundManager Instance {
		get {
			return instance = instance ?? new multiSoundManager();
		}
	}
}
