/*
 * Base tripwire that stretches a wire between the walls around the object, draws it as two thin
 * mesh halves and tracks what snags it. InitializeWire picks a random heading, finds both walls
 * and sizes the trap zone between them. It also sets the endpoints, length and halves that
 * UpdateWire relies on. Each UpdateWire call casts along the wire, remembers the first collider
 * hit, and bends both halves to that point until detach straightens them. Subclasses set sticky
 * and maxAngle.
 */
using UnityEngine;

public class tripwireScript : MonoBehaviour {

	public Material wireMaterial;
	public float startupDelay = 4f;
	public GameObject pathNode;

	protected float length;
	
	protected Vector3 startpoint;
	protected Vector3 endpoint;
	
	protected GameObject startObj;
	protected GameObject endObj;
	protected bool disabled;
	public GameObject trapZone;

	private float timer;

	protected bool sticky;

	protected float maxAngle;

	protected GameObject stuckObj;
	protected Vector3 stuckObjOrigin;

	protected CharacterController stuckController;
	protected Vector3 stuckControllerOrigin;

	protected Vector3 stuckOffset;

	// Use this for initialization
	protected void InitializeWire () {

		// The default maxAngle of zero keeps the wire level; otherwise it tilts around the forward
		// axis by a random amount within ±maxAngle.
		if(maxAngle > 0){
			transform.RotateAround(Vector3.forward, Random.Range (-maxAngle, maxAngle));
		}

		transform.RotateAround(Vector3.up, Random.Range (0, 360));
		
		trapZone = transform.FindChild("trapzone").gameObject;	
		RaycastHit hit;
		bool gotIt = Physics.Raycast (transform.position, transform.rotation*Vector3.left*100, out hit, 100, layers.STATICCOLLIDERS());
		if(gotIt){
			startpoint = hit.point;
		}else{
			// Without a wall on either side the method returns early and leaves the wire halves
			// unset, so subclasses that check them skip UpdateWire.
			return;
		}
		
		gotIt = Physics.Raycast (transform.position, transform.rotation*Vector3.right*100, out hit, 100, layers.STATICCOLLIDERS());

		if(gotIt){
			endpoint = hit.point;
		}else{
			return;
		}
		
		// Example: walls 3 units apart give a length of 2.8; the 0.2 trimmed here matches the two
		// 0.1 insets applied to the endpoints below.
		length = (startpoint - endpoint).magnitude - 0.2f;
		trapZone.transform.localScale = new Vector3(length, 2, 0.5f);
		trapZone.transform.position = (startpoint + endpoint)/2;
		startpoint += transform.rotation * new Vector3(0.1f, 0, 0);
		endpoint += transform.rotation * new Vector3(-0.1f, 0, 0);
		
		RaycastHit hit2;
		// Spans longer than 10 or shorter than 0.5, or blocked by any collider between the inset
		// endpoints, disable and destroy the wire. Destroy takes effect at the end of the frame,
		// so the meshes below are still created.
		if( length > 10 || 
		   length < 0.5f || 
		   (startpoint - endpoint).sqrMagnitude < 0.5f ||
		   Physics.Raycast (startpoint, endpoint-startpoint, out hit2, (endpoint-startpoint).magnitude, layers.COLLIDERS())){
			disabled = true;
			Destroy (gameObject);
		}
		
		startObj = makeMesh(length/2, startpoint, endpoint);
		endObj = makeMesh(length/2, endpoint, startpoint);

	}
	
	
	void OnDestroy(){
		if(pathNode && pathNode.GetComponent<waypointNode>()){
			pathNode.GetComponent<waypointNode>().trapped = false;
		}
	}
	
	/// <summary>
	/// Builds a square-section tube of radius 0.006 along local +Z from pos toward look. The mesh
	/// is 100 units long, and a Z scale of len/100 shrinks it to len, which is why every rescale
	/// divides a distance by 100.
	/// </summary>
	public GameObject makeMesh(float len, Vector3 pos, Vector3 look){
		GameObject obj = new GameObject();
		obj.name = "wirepart";
		obj.transform.parent = transform;
		obj.transform.position = pos;
		obj.transform.LookAt(look);
		obj.transform.localScale = new Vector3(1, 1, len/100);
		
		float size = 0.006f;
		
		obj.AddComponent<MeshRenderer>();
		obj.AddComponent<MeshFilter>();

		MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
		meshRenderer.material = wireMaterial;
		
		MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
		
		Vector3[] vertices = new Vector3[4*2];
		Vector3[] normals = new Vector3[4*2];
		int[] triangles = new int[4*6];
		Vector2[] uvs = new Vector2[4*2];
		
		for(int i = 0; i < 4; i ++){
			
			float angle = ((float)i/(float)4)*Mathf.PI*2;
			Vector3 vertex = new Vector3(Mathf.Sin(angle)*size, Mathf.Cos (angle)*size, 0);
			
			vertices[i] = vertex;
			vertices[i+4] = Vector3.forward*100 + vertex;
			
			normals[i] = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0);
			normals[i+4] = normals[i];
			
			uvs[i] = new Vector2(0,0);
			uvs[i+4] = new Vector2(0,0);
			
			int connection = i+1 < 4 ? i+1 : 0;
			
			
			triangles[i*6] = i;
			triangles[i*6+1] = i+4;
			triangles[i*6+2] = connection;
			
			triangles[i*6+3] = connection;
			triangles[i*6+4] = i+4;
			triangles[i*6+5] = connection+4;
		}
		
		
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.normals = normals;
		meshFilter.mesh = mesh;
		
		return obj;
	}
	
	public void detach (){
		
		// Restores both halves to meet in the middle, each length/2 long, and clears stuckObj so
		// UpdateWire can catch something again.
		startObj.transform.LookAt(endpoint);
		endObj.transform.LookAt(startpoint);
		startObj.transform.localScale = new Vector3(1, 1, length/2/100);
		endObj.transform.localScale = new Vector3(1, 1, length/2/100);
		
		stuckObj = null;

	}

	protected void UpdateWire(){
		
		timer += Time.deltaTime;
		
		if(!disabled){
			if(pathNode != null && pathNode.GetComponent<waypointNode>()){
				pathNode.GetComponent<waypointNode>().trapped = true;
			}
			
			RaycastHit hit;
			bool hitting = Physics.Raycast (startpoint, endpoint - startpoint, out hit, length-0.001f, layers.COLLIDERS());
			
			if(timer < startupDelay){
				hitting = false;
			}
			
			if(!stuckObj ){
				if(hitting){
					stuckObj = hit.collider.gameObject;
					stuckObjOrigin = stuckObj.transform.position;
					// The offset is stored in the caught object's local frame, so the snag point
					// follows the object as it moves and rotates.
					stuckOffset = Quaternion.Inverse(stuckObj.transform.rotation)*(hit.point - stuckObj.transform.position);
					
					whenStruckScript wss = stuckObj.GetComponent<whenStruckScript>();
					if(wss){
						stuckController = wss.rootScript.GetComponent<CharacterController>();
						if(stuckController){
							stuckControllerOrigin = stuckController.transform.position;
						}
					}
				}
				
			}else{
				
				Vector3 newPoint = stuckObj.transform.rotation * stuckOffset + stuckObj.transform.position;
				
				startObj.transform.LookAt(newPoint);
				endObj.transform.LookAt(newPoint);
				startObj.transform.localScale = new Vector3(1, 1, (startpoint-newPoint).magnitude/100);
				endObj.transform.localScale = new Vector3(1, 1, (endpoint-newPoint).magnitude/100);

				bool held = false;
				held = stuckObj && stuckObj.GetComponent<whenStruckScript>() && 
				 stuckObj.GetComponent<whenStruckScript>().rootScript.GetComponent<itemScript>() &&
				 stuckObj.GetComponent<whenStruckScript>().rootScript.GetComponent<itemScript>().attached;
				
				// Non-sticky wires let go once nothing crosses the ray. Sticky wires let go only
				// of an item that is attached.
				if(!hitting && (!sticky || held)){
					detach();
				}
			}
			
		}		
	}	
}
