/*
 * Keeps a legacy ParticleEmitter's particles inside an ellipsoid around the object and caps how
 * many stay alive. Start emits particle_count at once unless graphics quality is MIN. Each Update
 * shares that count among the players, zeroes the energy of any surplus, then wraps escaped
 * particles to the opposite side.
 */
using UnityEngine;

public class particleCloudScript : MonoBehaviour {

	public Vector3 ellipsoid;
	public int particle_count;
	
	private Particle[] particles;
	private Vector3 ellipsoidInverse;
	private Vector3 e;
	
	// Use this for initialization
	void Start () {
		GetComponent<ParticleEmitter>().maxEmission=particle_count;
		if(gameData.Instance.gfxQuality()!=gameData.renderQuality.MIN)
			GetComponent<ParticleEmitter>().Emit(particle_count);
	}
	
	
	void Update () {
	
		if (gameData.Instance.playerList!=null && gameData.Instance.playerList.Count>0){
			// Integer division: 100 particles and 3 players gives 33.
			GetComponent<ParticleEmitter>().maxEmission=particle_count/gameData.Instance.playerList.Count;
		}
	
		int parts=Mathf.FloorToInt(GetComponent<ParticleEmitter>().maxEmission);
		particles=GetComponent<ParticleEmitter>().particles;
				
		if (particles.Length > parts){
			//kill newest ones!
			for(int i=0;i<(particles.Length-parts);i++){
				particles[i].energy=0;
			}
		}
		
		ellipsoidInverse=new Vector3(1/ellipsoid.x, 1/ellipsoid.y, 1/ellipsoid.z);
		for(int i=0;i<particles.Length;i++){
			e=Vector3.Scale(particles[i].position - transform.position, ellipsoidInverse) ;
			if (e.magnitude>1){
				// Moves the particle two semi-axes back along its direction, so with ellipsoid
				// (1,1,1) a particle at local x 1.2 lands at -0.8.
				particles[i].position-=  new Vector3(e.normalized.x*ellipsoid.x,e.normalized.y*ellipsoid.y,
					e.normalized.z*ellipsoid.z) *2;
			}
		}
		
		GetComponent<ParticleEmitter>().particles=particles;
	}
}
