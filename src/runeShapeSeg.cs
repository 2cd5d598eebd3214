/*
 * One piece of a rune outline: its kind, a turn angle in degrees, and a length that defaults to 0.
 */
using UnityEngine;

public class runeShapeSeg
{
    public enum TYPE { STRAIGHT, CURVE, CORNER }

    public TYPE type;
    public int angle;
    public float length;

    public runeShapeSeg(TYPE _type, int _angle, float _length = 0)
    {
        type = _type;
        angle = _angle;
        length = _length;
    }
}
