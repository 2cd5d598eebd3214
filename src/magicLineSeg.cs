/*
 * Stores one point of a drawn line: its surface position and normal, and an orientation taken from
 * its neighbours. It also holds two edge vertices 0.02 to either side, lifted 0.001 off the
 * surface, plus a projected 2D heading and its turn from the previous point.
 */
using UnityEngine;

public class magicLineSeg {
		public Vector3 position;
		public Vector3 normal;
		public Vector3 position2d;
		public float angle2d;
		public float deltaAngle2d;
		public Quaternion rotation;
		public Vector3 vertex1;
		public Vector3 vertex2;
	
		public int temp_index;
		
	public void calculate(Vector3 prev, Vector3 next) {
		// A zero vector means there is no neighbour on that side. With both neighbours, the
		// direction reduces to (next - prev)/2.
		if(next != Vector3.zero && prev != Vector3.zero) {
			rotation = Quaternion.LookRotation((next - position + (position - prev))/2.0f, normal);
		} else if (next != Vector3.zero) {
			rotation = Quaternion.LookRotation(next-position, normal);
		} else if(prev != Vector3.zero) {
			rotation = Quaternion.LookRotation(position-prev, normal);
		} else {
			rotation = Quaternion.LookRotation(Vector3.forward, normal);
		}
		
		vertex1 = position + rotation*(new Vector3(-0.02f, 0,0)) + normal*0.001f;
		vertex2 = position + rotation*(new Vector3(0.02f, 0,0)) + normal*0.001f;
	}
	
	public static float deltaAngle(float a, float b) {
		// Example: a = 3.0 and b = -3.0 give about 343.8 degrees, which wraps to 163.8 - 180 =
		// -16.2 and is returned as about -0.283 radians.
		float deltaa = (a - b)/Mathf.PI*180;
		if(deltaa > 180) {
			deltaa = ((deltaa + 180)%360) - 180;
		}
		
		if(deltaa < -180) {
			deltaa = -((-deltaa + 180)%360 - 180);
		}
		
		if(deltaa > 180 || deltaa < -180) {
			Debug.Log ("whoops");
		}
				
		return deltaa/180*Mathf.PI;
	}
	
	public void calculate2d(magicLineSeg first, magicLineSeg prev) {
		Quaternion rot = Quaternion.Inverse(Quaternion.LookRotation(first.normal));
		Vector3 rotpos = rot*position;
		position2d = new Vector3(rotpos.x, rotpos.y, 0.0f);
		
		if(prev != null) {
			rot = Quaternion.Inverse(Quaternion.LookRotation(prev.normal));
			rotpos = rot*position;
			position2d = new Vector3(rotpos.x, rotpos.y, 0.0f);
			angle2d = Mathf.Atan2(position2d.y - prev.position2d.y, position2d.x - prev.position2d.x);
			deltaAngle2d = deltaAngle(prev.angle2d, angle2d);
			
			// For the second point, the first point's angle2d is a fixed 0 rather than a real
			// heading, so this point's turn is set to zero.
			if(prev == first) {
				deltaAngle2d = 0.0f;
			}
		} else {
			angle2d = 0.0f;
			deltaAngle2d = 0.0f;
		}
	}
}
