/*
 * Holds a radius, a color and an arc value together, all filled in through the constructor.
 */
using UnityEngine;

public class GizmoArc{

    public float radius;
    public Color color;
    public float arc;
    public GizmoArc(float _radius, Color _color, float _arc)
    {
        radius = _radius;
        color = _color;
        arc = _arc;
    }
}
