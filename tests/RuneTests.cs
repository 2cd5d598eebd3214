using UnityEngine;
using Xunit;

// Job 15: strokes drawn on a wall through magicLineScript.add, point by point as magicDrawScript feeds them.
public class RuneTests
{
    static magicLineScript Draw(params Vector2[] corners)
    {
        var draw = new GameObject("drawline").AddComponent<magicLineScript>();
        draw.gameObject.AddComponent<MeshFilter>();
        for (int c = 0; c + 1 < corners.Length; c++)
            for (int s = 0; s < 8; s++)
            {
                Vector2 p = corners[c] + (corners[c + 1] - corners[c]) * (s / 8f);
                draw.add(new Vector3(p.x, p.y, 5), Vector3.back);
            }
        return draw;
    }

    // Up, a hairpin back down, then a square zigzag is the filament rune: its effect is made and the
    // special mark counted; a straight line is no rune.
    [Fact]
    public void ASquareZigzagIsFilamentAndAScribbleIsNothing()
    {
        Game.Fresh();
        statKeeper.Instance.resetAll();
        var effect = new GameObject("rune_filament");
        effect.AddComponent<MeshFilter>();
        Game.Prefab("effect_prefabs/rune_filament", effect);
        var filament = Draw(new Vector2(0, 0), new Vector2(0, 4), new Vector2(0.3f, 0.2f), new Vector2(4, 0.2f), new Vector2(4, 4), new Vector2(8, 4));
        Assert.NotNull(filament.transform.Find("rune_filament(Clone)"));
        Assert.Equal(1, statKeeper.Instance.stats[statKeeper.TYPE.SPECIAL_MARKS_MADE].number);
        Assert.Equal(0, Draw(new Vector2(0, 0), new Vector2(6, 0)).transform.childCount);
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
