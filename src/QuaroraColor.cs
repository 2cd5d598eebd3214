/*
 * Shared blue shades as static Unity colors, from dark to light.
 */
using UnityEngine;

public class QuaroraColor {

    public static Color darkblue = new Color(0, 0, 0.7f);
    public static Color blue = new Color(0, 0, 1f);
    public static Color lightblue = new Color(0.3f, 0.3f, 1);
}
