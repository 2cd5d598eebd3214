/*
 * Draws gizmo circles and partial arcs in the XZ plane around the Gizmos origin, with 0 degrees
 * lying along +Z. Call BeginArcs, queue shapes with AddArc or AddCircle, then call DrawArcs.
 * DrawArcs sorts the shared static list by radius and draws arcs of nearly equal radius together.
 * DrawCircle works on its own and uses the current Gizmos color.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class QuaroraGizmos {

	static List<GizmoArc> arcList;
	static System.Func<GizmoArc,float> cr;
	
	public static void BeginArcs ()
	{
		arcList = new List<GizmoArc>();
	}
	
	/// <summary>
	/// Arc values are half-widths, so 180 covers the full circle.
	/// </summary>
	public static void AddCircle (float radius, Color color)
	{
		AddArc(radius, 180, color);
	}
	
	public static void AddArc (float radius, float angle, Color color)
	{
		arcList.Add(new GizmoArc(radius, color, angle));
	}
	
	
	public static void DrawArcs (int segments = 64)	{
		arcList = arcList.OrderBy(a=>a.radius).ToList();
		
		// draw straight ones
		for (int i=0; i<arcList.Count; i++)
		{
			// Partial arcs get radial edge lines, from half the radius out to the rim, at plus and
			// minus the half-width.
			if (arcList[i].arc < 180)
			{
				float angleinradians = (arcList[i].arc / 180.0f) * Mathf.PI;
				float rad = arcList[i].radius;
				Gizmos.color = arcList[i].color;
				Vector3 pos1 = new Vector3(Mathf.Sin(angleinradians)*rad, 0, Mathf.Cos(angleinradians)*rad);
				Vector3 pos2 = new Vector3(Mathf.Sin(-angleinradians)*rad, 0, Mathf.Cos(-angleinradians)*rad);
				Gizmos.DrawLine(pos1/2,pos1);
				Gizmos.DrawLine(pos2/2,pos2);
			}
		}
		
		
		for (int j=0;j<arcList.Count;)
		{
			int k=1;
			// Groups sorted arcs whose radius is within 0.01 of the group's first, e.g. radii 2,
			// 2.005 and 3 give k=2 for the first group.
			while (j+k<arcList.Count && Mathf.Abs(arcList[j].radius-arcList[j+k].radius)<.01f)
				k++;
			
			
			for (int i = 0; i < segments; i++)
			{
				float angle = ((float)i / (float)segments) * 360.0f;
				// Folds the segment start into 0..180 so it can be compared with the half-width on
				// either side; with 64 segments, i=40 gives 225, which folds to 135.
				if (angle>180.0f)
					angle = 360-angle;
				
				
				List<Color> drawcolor = new List<Color>();
				for (int x=0;x<k;x++)
				{
					if (arcList[j+x].arc>=angle)
						drawcolor.Add(arcList[j+x].color);
				}
				if (drawcolor.Count>0)
				{
					// Cycling by segment index interleaves the colors of overlapping arcs as
					// dashes.
					Gizmos.color = drawcolor[i%drawcolor.Count];
					
					float rad = arcList[j].radius;
					float angle1 = ((float)i / (float)segments) * 360.0f * Mathf.Deg2Rad;
					float angle2 = (float)(i+1) / (float)segments * 360.0f * Mathf.Deg2Rad;
					Vector3 pos1 = new Vector3(Mathf.Sin(angle1) * rad, 0, Mathf.Cos(angle1) * rad);
					Vector3 pos2 = new Vector3(Mathf.Sin(angle2) * rad, 0, Mathf.Cos(angle2) * rad);
					Gizmos.DrawLine(pos1, pos2);
				}
			}
			j+=k;
		}

		
	}

	public static void DrawCircle (float radius, int segments = 32) {
		for (int i = 0; i < segments; i++)
		{
			float angle1 = ((float)i / (float)segments) * 360.0f * Mathf.Deg2Rad;
			float angle2 = (i + 1) / (float)segments * 360.0f * Mathf.Deg2Rad;
			Vector3 pos1 = new Vector3(Mathf.Sin(angle1) * radius, 0, Mathf.Cos(angle1) * radius);
			Vector3 pos2 = new Vector3(Mathf.Sin(angle2) * radius, 0, Mathf.Cos(angle2) * radius);
			Gizmos.DrawLine(pos1, pos2);
		}
	}

}
