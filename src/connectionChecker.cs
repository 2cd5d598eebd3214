using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Walk and sight tests for a walker of a given size (half its width) and height, and the nearest
/// waypoints that pass them. A plain class, cheap to make.
/// </summary>
public class connectionChecker {
	public float size;
	public float height;
	public GameObject selfGameObject;
	public bool onlyTestTheFirstFewPoints; //cheap per-frame tests probe the floor only a few points ahead
	public List<GameObject> ignoreList=new List<GameObject>(); //these objects and their children never block a walk
	public bool debug; //draws the test lines
	public float accuracy=1f; //sample points per unit along a walk
	public Collider collider; //what blocked the last walk test, null when nothing (or no floor) did
	public bool lastCheckWasUnevenGround;
	
	const int firstFewPoints=3;
	const float maxStep=0.5f; //the most the floor may rise or fall from one sample point to the next
	const float flatness=0.05f; //a floor change beyond this between sample points is uneven ground
	const float floorSearch=100f; //as far down as waypoints look for their floor
	const float standingHeight=1f; //waypoints rest this far above their floor, walks from selfGameObject start as high
	
	public connectionChecker(float _size, float _height){
		size=_size;
		height=_height;
	}
	
	public bool canWalkTo(Vector3 from, Vector3 to){
		return canWalkToThrough(from,to,layers.STATICCOLLIDERS());
	}
	
	public bool canWalkToThrough(Vector3 to, int layerMask){
		return canWalkToThrough(selfPosition(),to,layerMask);
	}
	
	public bool canWalkToThrough(waypointNode node, int layerMask){
		return canWalkToThrough(selfPosition(),node.transform.position,layerMask);
	}
	
	/// <summary>
	/// Nothing of the mask may cross the line or its copies spread over the walker's size and height,
	/// and the floor under each sample point must stay within a step of the floor before it.
	/// </summary>
	public bool canWalkToThrough(Vector3 from, Vector3 to, int layerMask){
		collider=null;
		lastCheckWasUnevenGround=false;
		
		int points=Mathf.Max(1,Mathf.CeilToInt((to-from).magnitude*accuracy));
		Vector3 step=(to-from)/points;
		if (onlyTestTheFirstFewPoints && points>firstFewPoints){
			points=firstFewPoints;
		}
		
		// The nearest blocker of all the lines is kept, whatever order the hits come in.
		float nearest=float.MaxValue;
		foreach(Vector3 offset in spread(from,to)){
			if (debug) Debug.DrawLine(from+offset,to+offset,Color.cyan);
			foreach(RaycastHit hit in Physics.RaycastAll(from+offset,to-from,(to-from).magnitude,layerMask)){
				if (hit.distance<nearest && !isIgnored(hit.collider)){
					nearest=hit.distance;
					collider=hit.collider;
				}
			}
		}
		if (collider!=null) return false;
		
		RaycastHit ground;
		if (!Physics.Raycast(from,Vector3.down,out ground,floorSearch,layers.STATICCOLLIDERS())) return false;
		float floor=ground.point.y;
		for(int i=1;i<=points;i++){
			Vector3 p=from+step*i;
			if (debug) Debug.DrawLine(p,new Vector3(p.x,floor-maxStep,p.z),Color.yellow);
			// The probe reaches a step below the last floor, so a deeper drop finds nothing.
			if (!Physics.Raycast(p,Vector3.down,out ground,p.y-floor+maxStep,layers.STATICCOLLIDERS())) return false;
			if (ground.point.y-floor>maxStep) return false;
			if (Mathf.Abs(ground.point.y-floor)>flatness) lastCheckWasUnevenGround=true;
			floor=ground.point.y;
		}
		return true;
	}
	
	public bool canSeeAnyOf(Vector3 from, Vector3 to){
		foreach(Vector3 offset in spread(from,to)){
			if (canSee(from,to+offset)) return true;
		}
		return false;
	}
	
	public bool canSeeAllOf(Vector3 from, Vector3 to){
		foreach(Vector3 offset in spread(from,to)){
			if (!canSee(from,to+offset)) return false;
		}
		return true;
	}
	
	public waypointNode closestWalkableNode(){
		return walkableNodeNearestTo(selfPosition());
	}
	
	public waypointNode closestWalkableOrVisibleNode(){
		return closestWalkableOrVisibleNodeTo(selfPosition());
	}
	
	public waypointNode closestVisibleNodeTo(Vector3 p){
		foreach(waypointNode n in nodesNearestTo(p)){
			if (canSeeAnyOf(p,n.transform.position)) return n;
		}
		return null;
	}
	
	public waypointNode closestWalkableOrVisibleNodeTo(Vector3 p){
		waypointNode n=walkableNodeNearestTo(p);
		if (n==null){
			n=closestVisibleNodeTo(p);
		}
		return n;
	}
	
	waypointNode walkableNodeNearestTo(Vector3 p){
		foreach(waypointNode n in nodesNearestTo(p)){
			if (canWalkTo(p,n.transform.position)) return n;
		}
		return null;
	}
	
	List<waypointNode> nodesNearestTo(Vector3 p){
		List<waypointNode> nodes=new List<waypointNode>(GameObject.Find("levelmaker").GetComponent<pathfindingScript>().points);
		nodes.Sort((a,b)=>(a.transform.position-p).sqrMagnitude.CompareTo((b.transform.position-p).sqrMagnitude));
		return nodes;
	}
	
	Vector3 selfPosition(){
		return selfGameObject.transform.position+new Vector3(0,standingHeight,0);
	}
	
	bool canSee(Vector3 from, Vector3 to){
		bool clear=!Physics.Linecast(from,to,layers.VISUALOBSTRUCTIONS());
		if (debug) Debug.DrawLine(from,to,clear ? Color.green : Color.red);
		return clear;
	}
	
	/// <summary>
	/// The centre, a size to either side across the line and half the height above and below.
	/// </summary>
	Vector3[] spread(Vector3 from, Vector3 to){
		Vector3 side=Vector3.Cross(Vector3.up,to-from).normalized*size;
		Vector3 up=new Vector3(0,height*0.5f,0);
		return new Vector3[]{Vector3.zero,side,-side,up,-up};
	}
	
	bool isIgnored(Collider c){
		for(Transform t=c.transform; t!=null; t=t.parent){
			if (ignoreList.Contains(t.gameObject)) return true;
		}
		return false;
	}
}
