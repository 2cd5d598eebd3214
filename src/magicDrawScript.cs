/*
 * Lets a player draw marks on static surfaces. Each frame it casts three units forward, moves the
 * aim guide to the hit and, while drawing, adds points to the current magicLineScript. A new line
 * starts when there is none, the current one is finished, or the aim jumps too far. The line's
 * tempMesh previews the gap from the last point to the aim.
 */
using UnityEngine;

public class magicDrawScript : MonoBehaviour {
	
	public bool drawing;
	public bool drawingGuide = true;
	protected magicLineScript currentLine;
	protected int currentlineNum;
	protected Vector3 lastmarkedposition;
	public float segmentLength = 0.0025f;
	public GameObject guide;
	
	// Use this for initialization
	void Start () {
		guide = transform.Find("aimguide").gameObject;
	}
	
	/// <summary>
	/// Hides the old line's preview before replacing it, and resets lastmarkedposition so distances
	/// are measured from the new line's first point.
	/// </summary>
	void newLine(Vector3 pos, Vector3 norm) {
		
		
		if(currentLine && currentLine.tempMesh) {
			(currentLine.tempMesh).gameObject.SetActive(false);
		}
		Object g = virtualResources.Instance.Load("effect_prefabs/drawline");
		GameObject lineObject = (GameObject)Object.Instantiate(g, pos, Quaternion.identity);
		currentLine = lineObject.GetComponent<magicLineScript>();
		currentLine.add(pos, norm);
		lastmarkedposition = pos;
		currentlineNum = 0;
	}
	
	
	void Update () {
		
		if(drawingGuide) {
			(guide.GetComponent<Renderer>()).enabled = true;
			// Moves the guide onto a layer that only this player's camera shows.
			guide.layer = layers.ONLYSHOWCAM_ID(transform.parent.GetComponent<playerScript>().camScript.cameraID);
			RaycastHit hit;
			bool found = Physics.Raycast(transform.position, transform.rotation*new Vector3(0,0,3.0f), out hit, 3.0f, layers.STATICCOLLIDERS());
			if(found) {
				guide.transform.position = hit.point;
			}
			if(drawing && found)
			{		
				
				
				
				
				// This is a squared distance, so 0.3 is about 0.55 units and segmentLength 0.0025
				// is 0.05 units.
				float curDist = (hit.point - lastmarkedposition).sqrMagnitude;
					
				if(currentLine == null || currentLine.isFinished || curDist >= 0.3f) {
					statKeeper.Instance.stats[statKeeper.TYPE.MARKS_MADE].number++;
					newLine(hit.point, hit.normal);
				}
				
				// Adds a point only when the aim has moved far enough to matter but not so far as
				// to break the line; a fresh line already holds this point.
				else if(curDist > segmentLength && curDist < 0.3f)
				{
					currentlineNum++;
					currentLine.add(hit.point, hit.normal);
					lastmarkedposition = hit.point;
				}
				
				if(currentLine.tempMesh) {
					// Recomputed because a point added above moves lastmarkedposition to the hit,
					// which leaves a zero-length preview for that frame.
					curDist = (hit.point - lastmarkedposition).sqrMagnitude;
					
					
					currentLine.tempMesh.transform.LookAt(hit.point + hit.normal*0.002f, hit.normal);
					
					float display = Mathf.Sqrt(curDist);
					
					
					// Unlike the squared test above, this uses plain distance, so the preview
					// shows only for gaps between 0.002 and 0.3 units.
					if(display < 0.002f || display > 0.3f) {
						display = 0.0f;
					}
					
					currentLine.tempMesh.transform.localScale = new Vector3(1, 1, display);
					

					// Tiles the texture by distance times 25, for example 2.5 repeats for a 0.1
					// gap, so its spacing holds as the preview stretches.
					currentLine.tempMesh.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1.0f, display/0.01f/4);
					currentLine.tempMesh.gameObject.SetActive(display > 0.002f);
				}
				
			} else {
				// When drawing stops, adds one last point if the aim is close enough, hides the
				// preview and drops the line.
				if(currentLine != null) {
					found = Physics.Raycast(transform.position, transform.rotation*new Vector3(0,0,3.0f), out hit, 3.0f, layers.STATICCOLLIDERS());
					if(found) {
						if((hit.point - lastmarkedposition).sqrMagnitude < 0.3f)
							currentLine.add(hit.point, hit.normal);
					}
					
					if(currentLine && currentLine.tempMesh) {
						(currentLine.tempMesh).gameObject.SetActive(false);
					}
				}
				currentLine = null;
			}
			
			if(!found) {
				guide.GetComponent<Renderer>().enabled = false;
			}
			
		} else {
			guide.GetComponent<Renderer>().enabled = false;
		}
	}
}
