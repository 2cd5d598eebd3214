/*
 * Builds a corridor mesh between two door meshes along a cubic Bezier curve, and adds lamps, zone
 * volumes, waypoints and cameras as children. Build samples the curve to choose a segment count.
 * It turns a rotation along the flattened path and places one ring of door-outline corners per
 * segment. It returns false when a height step, a bend or a raycast fails. The verts, uvs, tans,
 * tris and angles arrays are rebuilt on each Build and are read by vert and by the mesh assembly
 * at the end. determineMeshDoorPoints supplies the four outline corners in a fixed order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class corridorScript : MonoBehaviour {
	
	public GameObject wall_link_1;
	public GameObject wall_link_2;
	public Vector3 originPoint;
	/// <summary>
	/// Door mesh vertex indices ordered bottom -1.1 side, bottom +1.1 side, top -1.1 side, top +1.1
	/// side by determineMeshDoorPoints; ring slots 0 to 3 copy them in that order.
	/// </summary>
	private int[] meshdoorpoints;
	/// <summary>
	/// 0 means flat, 1 means only drops were seen, 2 only rises, 3 both. It selects the floor and
	/// step triangulation and is reset at the start of Build.
	/// </summary>
	private int stairtype = 0;

	public float walltexSize = 0.75f;
	public float steptexSize = 3f;
	public float ceiltexSize = 3f;
	public float floortexSize = 3f;
	/// <summary>
	/// Build returns false when two neighbouring rings differ in floor height by more than this.
	/// </summary>
	public float rejectionStepHeight = 0.3f;
	/// <summary>
	/// Submesh slots, with length as their count; the combined mesh keeps this order, so materials
	/// follow FLOOR, WALL, CEIL, STEP.
	/// </summary>
	private enum mesh {FLOOR, WALL, CEIL, STEP, length};

	/// <summary>
	/// Slots 0 and 1 are floor corners and 2 and 3 ceiling corners. Slots 4 and 5 copy 0 and 1 and
	/// differ from them in height only at a stair.
	/// </summary>
	private int vPerS = 6; // vertices per segment

	private Vector3[] verts;
	private Vector4[][] tans;
	private Vector2[][] uvs;
	private int[][] tris;

	/// <summary>
	/// One rotation per ring; the door outline is rotated by it before being offset onto the curve.
	/// </summary>
	private Quaternion[] angles;

	private int segments;

	public void addWallMount(Vector3 pos, Vector3 view) {
		GameObject obj = new GameObject("wallmount_lamp");
		obj.transform.parent = this.gameObject.transform;
		obj.transform.position = pos;
		obj.transform.LookAt(view);
	}

	/// <summary>
	/// True if a ray from v2 toward v1, as long as their distance, hits an obstruction or room-zone
	/// collider.
	/// </summary>
	private bool checkForObstructions(Vector3 v1, Vector3 v2) {
		if (Physics.Raycast(v2,(v1-v2).normalized,(v1-v2).magnitude, layers.ALLOBSTRUCTIONS() | layers.ROOMZONES())) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Position of slot num (0 to 5) of ring i in the flat verts array.
	/// </summary>
	private Vector3 vert(int i, int num) {
		return verts[i * vPerS + num];
	}

	/// <summary>
	/// Returns false as soon as the path is rejected, and true once the mesh, collider and
	/// waypoints are set. Needs a MeshFilter and a MeshCollider on this object and a levelmaker
	/// object with a pathfindingScript.
	/// </summary>
	public bool Build ( MeshFilter morigin , MeshFilter mdest) {
		UnityEngine.Object rzc_res = virtualResources.Instance.Load("room_prefabs/RoomZone_corridor");

		originPoint = morigin.transform.position;
		stairtype = 0;
		List<Vector3> waypoints = new List<Vector3> ();
		Transform t_origin = morigin.transform;
		Transform t_dest = mdest.transform;
		Vector3 origin = t_origin.position + new Vector3(0,1.5f,0);
		Vector3 dest = t_dest.position - t_origin.position;

		// Control points lie this far from each end along each door's local +X, so the curve
		// leaves and enters each door along that axis.
		float con_dist = dest.magnitude/2;

		float arclength = 0;

		// Sums chord lengths over steps of 0.05 to approximate the curve's arc length.
		for (float f_t = 0.0f; f_t <= 0.95f; f_t += 0.05f) {
			Vector3 v1 = bezier(origin, origin+dest, origin + (t_origin.rotation*new Vector3( con_dist, 0, 0)), origin + dest + (t_dest.rotation*new Vector3(con_dist, 0, 0)), f_t);
			Vector3 v2 = bezier(origin, origin+dest, origin + (t_origin.rotation*new Vector3( con_dist, 0, 0)), origin + dest + (t_dest.rotation*new Vector3(con_dist, 0, 0)), f_t+0.05f);
			arclength = arclength + (v1-v2).magnitude;
		}

		// About one segment per unit of length, plus one; an arc length of 7.3 gives ceil(8.3) = 9
		// segments and 10 rings.
		segments = (int)Math.Ceiling(1+arclength);


		tans = new Vector4[(int)mesh.length] [];
		tris = new int[(int)mesh.length] [];
		uvs = new Vector2[(int)mesh.length] [];

		verts = new Vector3[(segments+1) * vPerS];


		tans [(int)mesh.FLOOR] = new Vector4 [(segments + 1) * vPerS];
		// Floor and step get two spare quads of room because the stair layouts write quad slot
		// i+1. Unwritten slots stay zero and form degenerate triangles.
		tris [(int)mesh.FLOOR] = new int[(segments+2) * 3 * 2];
		uvs [(int)mesh.FLOOR] = new Vector2[(segments+1) * vPerS];

		tris [(int)mesh.STEP] = new int[(segments+2) * 3 * 2];
		uvs [(int)mesh.STEP] = new Vector2[(segments+1) * vPerS];
		tans [(int)mesh.STEP] = new Vector4 [(segments + 1) * vPerS];

		tans [(int)mesh.WALL] = new Vector4 [(segments + 1) * vPerS];
		// Two wall quads, one per side, per segment.
		tris [(int)mesh.WALL] = new int[ segments *  3 * 4];
		uvs [(int)mesh.WALL] = new Vector2[(segments+1) * vPerS];

		// One ceiling quad per segment; the ceiling borrows wall UVs and tangents, so it has none
		// of its own.
		tris [(int)mesh.CEIL] = new int[ segments *  3 * 2];
		
		angles = new Quaternion[segments+1];

		Vector3 o2 = t_origin.position + new Vector3 (0, 1.5f, 0);
		Vector3 d2 = t_dest.position + new Vector3 (0, 1.5f, 0);

		angles [0] = t_origin.rotation;
		// The end control point sits along the destination's +X, so the curve arrives against that
		// axis; rotating 180° about local Z reverses the destination's local X and Y.
		angles [segments] = t_dest.rotation * Quaternion.AngleAxis (180, Vector3.forward);

		// Each inner ring turns the previous rotation by the change between the chord into and out
		// of its curve point. y is zeroed so the turn stays about the vertical.
		for (int i = 1; i < segments; i++) {
			float t = ((float)(i - 1) / (float)segments);
			float t2 = (float)(i) / (float)segments;
			float t3 = ((float)(i + 1) / (float)segments);

			Vector3 v = bezier(o2, d2, o2 + (t_origin.rotation*new Vector3( con_dist, 0, 0)), d2  + (t_dest.rotation*new Vector3(con_dist, 0, 0)), t);
			Vector3 v2 = bezier(o2, d2, o2 + (t_origin.rotation*new Vector3( con_dist, 0, 0)), d2  + (t_dest.rotation*new Vector3(con_dist, 0, 0)), t2);
			Vector3 v3 = bezier(o2, d2, o2 + (t_origin.rotation*new Vector3( con_dist, 0, 0)), d2  + (t_dest.rotation*new Vector3(con_dist, 0, 0)), t3);

			v.y = 0;
			v2.y = 0;
			v3.y = 0;

			angles [i] = Quaternion.FromToRotation (v2 - v, v3 - v2) * angles [i - 1];
		}

		Vector3 o3 = t_origin.position;
		Vector3 d3 = t_dest.position;

		meshdoorpoints = determineMeshDoorPoints (morigin);

		for (int i = 0; i <= segments; i++) {
			float t = ((float)(i) / (float)segments);


			// Curve point without the 1.5 lift at t = i/segments; ring i is the door outline
			// rotated by angles[i] and offset here.
			Vector3 vmid = bezier(o3, d3, o3 + (t_origin.rotation*new Vector3( con_dist, 0, 0)), d3  + (t_dest.rotation*new Vector3(con_dist, 0, 0)), t);
			// Wall U becomes i/(2*walltexSize); with 0.75, ring 3 gets U = 2.
			float wallTscale = (1/(walltexSize*2))*segments;

			Quaternion quat = angles [i];
			verts [i*vPerS+0] = vmid + quat*morigin.mesh.vertices [meshdoorpoints [0]];
			verts [i*vPerS+1] = vmid + quat*morigin.mesh.vertices [meshdoorpoints [1]];
			verts [i*vPerS+2] = vmid + quat*morigin.mesh.vertices [meshdoorpoints [2]];
			verts [i*vPerS+3] = vmid + quat*morigin.mesh.vertices [meshdoorpoints [3]];

			// A drop of more than 0.01 from the previous ring lifts this ring's slots 4 and 5 to
			// the previous floor height, forming the top edge of a riser at this ring.
			if ((i > 0) && (verts [i * vPerS + 0].y < verts [(i - 1) * vPerS + 0].y-0.01f)) {
				if (stairtype == 2 || stairtype == 3) {
					stairtype = 3; // double stairs // irreversible
				} else {
					stairtype = 1;
				}
				verts [i*vPerS+4] = new Vector3 (verts [i * vPerS + 0].x, verts [(i-1) * vPerS + 0].y, verts [i * vPerS + 0].z);
				verts [i*vPerS+5] = new Vector3 (verts [i * vPerS + 1].x, verts [(i-1) * vPerS + 1].y, verts [i * vPerS + 1].z);
			} else if ((i > 0) && (verts [i * vPerS + 0].y > verts [(i - 1) * vPerS + 0].y+0.01f)) {
				if (stairtype == 1 || stairtype == 3) {
					stairtype = 3; // double stairs // irreversible
				} else {
					stairtype = 2;
				}
				verts [(i-1)*vPerS+4] = new Vector3 (verts [(i-1) * vPerS + 0].x, verts [i * vPerS + 0].y, verts [(i-1) * vPerS + 0].z);
				verts [(i-1)*vPerS+5] = new Vector3 (verts [(i-1) * vPerS + 1].x, verts [i * vPerS + 1].y, verts [(i-1) * vPerS + 1].z);
				verts [i*vPerS+4] = verts [i*vPerS+0];
				verts [i*vPerS+5] = verts [i*vPerS+1];
				

			} else {
				// On flat rings the copies equal the floor corners, so step triangles there have
				// zero area.
				verts [i*vPerS+4] = verts [i*vPerS+0];
				verts [i*vPerS+5] = verts [i*vPerS+1];
				
			}

			float ddelta = 0;
			float ddx = 0;

			if (i > 0) {
				ddelta = Mathf.Abs(verts [i * vPerS + 0].y - verts [(i-1) * vPerS + 0].y);
			}

			// With the default 0.3, a ring 0.35 lower than the one before ends the build with
			// false.
			if (i>0 && ddelta > rejectionStepHeight) {
				return false;
			}

			// On inner stair rings the ceiling rises by five times the step. ddx is that rise over
			// the unraised height and is added to the top wall V; a 0.2 step on a 2.4-high outline
			// lifts the top by 1.0 and adds about 0.42.
			if (i>0 && (i < segments) && ddelta > 0) {
				ddx = ddelta * 5 / (verts[i*vPerS+2].y - verts[i*vPerS+0].y);
				verts[i*vPerS + 2].y += ddelta*5;
				verts[i*vPerS + 3].y += ddelta*5;
			}


			uvs [(int)mesh.WALL] [i * vPerS + 0] = new Vector2 (t * wallTscale, 0);
			uvs [(int)mesh.WALL] [i * vPerS + 1] = new Vector2 (t * wallTscale, 1f/walltexSize+ddx);
			uvs [(int)mesh.WALL] [i * vPerS + 2] = new Vector2 (t * wallTscale, 1f/walltexSize+ddx);
			uvs [(int)mesh.WALL] [i * vPerS + 3] = new Vector2 (t * wallTscale, 0);

			// Floor UVs are a top-down projection of x and z divided by floortexSize; slots 4 and
			// 5 reuse those of 0 and 1.
			uvs [(int)mesh.FLOOR] [i * vPerS + 0] = new Vector2 (vert (i, 0).x / floortexSize, vert (i, 0).z / floortexSize);
			uvs [(int)mesh.FLOOR] [i * vPerS + 1] = new Vector2 (vert (i, 1).x / floortexSize, vert (i, 1).z / floortexSize);
			uvs [(int)mesh.FLOOR] [i * vPerS + 2] = new Vector2 (vert (i, 2).x / floortexSize, vert (i, 2).z / floortexSize);
			uvs [(int)mesh.FLOOR] [i * vPerS + 3] = new Vector2 (vert (i, 3).x / floortexSize, vert (i, 3).z / floortexSize);
			uvs [(int)mesh.FLOOR] [i * vPerS + 4] = uvs [(int)mesh.FLOOR] [i * vPerS + 0];
			uvs [(int)mesh.FLOOR] [i * vPerS + 5] = uvs [(int)mesh.FLOOR] [i * vPerS + 1];

			// Step V scales with rise over floor width so texels keep the same density both ways:
			// rise 0.2, width 2 and size 3 give V 0.3 against U 3. Step UV slots 2 and 3 are not
			// used by step triangles.
			float len = (vert (i, 0) - vert (i, 1)).magnitude;
			float steprise = 0;

			if (i > 0) {
				steprise = Mathf.Abs (vert (i, 0).y - vert (i - 1, 0).y);
			}

			uvs [(int)mesh.STEP] [i * vPerS + 0] = new Vector2 (0,0);
			uvs [(int)mesh.STEP] [i * vPerS + 1] = new Vector2 (steptexSize,0);
			uvs [(int)mesh.STEP] [i * vPerS + 4] = new Vector2 (0,steptexSize * steprise/len);
			uvs [(int)mesh.STEP] [i * vPerS + 5] = new Vector2 (steptexSize,steptexSize * steprise/len);

			// On rings 5, 9, 13 and so on, at least two from the end, each side independently gets
			// a lamp with a 1 in 8 chance, since the integer Range excludes 8.
			if ( i>2 && i <= segments-2 && (i%4)==1 ) {
				// Midpoints between this ring's floor corner and the previous ring's ceiling
				// corner on each side; each lamp faces the other wall's point.
				Vector3 v1 = (vert (i, 0) + vert (i - 1, 2)) / 2;
				Vector3 v2 = (vert (i, 1) + vert (i - 1, 3)) / 2;

				if (UnityEngine.Random.Range(0,8)==1) {
					 addWallMount(v1, v2);
				}
				if (UnityEngine.Random.Range(0,8)==1) {
					 addWallMount(v2, v1);
				}
			}

			// The first, the last and every even ring give a waypoint at the centre of the four
			// outline corners.
			if (i % 2 == 0 || i == 0 || i == segments) {
				Vector3 vm2 = (verts [i * vPerS] + verts [i * vPerS + 1] + verts [i * vPerS + 2] + verts [i * vPerS + 3]) / 4f;
				waypoints.Add (vm2);
				// Away from the ends, a corridor zone prefab is placed at this centre. It faces
				// away from the previous ring's centre and is scaled to that ring's width and
				// height, less 0.1.
				if (i < segments-1 && i>1) {

					// create link
					int c1 = i - 1;
					Vector3 vm1 = (verts [c1 * vPerS] + verts [c1 * vPerS + 1] + verts [c1 * vPerS + 2] + verts [c1 * vPerS + 3]) / 4f;
					float ylen = verts[c1*vPerS+2].y - verts[c1*vPerS+0].y-0.1f;
					float xlen = (verts[c1*vPerS+0] - verts[c1*vPerS+1]).magnitude-0.1f;

					GameObject wl = Instantiate(rzc_res, vm2, Quaternion.LookRotation(vm2-vm1)) as GameObject;
					wl.transform.parent = transform;
					wl.transform.localScale = new Vector3(xlen,ylen,0.1f);
				}
			}	

		}

		// Checks each of the four corner rails three rings at a time. A bend above 45° between
		// consecutive edges, or a raycast hit along an edge, rejects the corridor before any mesh
		// is assigned.
		for (int i = 0; i < segments-1; i++) {
			// check for sharp angle obstructions:
			if (Vector3.Angle (vert (i, 0) - vert (i + 1, 0), vert (i + 1, 0) - vert (i + 2, 0)) > 45) {
				return false;
			}
			if (Vector3.Angle (vert (i, 1) - vert (i + 1, 1), vert (i + 1, 1) - vert (i + 2, 1)) > 45) {
				return false;
			}
			if (Vector3.Angle (vert (i, 2) - vert (i + 1, 2), vert (i + 1, 2) - vert (i + 2, 2)) > 45) {
				return false;
			}
			if (Vector3.Angle (vert (i, 3) - vert (i + 1, 3), vert (i + 1, 3) - vert (i + 2, 3)) > 45) {
				return false;
			}
			
			// also check for walls within the wall:
			if (checkForObstructions (vert(i,0),vert(i+1,0))) {
				return false;
			}
			if (checkForObstructions (vert(i,1),vert(i+1,1))) {
				return false;
			}
			if (checkForObstructions (vert(i,2),vert(i+1,2))) {
				return false;
			}
			if (checkForObstructions (vert(i,3),vert(i+1,3))) {
				return false;
			}
		}

		// calculate tangents for each surface 
		for (int i = 0; i <= segments; i++) {
			Vector3 perp_away1;
			Vector3 perp_away2;

			Vector3 perp_away3;
			Vector3 perp_away4;

			if (i == segments) {
								perp_away1 = (vert (i - 1, 0) - vert (i, 0)).normalized;
								perp_away2 = (vert (i - 1, 1) - vert (i, 1)).normalized;
								perp_away3 = (vert (i - 1, 2) - vert (i, 2)).normalized;
								perp_away4 = (vert (i - 1, 3) - vert (i, 3)).normalized;
						} else {
								perp_away1 = (vert (i, 0) - vert (i + 1, 0)).normalized;
								perp_away2 = (vert (i, 1) - vert (i + 1, 1)).normalized;
								perp_away3 = (vert (i, 2) - vert (i + 1, 2)).normalized;
								perp_away4 = (vert (i, 3) - vert (i + 1, 3)).normalized;
				}
			tans [(int)mesh.WALL] [i * vPerS] = -new Vector4 (perp_away1.x, perp_away1.y, perp_away1.z, 1);
			tans [(int)mesh.WALL] [i * vPerS + 1] = -new Vector4 (perp_away2.x, perp_away2.y, perp_away2.z, 1);
			tans [(int)mesh.WALL] [i * vPerS + 2] = -new Vector4 (perp_away3.x, perp_away3.y, perp_away3.z, 1);
			tans [(int)mesh.WALL] [i * vPerS + 3] = -new Vector4 (perp_away4.x, perp_away4.y, perp_away4.z, 1);

			tans [(int)mesh.FLOOR] [i * vPerS] = -new Vector4 (-1,0, 0, 1);
			tans [(int)mesh.FLOOR] [i * vPerS + 1] = -new Vector4 (-1, 0, 0, 1);
			tans [(int)mesh.FLOOR] [i * vPerS + 2] = -new Vector4 (-1, 0, 0, 1);
			tans [(int)mesh.FLOOR] [i * vPerS + 3] = -new Vector4 (-1, 0, 0, 1);
			tans [(int)mesh.FLOOR] [i * vPerS + 4] = tans [(int)mesh.FLOOR] [i * vPerS];
			tans [(int)mesh.FLOOR] [i * vPerS + 5] = tans [(int)mesh.FLOOR] [i * vPerS + 1];

			
			Vector3 t = (vert (i, 0) - vert (i, 1)).normalized;
			for (int j=0; j<vPerS; j++) {
				tans [(int)mesh.STEP] [i * vPerS+j] = new Vector4 (t.x, t.y, t.z, 1);
			}

		}

		// Stairtype 1 writes step quad i into slot i and the floor from this ring to the next
		// ring's lifted edge into slot i+1, leaving floor slot 0 zero. Stairtype 2 writes the
		// riser from slots 0 and 1 up to 4 and 5, then the floor to the next ring. 0 and 3 use
		// plain floor quads and leave the step submesh all zeros.
		for (int i = 0; i < segments; i++) {
			if ( stairtype == 1 ) {
				tris [(int)mesh.STEP] [i * 2 * 3 + 0] = i * vPerS + 0;
				tris [(int)mesh.STEP] [i * 2 * 3 + 1] = i * vPerS + 1;
				tris [(int)mesh.STEP] [i * 2 * 3 + 2] = i * vPerS + 4;

				tris [(int)mesh.STEP] [i * 2 * 3 + 3] = i * vPerS + 1;
				tris [(int)mesh.STEP] [i * 2 * 3 + 3 + 1] = i * vPerS + 5;
				tris [(int)mesh.STEP] [i * 2 * 3 + 3 + 2] = i * vPerS + 4;

				tris [(int)mesh.FLOOR] [i * 2 * 3 + 6 + 0] = i * vPerS + 0;
				tris [(int)mesh.FLOOR] [i * 2 * 3 + 6 + 1] = (i+1) * vPerS + 4;
				tris [(int)mesh.FLOOR] [i * 2 * 3 + 6 + 2] = i * vPerS + 1;

				tris [(int)mesh.FLOOR] [i * 2 * 3 + 9] = i * vPerS + 1;
				tris [(int)mesh.FLOOR] [i * 2 * 3 + 9 + 1] = (i+1) * vPerS + 4;
				tris [(int)mesh.FLOOR] [i * 2 * 3 + 9 + 2] = (i+1) * vPerS + 5;

				// Slot i+1 is written again on the next pass; on the last pass this covers the
				// final ring.
				tris [(int)mesh.STEP] [(i+1) * 2 * 3 + 0] = (i+1) * vPerS + 0;
				tris [(int)mesh.STEP] [(i+1) * 2 * 3 + 1] = (i+1) * vPerS + 1;
				tris [(int)mesh.STEP] [(i+1) * 2 * 3 + 2] = (i+1) * vPerS + 4;

				tris [(int)mesh.STEP] [(i+1) * 2 * 3 + 3] = (i+1) * vPerS + 1;
				tris [(int)mesh.STEP] [(i+1) * 2 * 3 + 3 + 1] = (i+1) * vPerS + 5;
				tris [(int)mesh.STEP] [(i+1) * 2 * 3 + 3 + 2] = (i+1) * vPerS + 4;
			} else if ( stairtype == 2 ) {
				tris [(int)mesh.STEP] [i * 2 * 3 + 0] = i * vPerS + 0;
				tris [(int)mesh.STEP] [i * 2 * 3 + 1] = i * vPerS + 4;
				tris [(int)mesh.STEP] [i * 2 * 3 + 2] = i * vPerS + 1;

				tris [(int)mesh.STEP] [i * 2 * 3 + 3] = i * vPerS + 1;
				tris [(int)mesh.STEP] [i * 2 * 3 + 3 + 1] = i * vPerS + 4;
				tris [(int)mesh.STEP] [i * 2 * 3 + 3 + 2] = i * vPerS + 5;

				tris [(int)mesh.FLOOR] [i * 2 * 3 + 6 + 0] = i * vPerS + 4;
				tris [(int)mesh.FLOOR] [i * 2 * 3 + 6 + 1] = (i+1) * vPerS + 0;
				tris [(int)mesh.FLOOR] [i * 2 * 3 + 6 + 2] = i * vPerS + 5;

				tris [(int)mesh.FLOOR] [i * 2 * 3 + 9] = i * vPerS + 5;
				tris [(int)mesh.FLOOR] [i * 2 * 3 + 9 + 1] = (i+1) * vPerS + 0;
				tris [(int)mesh.FLOOR] [i * 2 * 3 + 9 + 2] = (i+1) * vPerS + 1;
			} else {
				tris [(int)mesh.FLOOR] [i * 2 * 3 + 0] = i * vPerS + 0;
				tris [(int)mesh.FLOOR] [i * 2 * 3 + 1] = (i+1) * vPerS + 0;
				tris [(int)mesh.FLOOR] [i * 2 * 3 + 2] = i * vPerS + 1;
				
				tris [(int)mesh.FLOOR] [i * 2 * 3 + 3] = i * vPerS + 1;
				tris [(int)mesh.FLOOR] [i * 2 * 3 + 3 + 1] = (i+1) * vPerS + 0;
				tris [(int)mesh.FLOOR] [i * 2 * 3 + 3 + 2] = (i+1) * vPerS + 1;
			}

			// these stay the same
			tris [(int)mesh.CEIL] [i * 2 * 3 + 0] = (i+1) * vPerS + 2;
			tris [(int)mesh.CEIL] [i * 2 * 3 + 1] = i * vPerS + 2;
			tris [(int)mesh.CEIL] [i * 2 * 3 + 2] = i * vPerS + 3;

			tris [(int)mesh.CEIL] [i * 2 * 3 + 3] =  i * vPerS + 3;
			tris [(int)mesh.CEIL] [i * 2 * 3 + 3 + 1] = (i+1) * vPerS + 3;
			tris [(int)mesh.CEIL] [i * 2 * 3 + 3 + 2] = (i+1) * vPerS + 2;

			// The left wall joins rails 0 and 2 and the right wall rails 1 and 3, with opposite
			// winding on each side.
			tris [(int)mesh.WALL] [i * 4 * 3 + 0] = (i+1) * vPerS + 0;
			tris [(int)mesh.WALL] [i * 4 * 3 + 1] = i * vPerS + 0;
			tris [(int)mesh.WALL] [i * 4 * 3 + 2] = i * vPerS + 2;

			tris [(int)mesh.WALL] [i * 4 * 3 + 3] = i * vPerS + 2;
			tris [(int)mesh.WALL] [i * 4 * 3 + 3 + 1] = (i+1) * vPerS + 2;
			tris [(int)mesh.WALL] [i * 4 * 3 + 3 + 2] = (i+1) * vPerS + 0;

			tris [(int)mesh.WALL] [i * 4 * 3 + 6] = (i+1) * vPerS + 3;
			tris [(int)mesh.WALL] [i * 4 * 3 + 6 + 1] = i * vPerS + 3;
			tris [(int)mesh.WALL] [i * 4 * 3 + 6 + 2] = i * vPerS + 1;

			tris [(int)mesh.WALL] [i * 4 * 3 + 9] = i * vPerS + 1;
			tris [(int)mesh.WALL] [i * 4 * 3 + 9 + 1] = (i+1) * vPerS + 1;
			tris [(int)mesh.WALL] [i * 4 * 3 + 9 + 2] = (i+1) * vPerS + 3;

		}

		MeshFilter m = this.gameObject.GetComponent<MeshFilter> ();
		// Each part is a separate Mesh over the full vertex array. With mergeSubMeshes false they
		// stay submeshes in enum order, and with useMatrices false the unset transforms are
		// ignored.
		CombineInstance[] combine = new CombineInstance[(int)mesh.length];

		combine [(int)mesh.STEP].mesh = makemesh (verts, uvs [(int)mesh.STEP], tris [(int)mesh.STEP], tans[(int)mesh.FLOOR]);
		combine [(int)mesh.CEIL].mesh = makemesh (verts, uvs [(int)mesh.WALL], tris [(int)mesh.CEIL], tans[(int)mesh.WALL]);
		combine [(int)mesh.WALL].mesh = makemesh (verts, uvs [(int)mesh.WALL], tris [(int)mesh.WALL], tans[(int)mesh.WALL]);
		combine [(int)mesh.FLOOR].mesh = makemesh (verts, uvs [(int)mesh.FLOOR], tris [(int)mesh.FLOOR], tans[(int)mesh.FLOOR]);
		m.mesh = new Mesh ();
		m.mesh.CombineMeshes (combine , false , false);

		// The cast throws if the attached collider is not a MeshCollider.
		MeshCollider mc = (MeshCollider)this.gameObject.GetComponent<Collider> ();
		mc.sharedMesh = m.mesh;
		
		// Waypoints are added only after every rejection check has passed.
		addWayPointsRemovingExcess (waypoints);
		
		return true;
	}

	/// <summary>
	/// Vertices are set before triangles because Unity checks indices against the current vertex
	/// count; uv and tangent arrays must match that count.
	/// </summary>
	private Mesh makemesh(Vector3[] vert, Vector2[] uv, int[] tri,Vector4[] tan) {
		Mesh m = new Mesh ();
		m.vertices = vert;
		m.uv = uv;
		m.triangles = tri;
		m.tangents = tan;
		m.RecalculateNormals ();
		return m;
	}

	/// <summary>
	/// Cubic Bezier in polynomial form: t=0 gives vorigin, and t=1 gives vdest because c+b+a =
	/// vdest-vorigin.
	/// </summary>
	private Vector3 bezier(Vector3 vorigin, Vector3 vdest, Vector3 vcon1, Vector3 vcon2, float t)
	{
		Vector3 a = 3.0f * (vcon1 - vorigin);
		Vector3 b = 3.0f * (vcon2 - vcon1) - a;
		Vector3 c = vdest - vorigin - a - b;
		return c*(t * t * t) + b*(t * t) + (a*t + vorigin);
	}

	/// <summary>
	/// Takes the first triangle's three corners plus the last corner of the second triangle that
	/// lies at least about 0.32 (squared 0.1) from all of them. It then orders them by nearest
	/// reference corner.
	/// </summary>
	public static int[] determineMeshDoorPoints(MeshFilter morigin) {
		int[] verts = new int[4];

		for (int i=0; i<3; i++) {
			verts[i] = morigin.mesh.triangles[i];
		}
		for (int i=3; i<6; i++) {
			bool any = false;
			for (int j=0; j<3; j++) {
				if ((morigin.mesh.vertices[morigin.mesh.triangles[i]] - morigin.mesh.vertices[morigin.mesh.triangles[j]]).sqrMagnitude < 0.1f) {
					any = true;
				}
			}
			if (!any) {
				verts[3] = morigin.mesh.triangles[i];
			}
		}

		int hi = 0;
		int lo = 0;
		int rhi = 0;
		int rlo = 0;

		// Reference corners lie 1.1 to either side at heights -0.2 and 2.2, in a frame looking
		// along the door's local +X.
		Vector3 forward = morigin.transform.TransformPoint(new Vector3 (1, 0, 0)) - morigin.transform.position;

		Vector3[] vert = new Vector3[4];

		Quaternion q = Quaternion.LookRotation(forward, Vector3.up);

		vert[0] = morigin.transform.position + q* new Vector3(-1.1f,-0.2f,0);
		vert[1] = morigin.transform.position + q* new Vector3(1.1f,-0.2f,0);
		vert[2] = morigin.transform.position + q* new Vector3(-1.1f,2.2f,0);
		vert[3] = morigin.transform.position + q* new Vector3(1.1f,2.2f,0);

		// Only a strictly closer corner replaces the current pick, so on ties the earlier index
		// stays.
		for (int i = 0; i < 4; i++) {
			Vector3 vindex = morigin.transform.TransformPoint(morigin.mesh.vertices[verts[i]]);
			Vector3 vlo = morigin.transform.TransformPoint(morigin.mesh.vertices[verts[lo]]);
			Vector3 vhi = morigin.transform.TransformPoint(morigin.mesh.vertices[verts[hi]]);
			Vector3 vrlo = morigin.transform.TransformPoint(morigin.mesh.vertices[verts[rlo]]);
			Vector3 vrhi = morigin.transform.TransformPoint(morigin.mesh.vertices[verts[rhi]]);

			if ((vindex-vert[0]).sqrMagnitude < (vlo-vert[0]).sqrMagnitude) {
				lo = i;
	        }
			if ((vindex-vert[2]).sqrMagnitude < (vhi-vert[2]).sqrMagnitude) {
				hi = i;
			}
			
			if ((vindex-vert[1]).sqrMagnitude < (vrlo-vert[1]).sqrMagnitude) {
				rlo = i;
			}
			if ((vindex-vert[3]).sqrMagnitude < (vrhi-vert[3]).sqrMagnitude) {
				rhi = i;
			}
		}

		int[] ordered = new int[4];

		ordered [0] = verts [lo];
		ordered [1] = verts [rlo];
		ordered [2] = verts [hi];
		ordered [3] = verts [rhi];

		return ordered;
	}

	/// <summary>
	/// Drops a point when connectionChecker can walk from the point before it to the point after
	/// it. The list then shifts, so the new neighbour is tested next. The first and last two points
	/// are never removed; with A to E, if A reaches C, B goes and the loop ends because i=1 is not
	/// below 4-3.
	/// </summary>
	private void addWayPointsRemovingExcess(List<Vector3> positions) {

		GameObject levelmaker = GameObject.Find("levelmaker");

		connectionChecker cc = new connectionChecker(0.6f,1.4f);
		cc.accuracy = 4;

		for (int i=0; i<positions.Count-3; i++) {
			if (cc.canWalkTo(positions[i],positions[i+2])) {
				positions.RemoveAt(i+1);
			}
		}

		// Each kept point is registered with the levelmaker's pathfindingScript for this corridor
		// and gets a roomCamera child there.
		foreach (Vector3 v in positions) {
					levelmaker.GetComponent<pathfindingScript> ().addWaypointTo (gameObject, gameObject, v);
					GameObject pa = Instantiate (virtualResources.Instance.Load("room_prefabs/roomCamera")) as GameObject;
					pa.transform.parent = gameObject.transform;
					pa.transform.position = v;
		}
	}

	void Start () {
		
	}
	
	void Update () {
		
	}
}
