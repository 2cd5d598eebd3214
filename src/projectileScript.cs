/*
 * Flies a spawned projectile under gravity, sweeping a ray over each frame's step and calling
 * impact on the first collider hit. fireProjectile loads a prefab by name, spawns it facing along
 * its velocity and hands it that velocity.
 */
using UnityEngine;

public class projectileScript : MonoBehaviour
{
	public Object launchFX;
	public Object impactFX;
	public Vector3 velocity = Vector3.zero;
	public bool active = true;
	
	// Use this for initialization
	void Start ()
	{
		Instantiate(launchFX, transform.position, transform.rotation);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (active)
		{
			Vector3 step = velocity * Time.deltaTime;
			RaycastHit hit;
			// The ray covers exactly this frame's step, so a collider anywhere along it is found
			// before the move; on a hit the projectile does not move.
			if (Physics.Raycast(transform.position, step, out hit, step.magnitude, layers.COLLIDERS()))
				impact(hit.collider);
			else
				transform.position += step;
			velocity += Physics.gravity * Time.deltaTime;
		}
	}
	
	public virtual void impact(Collider c)
	{
		Instantiate(impactFX, transform.position, transform.rotation);
		active = false;
		Destroy(gameObject);
	}
	
	public static void fireProjectile(string asset, Vector3 position, Vector3 velocity)
	{
		Object projectile = virtualResources.Instance.Load(asset);
		if (projectile)
		{
			Quaternion rotation = Quaternion.LookRotation(velocity);
			GameObject clone = Instantiate(projectile, position, rotation) as GameObject;
			clone.GetComponent<projectileScript>().velocity = velocity;
		}
	}
}
