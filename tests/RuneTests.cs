using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Job 15: a stroke (up, a hairpin back down, then a square zigzag) drawn on a wall, segment by segment as magicLineScript.add builds it, is matched to a rune.
public class RuneTests
{
    static List<magicLineSeg> Stroke(params Vector2[] corners)
    {
        var segs = new List<magicLineSeg>();
        for (int c = 0; c + 1 < corners.Length; c++)
            for (int s = 0; s < 8; s++)
            {
                Vector2 p = corners[c] + (corners[c + 1] - corners[c]) * (s / 8f);
                var seg = new magicLineSeg { position = new Vector3(p.x, p.y, 5), normal = Vector3.back };
                if (segs.Count > 0)
                {
                    seg.calculate(segs[segs.Count - 1].position, Vector3.zero);
                    seg.calculate2d(segs[0], segs[segs.Count - 1]);
                }
                else seg.calculate2d(seg, null);
                segs.Add(seg);
            }
        return segs;
    }

    [Fact]
    public void ASquareZigzagIsFilamentAndAScribbleIsNothing()
    {
        var filament = Stroke(new Vector2(0, 0), new Vector2(0, 4), new Vector2(0.3f, 0.2f), new Vector2(4, 0.2f), new Vector2(4, 4), new Vector2(8, 4));
        Assert.Equal(runes.TYPE.FILAMENT, shapeRecognition.match(filament));
        var line = Stroke(new Vector2(0, 0), new Vector2(6, 0));
        Assert.Equal(runes.TYPE.NONE, shapeRecognition.match(line));
    }

    // Job 15, the ribbon: magicLineScript.add over a straight stroke, as magicDrawScript feeds a
    // fresh line: no rune, and a ribbon with two vertices 4 cm apart across the line at each kept
    // point; the straight run's middle points (3 to 5) are dropped.
    [Fact]
    public void AStraightStrokeGetsARibbonAtItsEnds()
    {
        EngineHost.Reset();
        var line = new GameObject("drawline");
        line.transform.position = new Vector3(0, 1, 5);
        line.AddComponent<MeshFilter>();
        var draw = line.AddComponent<magicLineScript>();
        for (int i = 0; i < 8; i++) draw.add(new Vector3(i * 0.05f, 1, 5), Vector3.back);
        Mesh ribbon = line.GetComponent<MeshFilter>().mesh;
        Assert.Equal((10, 24, false), (ribbon.vertices.Length, ribbon.triangles.Length, draw.isFinished));
        Assert.True(ribbon.vertices[8] == new Vector3(0.35f, 0.02f, -0.001f) && ribbon.vertices[9] == new Vector3(0.35f, -0.02f, -0.001f));
    }
}
