using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One search entry: a node, its total cost from the start, and the node it was reached from.
/// </summary>
public class Pathpoint
{
    public waypointNode node;
    public float cost;
    public waypointNode nodeTowardsOrigin;

    public Pathpoint(waypointNode n, float d, waypointNode _nodetowardsorigin)
    {
        node = n;
		cost = d;
        nodeTowardsOrigin = _nodetowardsorigin;
	}
}

/// <summary>
/// Stepwise shortest-route search over waypoint links; call Begin once, then Process once per step
/// until pathFound or failed is set.
/// </summary>
public class PathFinder {

	List<Pathpoint> open, closed;	
	public List<Pathpoint> path;
	public waypointNode start;
	public waypointNode end;
	public int position;
	public bool pathFound;
	public bool locationFound;
	Pathpoint p;
	
	const int maxTimeout=700;
	int timeout;
	
	public bool debug;
	bool checkPathsForObstructions;
	public bool checkPathsForTraps;
	
	public bool failed;
	
	// ctor
	public PathFinder()
	{
		open = new List<Pathpoint>();
		closed = new List<Pathpoint>();
		path = new List<Pathpoint>();
		start = null;
	}
	
	 /// <summary>
	 /// Clears earlier results and seeds the open list with the start node at cost zero.
	 /// </summary>
	 public void Begin(waypointNode s, waypointNode f, bool checkPathForDynamics = false)
    {
        // clear all the old data
        reset();
		
		checkPathsForObstructions=checkPathForDynamics;
		failed=false;
		
		if (s==null && debug) Debug.Log("Warning! NULL start node");
		if (f==null && debug) Debug.Log("Warning! NULL end node");
		
		//prepare variables for the pathfinder
		start=s;
		end=f;
		
		//equivalent to node current=start;
		//but slightly more complex because we need to track total cost
		p=new Pathpoint(start,0f,null);
		
		open.Add(p);
		
		pathFound=false;
		locationFound=false;
		
		timeout=0;
	}
	
	public void huntForEndNode(){
        if (open.Count < 1 )
        {
            if (debug) Debug.Log("Open list empty! Could not find a path between two points");
			failed=true;
			return;
        }

        // sort by lowest F : g+h
        open.Sort((p1, p2) => p1.cost.CompareTo(p2.cost));

        // pull off the lowest F cost: current node is the lowest cost path and the one we're going to analyse
        p = open.Find(p1 => true);
		
		//warn about improper linking
		if (p.node.links.Count < 1){
			Debug.Log("WARNING: Isolated node!");
		}
		
        // for each link off the current node:
        foreach (waypointLink l in p.node.links)
        {
			//if link traverses any scenery obstructions
			if (checkPathsForObstructions && l.checkForAllObstructions()) continue;
			// Trapped links are skipped like obstructed ones, so a route never crosses a trap zone
			// when trap checks are on.
			if (checkPathsForTraps && l.checkForTraps()) continue;
			
			
			//whether it's closed, or not in list, do not add it to the path
			if (closed.Find(p1 => p1.node == l.linkednode)==null){
			
				// try to get it from the open list
				Pathpoint found = open.Find(p1 => p1.node == l.linkednode);
				
				//whether in OPEN list or not we need to account for movement cost of calling node:
				// if not in list, add it
				if (found!=null)
				{
					// if total cost of possible node = shorter than the one we're looking at then substitute it with new one
					if (found.cost > (p.cost + l.cost))
					{
						// A cheaper route to an open node replaces its entry, keeping one entry
						// per node with the lowest known cost.
						open.Remove(found);
						open.Add(new Pathpoint(l.linkednode,p.cost+l.cost, l.thisnode));
					}
				}
				else
				{
					// add to open with parent "current node" and total cost "g cost of current + H value of child"
					open.Add(new Pathpoint(l.linkednode,p.cost+l.cost, l.thisnode));
				}
			}
		}

        // The current node must reach the closed list before the walk back, since FindInPath only
        // searches closed.
        closed.Add(p);   // no touchie
        open.Remove(p);
		
		
        // check if we have a point leading to the target and generate the output
        if (p.node == end) 
		{
			// Emptying open ends the forward search; the next Process call then walks back towards
			// the start.
			open.Clear();
            path.Clear();

            // add the end point to the path
			path.Add(p);
			
			timeout=0;
			//finish
			locationFound=true;	
		}
	}
	
	/// <summary>
	/// Adds one parent per call; the start has no parent, so reaching it finishes the walk.
	/// </summary>
	public void huntForPath(){
		// add parent of current node until the target is reached
        if (p.nodeTowardsOrigin!=null){
        	p=FindInPath(p.nodeTowardsOrigin);
			path.Add(p);
		}else{
			// Costs rise from start to end, so sorting by cost orders the path from the start.
			path.Sort((p1,p2)=>p1.cost.CompareTo(p2.cost));
			closed.Clear();
			position=0;
			pathFound=true;
			locationFound=false;
		}
	}

	/* clear all the values in this class */
    public void reset()
    {
        path.Clear();
        open.Clear();
        closed.Clear();
        start = null;
        end = null;
        locationFound = false;
        pathFound = false;
    }

    /* Do a single step of the pathfind */
    public void Process()
    {
		// Does nothing until Begin has set a start node, and stops once the path is found.
		if (pathFound == false && start!=null){
			// beginning search: hunt for the end node
			if (locationFound==false){
				//special timeout when open is set empty inside of the huntFor method
				if(open.Count<1){
					// An empty open list forces the timeout, so the search is marked failed on
					// this step.
					timeout=maxTimeout+1;
				}
				huntForEndNode();
			}else{
				//doing sweep: find path back
				huntForPath();
			}
			
			// The timeout counts steps of both phases; after 700 steps failed is set.
			if (++timeout>maxTimeout){
				failed=true;
				if (debug)Debug.Log("Failed to pathfind");
				
			}
		}
		
		if (debug)drawPath();
    }
	
	public void drawPath(){
		if (start!=null) Debug.DrawLine(start.gameObject.transform.position,start.gameObject.transform.position+new Vector3(0,20,0),Color.green);
		if (end!=null) Debug.DrawLine(end.gameObject.transform.position,end.gameObject.transform.position+new Vector3(0,20,0),Color.green);
						
		//draw yellow open list
		for (int i=0;i<open.Count-1;i++){
			Debug.DrawLine(open[i].node.gameObject.transform.position,open[i].node.gameObject.transform.position+new Vector3(0,0.5f,0),Color.yellow);
		}
		for (int i=0;i<closed.Count;i++){
			Debug.DrawLine(closed[i].node.gameObject.transform.position,closed[i].node.gameObject.transform.position+new Vector3(0,1f,0),Color.white);
		}
		for (int i=0;i<path.Count-1;i++){
			Debug.DrawLine(path[i].node.gameObject.transform.position,path[i+1].node.gameObject.transform.position,Color.white);
		}
	}

    public void Finish(Pathpoint last)
    {
    }

   

    /// <summary>
    /// Returns null when the node never reached the closed list.
    /// </summary>
    public Pathpoint FindInPath(waypointNode n)
    {
        foreach (Pathpoint p in closed)
        {
            if (p.node == n)
                return p;
        }

        return null;
    }
}
