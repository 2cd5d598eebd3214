using UnityEngine;
using System;
using System.Collections.Generic;

//relies on a tag from tagmanager
//the any prefab that is to serve as a possible waypoint must be tagged with a special tag (waypoint) that this script will use to find them

//WAYPOINT REQUIREMENTS
//Waypoints must be placed on a floor because the next bit of code moves all the waypoints slightly up to standing on help the 'boy'

public class pathfindingScript : MonoBehaviour {
	public List<waypointNode> points;
	public List<waypointNode> ambushPoints;
	public waypointNode wayUpNode;
	public bool drawPathingData=true; //set to false if using in a live game, links will no longer be drawn

	void Start(){
		gameData.Instance.pathfindingscript=this;
	}
	
	public void addWaypointTo(GameObject d,GameObject parent, Vector3 offset){
		GameObject o=new GameObject("waypoint");
		o.tag="waypoint";
		o.transform.position=d.transform.position+(d.transform.rotation*offset);

		o.transform.parent=parent.transform;
	}
	
	/// <summary>
	/// Starts from empty lists; updatePaths alone keeps existing nodes and only adds new ones.
	/// </summary>
	public void buildPaths(Transform startpoint){
		points=new List<waypointNode>();
		ambushPoints=new List<waypointNode>();
		updatePaths(startpoint);
	}
	/// <summary>
	/// Order matters: nodes need components and floor positions before linking, and isolated nodes
	/// go before reachability is marked.
	/// </summary>
	public void updatePaths(Transform startpoint){
		addScriptToWayPointSpheres();
		restPointsOnFloor();
		makeShortConnections();
		
		makeRoomConnections();
		
		removeIsolatedWaypoints();
		
		markNodesConnectedToStart(startpoint);
		
		destroyInvalidNodes();
		
		drawPoints();
	}
	
	/// <summary>
	/// Nodes are gathered first and removed afterwards, because removing from points during the
	/// loop would break its enumeration.
	/// </summary>
	void destroyInvalidNodes(){// as marked by object's ambushNode
		//remove them from the game at this time, do not let other nodes
		//reference them
		List<waypointNode> toremove=new List<waypointNode>();
		foreach(waypointNode n in points){
			if (n.GetComponent<ambushNode>()){
				if (n.GetComponent<ambushNode>().isInvalid()){
					toremove.Add(n);
				}
			}
		}
		while(toremove.Count>0){
			waypointNode n=toremove[0];
			removeNode(n);
			toremove.Remove(n);
		}
	}
	
	void addScriptToWayPointSpheres(){
		GameObject[] wps=GameObject.FindGameObjectsWithTag("waypoint");
		foreach(GameObject g in wps){
			//check if already added:
			if(g.GetComponent<waypointNode>()==false){
				points.Add(g.AddComponent<waypointNode>());
				//check for dynamic tag to mark this point as such
				if (g.name.Contains("dynamic")){
					// A name containing "dynamic" keeps the node even without links and makes
					// links to it cost double.
					g.GetComponent<waypointNode>().dynamic=true;
				}
				g.GetComponent<waypointNode>().init();
				
				if (g.GetComponent<ambushNode>()){
					ambushPoints.Add(g.GetComponent<waypointNode>());
				}
				
			}
		}
	}
	
	/// <summary>
	/// Spreads the shortest known distance from the start; a node is visited again only when a
	/// shorter route reaches it.
	/// </summary>
	void markConnectedNodes(waypointNode n, float distance){
		n.connectedToStart=true;
		if (n.distanceToStart>distance) n.distanceToStart=distance;
		foreach(waypointLink link in n.links){
			if(link.linkednode.distanceToStart>n.distanceToStart+link.cost){
				markConnectedNodes(link.linkednode, n.distanceToStart+link.cost);
			}
		}
	}
	
	public void markNodesConnectedToStart(Transform start){
		//mark start point if exists
		connectionChecker checkFromPositions=new connectionChecker(0.6f,1.4f);
		
		// The start is measured from a raised point so the visibility test is not made at floor
		// level.
		waypointNode n=checkFromPositions.closestVisibleNodeTo(start.position+new Vector3(0,checkFromPositions.height,0));
		//mark all nodes connected to this one
		markConnectedNodes(n,0);
	}
	
	void removeIsolatedWaypoints(){
		List<waypointNode> toremove=new List<waypointNode>();
		foreach(waypointNode n in points){
			if (n.links.Count<1 && n.dynamic==false){
				toremove.Add (n);
			}
		}
		foreach(waypointNode n in toremove){
			removeNode(n);
		}
	}
	
	/// <summary>
	/// Within one parent every pair is tried; attemptToLinkTo adds both directions and skips pairs
	/// already linked.
	/// </summary>
	void makeShortConnections(){
		foreach(waypointNode n in points){
			foreach(waypointNode n2 in points){
				if (n.gameObject!=null && n2.gameObject!=null){
					if (n!=n2){
						//only connect rooms with point connections
						//connect distant rooms by placing points in the doorways
						if (n.gameObject.transform.parent==n2.gameObject.transform.parent){
							n.attemptToLinkTo(n2);
						}
					}
				}
			}
		}
	}
	
	void makeRoomConnections(){
		//link a reasonably short space between rooms
		//this is breaking some ai when huge (birds?)
		
		foreach(waypointNode n in points){
			foreach(waypointNode n2 in points){
				float dist=(n.gameObject.transform.position - n2.gameObject.transform.position).sqrMagnitude ;
				// A squared distance below 25 links nodes under 5 units apart that sit in
				// different parents.
				if (dist<25f && n.gameObject.transform.parent!=n2.gameObject.transform.parent){
					n.attemptToLinkTo(n2);
				}
			}
		}
	}
	
	void restPointsOnFloor(){
		foreach(waypointNode c in points){
			c.restPointOnFloor();
			if (c.GetComponent<exitPointScript>()){
				// If several nodes carry an exit point, the last one found becomes wayUpNode.
				wayUpNode=c;
			}
		}
	}
	
	void drawPoints(){
		var sphere=Resources.Load("debug_prefabs/sphere");
		if (sphere){
			foreach(waypointNode g in points){
				if (g.gameObject.transform.Find("sphere")==false){
					GameObject s=(GameObject) GameObject.Instantiate(sphere);
					s.name="sphere";
					s.transform.parent=g.gameObject.transform;
					s.transform.position=g.gameObject.transform.position;
					// Debug spheres go on the hidden layer, also when the sphere already existed.
					s.layer=layers.ID_HIDDEN();
				}else{
					g.gameObject.transform.Find("sphere").gameObject.layer=layers.ID_HIDDEN();
				}
			}
		}
	}

	void drawLinks(){
		foreach(waypointNode g in points){
			foreach(waypointLink l in g.links){
				Color col=new Color(0.4f,0.4f,0.4f);
				if (l.difficulty==2){
					col=new Color(0.5f,0.5f,0.0f);
				}
				if (l.difficulty>2){
					col=new Color(0.5f,0.0f,0.0f);
				}
				Vector3 raisedpos=new Vector3(0,-0.1f,0);
				if (l.thisnode && l.linkednode){
					Debug.DrawLine(l.thisnode.gameObject.transform.position+raisedpos, l.linkednode.gameObject.transform.position+raisedpos, col);
				}
			}
		}
	}

	void cullDuplicatePoints(){
		//make list of points to destroy:
		List<waypointNode> destroy=new List<waypointNode>();
		for(int i=0; i<points.Count; i++){
			waypointNode p1=points[i];
			for(int j=i+1; j<points.Count; j++){
				waypointNode p2=points[j];
				// Only entries for the same object closer than about 0.32 units count as
				// duplicates.
				if (p1.gameObject==p2.gameObject && (p1.gameObject.transform.position-p2.gameObject.transform.position).sqrMagnitude<0.1f){
					destroy.Add(p2);	
				}
			}
		}
		foreach(waypointNode g in destroy){
			removeNode (g);
		}
	}
	
	/// <summary>
	/// Removes the node from both lists and destroys links in both directions before destroying the
	/// object, so nothing keeps a reference.
	/// </summary>
	public void removeNode(waypointNode node){
		points.Remove(node);
		ambushPoints.Remove(node);
		
		node.removeAllLinks();
		
		// Renaming and retagging hides the object from tag searches before Destroy takes effect.
		if (node.gameObject){
			node.gameObject.name="deleteMe";
			node.gameObject.tag="null";
			Destroy(node.gameObject);
		}
	}
	
	void Update(){
		if(points!=null && drawPathingData){
			drawLinks();
		}
		
	}
}

/// <summary>
/// One direction of a connection; cost is distance times difficulty, so a 3-unit link of difficulty
/// 2 costs 6.
/// </summary>
public class waypointLink{
	public waypointNode thisnode;
	public waypointNode linkednode;
	public int difficulty;
	float distance;
	public float cost;
	
	public waypointLink(waypointNode t, waypointNode l,int _difficulty,float _distance){
		thisnode=t;
		linkednode=l;
		difficulty=_difficulty;		
		distance=_distance;
		cost=distance*difficulty;
	}
		
	/// <summary>
	/// Also removes the reverse link, since each connection is stored as two one-way links.
	/// </summary>
	public void destroy(){
		//remove this link from both nodes
		thisnode.links.Remove(this);
		linkednode.links.Remove(this);
		
		//remove all other connections to the linked node FROM this one
		linkednode.removeAllLinksTo(thisnode);
		
		//clear refs
		thisnode=null;
		linkednode=null;
	}
	
	public bool checkForAllObstructions(){
		if (thisnode==null || linkednode==null){
			Debug.Log("destroyed link accessed");
			Debug.Break();	
		}
		return !thisnode.isClear(linkednode,layers.ALLSCENERYOBSTRUCTIONS());
	}
	
	public bool checkForTraps(){
		if (thisnode==null || linkednode==null){
			Debug.Log("destroyed link accessed");
			Debug.Break();	
		}
		if(linkednode.trapped){
			return true;
		}
		
		return !thisnode.isClear(linkednode,layers.TRAPZONES());
	}
}

public class waypointNode : MonoBehaviour{
	public List<waypointLink> links;
	public Vector3 floor;
	public string id;
	public bool connectedToStart;
	public float distanceToStart=99999.0f;
	public connectionChecker pathtest;
	public bool dynamic; //if dynamic do not delete as isolated
	public bool trapped;
	
	public GameObject occupied; //used (mainly) by ambush nodes, and set when player spawns on it and displayed as a mini-map
	
	public bool testingVerify; //check to ensure points are actually points
	
	void start(){
	}
	
	void Update(){
		pathtest.debug=testingVerify;
	}
	
	public void init(){
		links=new List<waypointLink>();
		id=gameObject.GetInstanceID().ToString();
		
		pathtest=new connectionChecker(0.6f,1.4f);
		pathtest.accuracy=4.0f;
		
	}
	
	public bool isVisible(waypointNode node){
		return pathtest.canSeeAllOf(transform.position,node.transform.position);
	}
	/// <summary>
	/// A second line offset by 1cm must also be clear, so a grazing hit on either line blocks the
	/// link.
	/// </summary>
	public bool isClear(waypointNode node,int layers=(1<<8)){ //checks the line and a line 1cm above if not hitting layer8 SCENERY
		
		Vector3 offset=new Vector3(0.01f,0.01f,0.01f);
		
		bool b=pathtest.canWalkToThrough(transform.position,node.transform.position,layers);
		bool c=pathtest.canWalkToThrough(transform.position+offset,node.transform.position+offset,layers);
		return b && c;
	}
	
	//only returns true if a new link is made, not if one already exists
	public bool attemptToLinkTo(waypointNode node){
		// Difficulty 1 unless the ground is uneven or either end is dynamic; then it is 2.
		int diff = 1;
		float dist;
		
		Vector3 difference=gameObject.transform.position-node.gameObject.transform.position;
		dist=difference.magnitude;
		foreach(waypointLink w in links){
			if (w.linkednode==node){
				return false;
			}			
		}
		if (isClear(node,layers.ALLSCENERYOBSTRUCTIONS())){
			if (pathtest.lastCheckWasUnevenGround){
				diff=2;
			}
			if(dynamic){
				//dynamic nodes are a little difficult to walk to
				diff=2;
			}
			if(node.dynamic){
				diff=2;
			}
			// Both directions share difficulty and distance, so costs are the same either way.
			links.Add(new waypointLink(this,node,diff,dist));
			node.links.Add(new waypointLink(node,this,diff,dist));
			return true;
		}
		return false;
	}
	
	public void removeAllLinks(){
		// Each destroy removes the link from this list, so the loop ends when the list is empty.
		while(links.Count>0){
			waypointLink l=links[0];
			l.destroy();
		}
	}
	
	public void removeAllLinksTo(waypointNode n){
		List<waypointLink> toRemove=links.FindAll(lk=>lk.linkednode==n);
		foreach(waypointLink l in toRemove){
			l.destroy();
		}
	}
	
	public void restPointOnFloor(){//position,floor
		//Raycast and fix to platforms
		RaycastHit hit;
		// Casts from half a unit above, then sets the node one unit above the hit; with no hit the
		// node stays put.
		if (Physics.Raycast(gameObject.transform.position+new Vector3(0,0.5f,0),new Vector3(0,-10,0), out hit, 100, layers.STATICCOLLIDERS())){
			gameObject.transform.position=hit.point+new Vector3(0,1f,0f);
			floor=hit.point;
		}
	}
}
