/*
 * Models a finite rectangle built from three corners and tests whether a segment passes through
 * it. The constructor stores the infinite plane, the rectangle's width and height, its centre and
 * an orientation, and hasCrossed uses all four.
 */
using UnityEngine;
public class boundedPlane
{
    private Plane plane;
    private Vector2 size;
    public Vector3 position;
    private Quaternion rotation;

    public boundedPlane(Vector3 topLeft, Vector3 bottomLeft, Vector3 topRight)
    {
        plane = new Plane(topLeft, bottomLeft, topRight);
        size = new Vector2((topLeft - topRight).magnitude, (topLeft - bottomLeft).magnitude);
        position = (topRight + bottomLeft) / 2f;
        rotation = Quaternion.LookRotation(plane.normal, topLeft - bottomLeft);
    }

    public bool hasCrossed(Vector3 start, Vector3 end)
    {
        // Two points on the same side cannot cross, so the raycast is skipped.
        if (plane.SameSide(start, end))
        {
            return false;
        }

        float distance = 0;
        plane.Raycast(new Ray(start, end - start), out distance);
        Vector3 intersect = start + (end - start).normalized * distance;
        // Moving the hit point into the rectangle's own frame lets the bounds test compare x
        // against half the width and y against half the height.
        Vector3 local = Quaternion.Inverse(rotation) * (intersect - position);

        if (local.x < -size.x / 2f || local.x > size.x / 2f)
        {
            return false;
        }
        if (local.y < -size.y / 2f || local.y > size.y / 2f)
        {
            return false;
        }

        return true;
    }

    public void draw()
    {
        Vector3 topRight = new Vector3(size.x / 2f, size.y / 2f, 0);
        Vector3 topLeft = new Vector3(-size.x / 2f, size.y / 2f, 0);
        Vector3 bottomLeft = position + (rotation * -topRight);
        Vector3 bottomRight = position + (rotation * -topLeft);
        Vector3 start= position + (rotation * topRight);
        Vector3 end = position + (rotation * topLeft);
        Color c = Color.magenta;
    }
}
