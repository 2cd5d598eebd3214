/*
 * Defines the rune outlines that drawn strokes are matched against, each a list of straight, curve
 * and corner pieces with angles in degrees. Instance builds the list once on first access.
 * filament, summon and inferno each return a fresh list, but getRuneList hands out the stored list
 * itself, so a change made by a caller affects every later match.
 */
using UnityEngine;
using System.Collections.Generic;

public class runes
{
    public enum TYPE { NONE, FILAMENT, SUMMON, INFERNO }

    private static runes instance = null;
    List<List<runeShapeSeg>> runeList;

    private runes()
    {

    }

    public static runes Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new runes();
                instance.makeRuneList();
            }
            return instance;
        }
    }

    /// <summary>
    /// Seven pieces: four straights separated by turns of -180, 90 and 90.
    /// </summary>
    List<runeShapeSeg> filament()
    {
        List<runeShapeSeg> rune = new List<runeShapeSeg>();

        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.CORNER, -180));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.CORNER, 90));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.CORNER, 90));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0));

        return rune;
    }

    List<runeShapeSeg> summon()
    {

        List<runeShapeSeg> rune = new List<runeShapeSeg>();

        // Opens with a full 360-degree curve, then a 145 corner, then three -90 corners separated
        // by straights, nine pieces in all.
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.CURVE, 360));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.CORNER, 145));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.CORNER, -90));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.CORNER, -90));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.CORNER, -90));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0));

        return rune;
    }

    List<runeShapeSeg> inferno()
    {
        List<runeShapeSeg> rune = new List<runeShapeSeg>();

        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.CORNER, 90));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0));
        // Three passes of six pieces each; with three leading and two trailing pieces, the rune
        // has 23 entries, the longest of the three.
        for (int i = 0; i < 3; i++)
        {
            rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.CORNER, -90));
            rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0));
            rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.CORNER, 90));
            rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0));
            rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.CORNER, 90));
            rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0));
        }
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.CORNER, -90));
        rune.Add(new runeShapeSeg(runeShapeSeg.TYPE.STRAIGHT, 0));

        return rune;
    }

    void makeRuneList()
    {
        // Order is significant: shapeRecognition.match returns (runes.TYPE)(index + 1), so
        // filament, summon and inferno line up with FILAMENT, SUMMON and INFERNO, and the rune
        // checked first wins when several match.
        runeList = new List<List<runeShapeSeg>>();

        runeList.Add(filament());
        runeList.Add(summon());
        runeList.Add(inferno());
    }

    public List<List<runeShapeSeg>> getRuneList()
    {
        return runeList;
    }
}
