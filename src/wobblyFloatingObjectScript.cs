/*
 * Bobs an object along a drifting direction around its parent: position follows a sine along
 * randomDir. Once randomDir reaches targetDir, a new target is set 30% toward a random rotation
 * and reached after 2/speed seconds, because rotationTime grows speed/2 per second.
 */
using UnityEngine;

[ExecuteInEditMode]
public class wobblyFloatingObjectScript : MonoBehaviour {
		public float speed = 1f;
		public float radius = 1f;
	private float time;
	private float rotationTime;
	private Quaternion randomDir = Quaternion.identity;
	private Quaternion prevDir = Quaternion.identity;
	private Quaternion targetDir = Quaternion.identity;
	
	void Update () {
		time += Time.deltaTime;
		transform.localPosition = randomDir * Vector3.forward * Mathf.Sin(time * speed) * radius;
		if(randomDir == targetDir){
			prevDir = randomDir;
			targetDir = Quaternion.Lerp(randomDir, Random.rotation, 0.3f);
			rotationTime = 0;
		}
		randomDir = Quaternion.Lerp(prevDir, targetDir, Mathf.Clamp01(rotationTime));
		rotationTime += Time.deltaTime * speed / 2;
	}
	
	void OnDrawGizmosSelected() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.parent.position, radius);
    }

}
