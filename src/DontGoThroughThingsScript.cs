using UnityEngine;

/// <summary>
/// Added to flung ragdoll bodies, so a fast limb doesn't pass through a wall or floor within one
/// physics step. There is no RequireComponent: SeverRagDoll destroys the Rigidbody before this
/// script, so the body may be gone and the script then does nothing.
/// </summary>
public class DontGoThroughThingsScript : MonoBehaviour {

	private Rigidbody body;
	private Vector3 lastPosition;
	// How far short of a hit the body is put back: its collider's smallest half-size, so its surface
	// rests on the scenery; 0 for a body without a collider.
	private float margin = 0;

	void Start () {
		body = GetComponent<Rigidbody>();
		lastPosition = transform.position;
		Collider c = GetComponent<Collider>();
		if (c) {
			Vector3 e = c.bounds.extents;
			margin = Mathf.Min(e.x, Mathf.Min(e.y, e.z));
		}
	}

	/// <summary>
	/// Checks the line from the last position to the new one against the static scenery; on a hit
	/// the body goes back along that line to margin short of the hit point.
	/// </summary>
	void FixedUpdate () {
		if (!body) {
			return;
		}
		Vector3 step = body.position - lastPosition;
		float length = step.magnitude;
		RaycastHit hit;
		if (length > 0 && Physics.Raycast(lastPosition, step, out hit, length, layers.STATICCOLLIDERS())) {
			body.position = hit.point - (step / length) * margin;
		}
		lastPosition = body.position;
	}
}
