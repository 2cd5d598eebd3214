/*
 * Converts a drawn stroke, given as magicLineSeg points with turn angles in radians, into
 * straight, curve and corner pieces, then compares that outline with each rune from
 * runes.Instance. match tries every start offset of every rune, so a rune may appear anywhere
 * inside a longer stroke.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class shapeRecognition
{
    public shapeRecognition()
    {

    }

    public static float lengthOfLastLine(List<magicLineSeg> segs)
    {
        List<runeShapeSeg> shape = toShape(segs);
        return shape[shape.Count - 1].length;
    }

    public static runes.TYPE match(List<magicLineSeg> segs)
    {
        List<runeShapeSeg> shape = toShape(segs);

        List<List<runeShapeSeg>> runes_list = runes.Instance.getRuneList();

        for (int j = 0; j < runes_list.Count; j++)
        {
            List<runeShapeSeg> rune = runes_list[j];
            // The loop bound shape.Count - rune.Count keeps the window inside the shape; a shape
            // shorter than the rune runs zero iterations.
            for (int i = 0; i < shape.Count - rune.Count + 1; i++)
            {
                if (isRuneAt(shape, rune, i))
                {
                    return (runes.TYPE)(j + 1);
                }
            }
        }

        return runes.TYPE.NONE;
    }

    public static string runeString(List<runeShapeSeg> shape)
    {
        // Produces text such as "[ s x90 s]" for a straight, a 90-degree corner and a straight;
        // lengths are not printed.
        string output = "[";

        foreach (runeShapeSeg seg in shape)
        {
            if (seg.type == runeShapeSeg.TYPE.STRAIGHT)
                output += " s";
            if (seg.type == runeShapeSeg.TYPE.CURVE)
                output += " c" + seg.angle;
            if (seg.type == runeShapeSeg.TYPE.CORNER)
                output += " x" + seg.angle;
        }

        output += "]";

        return output;
    }

    public static bool isRuneAt(List<runeShapeSeg> shape, List<runeShapeSeg> rune, int position)
    {
        if ((shape.Count - position) < rune.Count)
            return false;

        // Types must match exactly, and curve or corner angles may differ by at most 30 degrees;
        // straight lengths are never compared, so a drawn 91 corner matches a rune's 90 but 125
        // does not.
        for (int j = 0; j < rune.Count; j++)
        {
            if (rune[j].type != shape[j + position].type)
                return false;

            if (rune[j].type != runeShapeSeg.TYPE.STRAIGHT)
                if (Mathf.Abs(rune[j].angle - shape[j + position].angle) > 30)
                    return false;
        }

        return true;
    }

    public static List<runeShapeSeg> toShape(List<magicLineSeg> segs)
    {
        List<runeShapeSeg> output = new List<runeShapeSeg>();

        float delta = 0;
        float length = 0;
        // π/4 radians (45 degrees): a smaller turn is folded into the running piece, and a larger
        // one ends it.
        float bigChange = Mathf.PI * 2 / 8;
        for (int i = 0; i < segs.Count; i++)
        {
            if ((Mathf.Abs(segs[i].deltaAngle2d) < bigChange) && i < segs.Count - 1)
            {
                delta += segs[i].deltaAngle2d;
                if (i > 0)
                    length += (segs[i].position2d - segs[i - 1].position2d).magnitude;
            }
            else
            {
                if (Mathf.Abs(delta) > bigChange)
                {
                    // The accumulated turn is converted to degrees and floored: 1.0 radian gives
                    // 57.
                    output.Add(new runeShapeSeg(runeShapeSeg.TYPE.CURVE, (int)Mathf.Floor((delta / Mathf.PI) * 180), length));
                }
                else
                {
                    output.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0, length));
                }
                if (Mathf.Abs(segs[i].deltaAngle2d) >= bigChange && i < segs.Count - 1)
                {
                    // Sums this turn with its two neighbours so that a corner spread over three
                    // points counts fully: 0.1 + 1.4 + 0.1 = 1.6 radians gives 91 degrees.
                    output.Add(new runeShapeSeg(runeShapeSeg.TYPE.CORNER, (int)Mathf.Floor(((segs[i].deltaAngle2d + segs[i - 1].deltaAngle2d + segs[i + 1].deltaAngle2d) / Mathf.PI) * 180), 0));
                }
                delta = 0;
                length = 0;
                // Skips the next segment, whose turn was already added into the corner.
                i++;
            }
        }

        return output;
    }
}
