using UnityEngine;
using Xunit;

// Strokes drawn on a wall through magicLineScript.add, point by point as magicDrawScript feeds them.
public class RuneTests
{
    // From the origin heading up, each leg turns by its corner, then runs its steps of 0.5 turning by its arc
    // over them; each point goes to magicLineScript.add.
    static magicLineScript Draw(params (float corner, int steps, float arc)[] legs)
    {
        var draw = new GameObject("drawline").AddComponent<magicLineScript>();
        draw.gameObject.AddComponent<MeshFilter>();
        float heading = 90;
        Vector2 p = Vector2.zero;
        draw.add(new Vector3(0, 0, 5), Vector3.back);
        foreach (var (corner, steps, arc) in legs)
        {
            heading += corner;
            for (int s = 0; s < steps; s++)
            {
                heading += arc / steps;
                p = p + new Vector2(Mathf.Cos(heading * Mathf.Deg2Rad), Mathf.Sin(heading * Mathf.Deg2Rad)) * 0.5f;
                draw.add(new Vector3(p.x, p.y, 5), Vector3.back);
            }
        }
        return draw;
    }

    // A circle, a sharp left turn, then three right angles is the summon rune: its effect is made and the
    // special mark counted. The other stroke is the filament rune with its first line curved, then again
    // with its corners 35-40 degrees off: no rune.
    [Fact]
    public void ASummonStrokeMakesItsEffectAndAnUnlikeStrokeNothing()
    {
        Game.Fresh();
        statKeeper.Instance.resetAll();
        var effect = new GameObject("rune_summon");
        effect.AddComponent<MeshFilter>();
        Game.Prefab("effect_prefabs/rune_summon", effect);
        var summon = Draw((-90, 20, 360), (120, 8, 0), (-90, 8, 0), (-90, 8, 0), (-90, 8, 0));
        Assert.NotNull(summon.transform.Find("rune_summon(Clone)"));
        Assert.Equal(1, statKeeper.Instance.stats[statKeeper.TYPE.SPECIAL_MARKS_MADE].number);
        var unlike = Draw((0, 8, 90), (-180, 8, 0), (90, 8, 0), (90, 8, 0), (-140, 8, 0), (55, 8, 0), (55, 8, 0));
        Assert.Equal(0, unlike.transform.childCount);
    }

    // The ribbon: magicLineScript.add over a straight stroke, as magicDrawScript feeds a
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

    // The pen: magicDrawScript aims at a wall 1.5 m ahead, draws a stroke of two points and lets go; a
    // stroke started 0.2 m from where that one ended begins a fresh line holding its first point once.
    [Fact]
    public void ANewStrokeNearTheLastEndStartsWithOnePoint()
    {
        Game.Fresh();
        var wall = new GameObject("wall") { layer = layers.ID_STATICCOLLIDERS() }.AddComponent<SphereCollider>();
        wall.transform.position = new Vector3(0, 0, 2.5f);
        var line = new GameObject("drawline");
        line.AddComponent<MeshFilter>().mesh = new Mesh();
        line.AddComponent<magicLineScript>();
        var seg = new GameObject("currentseg");
        seg.transform.parent = line.transform;
        seg.AddComponent<MeshFilter>();
        seg.AddComponent<MeshRenderer>();
        Game.Prefab("effect_prefabs/drawline", line);
        var player = new GameObject("player").AddComponent<playerScript>();
        player.enabled = false;
        player.camScript = player.gameObject.AddComponent<playerCameraScript>();
        player.camScript.enabled = false;
        var pen = new GameObject("pen").AddComponent<magicDrawScript>();
        pen.transform.parent = player.transform;
        new GameObject("aimguide").AddComponent<MeshRenderer>().transform.parent = pen.transform;
        pen.drawing = true;
        EngineHost.Step();
        pen.transform.position = new Vector3(0.2f, 0, 0);
        EngineHost.Step();
        pen.drawing = false;
        EngineHost.Step();
        GameObject.Find("drawline(Clone)").name = "first stroke";
        pen.transform.position = new Vector3(0.4f, 0, 0);
        pen.drawing = true;
        EngineHost.Step();
        Assert.Empty(GameObject.Find("drawline(Clone)").GetComponent<MeshFilter>().mesh.vertices);
    }
}
