using UnityEngine;
using System.Collections.Generic;

public class limits2D {
	public Vector2	min = Vector2.zero;
	public Vector2	max = Vector2.zero;
}

public class planeMergeData {
	//position/direction data
	public 	float	px;
	public	float	py;
	
	/// <summary>
	/// Width of this plane on the merged texture, in texels; pxmax is px plus pxs.
	/// </summary>
	public	float	pxs;
	public	float	pys;	//same for py
	
	//calculate sample offsets
	public	int	pxmin;
	public	int	pxmax;
	public	int	pymin;
	public	int	pymax;
	
	//resample sizes
	public	int	pwidth;
	public	int	pheight;
	public	float twidth;	//ratio of texture width covered by me, on other texture
	public	float theight;
}

public class allPlanes {
	public List<particlePlane> all;
	public int	freeid;
	
	public	allPlanes() {
		all 	= new List<particlePlane>();
	}
	
	public void Add(particlePlane p) {
		all.Add(p);
	}
	
	public void Remove(particlePlane p) {
		all.Remove(p);
	}
	
	/// <summary>
	/// Returns a group id per plane in the order of all; 0 means the plane overlaps no other, and
	/// ids start at 1.
	/// </summary>
	public int[] Groups() {
		int[] groupIds = new int[all.Count];
		for (int i = 0; i < all.Count; ++i) 
			groupIds[i] = 0;
		
			
		freeid = 1;
		
		//find groups
		for (int i = 0; i < all.Count-1; ++i) {
			for (int j = i+1 ; j < all.Count; ++j) {
				// Planes without a game object or already merged are left out and keep id 0.
				if (all[i].gameObj != null && all[j].gameObj != null) {
					if (all[i].planeHasBeenMerged == false && all[j].planeHasBeenMerged == false) {
						if (particlePlane.planesIntersect(all[i], all[j])) {
							
							if (groupIds[i] == 0 && groupIds[j] == 0) {
								groupIds[i] = freeid;
								groupIds[j] = freeid;
								freeid ++;
							} else if (groupIds[i] == 0) {
								groupIds[i] = groupIds[j];
							} else if (groupIds[j] == 0) {
								groupIds[j] = groupIds[i];
							} else {
								
								//set all equals to groupIds[i] to groupIds[j]
								int oldId = groupIds[i];
								for (int a = 0; a < all.Count; ++a) {
									if (groupIds[a] == oldId) {
										groupIds[a] = groupIds[j];
									}
								}
							}
						}
					}
				}
			}
		}
		
		return groupIds;
	}
}
