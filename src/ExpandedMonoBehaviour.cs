using UnityEngine;

/// <summary>
/// Base of the scripts that look for objects inside a container or switch the parts of an item on
/// and off.
/// </summary>
public class ExpandedMonoBehaviour : MonoBehaviour {

	/// <summary>
	/// Searches every descendant of container, depth first, for the exact name; the container itself
	/// is not tested. A name like "wall1" must not find "wall12", so there is no substring match as
	/// in SeverRagDoll.findObjectIn. Returns null when nothing matches.
	/// </summary>
	public static GameObject FindInside(GameObject container, string name) {
		foreach (Transform t in container.transform) {
			if (t.gameObject.name == name) {
				return t.gameObject;
			}
			GameObject result = FindInside(t.gameObject, name);
			if (result) {
				return result;
			}
		}
		return null;
	}

	protected void enableAll(Transform t) {
		switchAll(t, true);
	}

	protected void disableAll(Transform t) {
		switchAll(t, false);
	}

	/// <summary>
	/// Switches the lights, renderers, flares and particles of t and all its children. The objects
	/// stay active, so the parts can still be found with GetComponentsInChildren and switched back
	/// on.
	/// </summary>
	static void switchAll(Transform t, bool on) {
		foreach (Light l in t.GetComponents<Light>()) {
			l.enabled = on;
		}
		foreach (Renderer r in t.GetComponents<Renderer>()) {
			r.enabled = on;
		}
		foreach (LensFlare f in t.GetComponents<LensFlare>()) {
			f.enabled = on;
		}
		foreach (ParticleEmitter e in t.GetComponents<ParticleEmitter>()) {
			e.emit = on;
		}
		foreach (ParticleSystem p in t.GetComponents<ParticleSystem>()) {
			ParticleSystem.EmissionModule em = p.emission;
			em.enabled = on;
		}
		foreach (Transform child in t) {
			switchAll(child, on);
		}
	}
}

/// <summary>
/// The extension form, gameObject.FindInside(name), of ExpandedMonoBehaviour.FindInside.
/// </summary>
public static class GameObjectExtensions {
	public static GameObject FindInside(this GameObject container, string name) {
		return ExpandedMonoBehaviour.FindInside(container, name);
	}
}
