/*
 * Checks small standalone rules: ordinal floor names, statistic counting, printing and reset, a
 * ballistic launch solution, crossing of a bounded portal rectangle, and reading and rewriting the
 * decoration catalogue XML in a temporary data directory.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SmallRulesTests
{
    // The floor label.
    [Fact]
    public void OrdinalsReadAsWords()
    {
        Assert.Equal("third", ordinalNumberGenerator.fromInt(3));
        Assert.Equal("twelfth", ordinalNumberGenerator.fromInt(12));
        // Compound numbers keep the tens as a plain word and make only the last part ordinal,
        // while a round 40 becomes fortieth.
        Assert.Equal("forty second", ordinalNumberGenerator.fromInt(42));
        Assert.Equal("fortieth", ordinalNumberGenerator.fromInt(40));
        Assert.Equal("zeroth", ordinalNumberGenerator.fromInt(0));
    }

    // Statistics and their lines.
    [Fact]
    public void StatisticsCountPrintAndReset()
    {
        var stats = statKeeper.Instance;
        stats.resetAll();
        stats.stats[statKeeper.TYPE.SHOTS_FIRED].number += 3;
        stats.stats[statKeeper.TYPE.KILLED_BY].text = "a bear";
        var time = stats.stats[statKeeper.TYPE.TIME_SURVIVED];
        // 3725 seconds is 3600 + 120 + 5, printed as 1 hour 2 minutes 5 seconds with a trailing
        // space.
        time.endTime = 3725;
        Assert.Equal("Shots fired: 3", stats.stats[statKeeper.TYPE.SHOTS_FIRED].outputString());
        Assert.Equal("Killed by a bear", stats.stats[statKeeper.TYPE.KILLED_BY].outputString());
        Assert.Equal("after 1 hour 2 minutes 5 seconds ", time.outputString());
        stats.resetAll();
        Assert.Equal(0, stats.stats[statKeeper.TYPE.SHOTS_FIRED].number);
        // After the reset the time stat prints only its prefix.
        Assert.Equal("after ", time.outputString());
    }

    // The launch solution reaches its target.
    [Fact]
    public void TrajectoryLandsOnTheTarget()
    {
        Vector3 start = new Vector3(1, 2, 3), end = new Vector3(11, 0, -7);
        Assert.True(ballistics.CalculateTrajectory(start, end, 15, true, out Vector3 v));
        float best = float.MaxValue;
        // Samples the flight every millisecond for 5 seconds under constant gravity and keeps the
        // closest distance to the target.
        for (float t = 0; t < 5; t += 0.001f)
            best = Mathf.Min(best, (start + v * t + 0.5f * Physics.gravity * t * t - end).magnitude);
        Assert.True(best < 0.05f, "closest approach " + best);
        // A target about 500 m away gets no solution with the same 15, and the failed call leaves
        // v at zero.
        Assert.False(ballistics.CalculateTrajectory(start, new Vector3(500, 0, 0), 15, true, out v));
        Assert.Equal(Vector3.zero, v);
    }

    // Crossing a portal.
    [Fact]
    public void PortalCrossingOnlyInsideTheRectangle()
    {
        // The three points span a rectangle from x 0 to 1 and y 0 to 2 in the z = 0 plane.
        var door = new boundedPlane(new Vector3(0, 2, 0), new Vector3(0, 0, 0), new Vector3(1, 2, 0));
        Assert.True(door.hasCrossed(new Vector3(0.5f, 1, -1), new Vector3(0.5f, 1, 1)));
        // Ending at z = -0.5 the move never reaches the plane; at x = 3 it passes the plane
        // outside the rectangle.
        Assert.False(door.hasCrossed(new Vector3(0.5f, 1, -1), new Vector3(0.5f, 1, -0.5f)));
        Assert.False(door.hasCrossed(new Vector3(3, 1, -1), new Vector3(3, 1, 1)));
        Quaternion q = Quaternion.Euler(0, 45, 0); // a turned door: a move beside it is no crossing
        // The same shape turned 45 degrees about y, spanning x -1 to 1 before turning, so a move
        // at x = 3 still passes beside it.
        var turned = new boundedPlane(q * new Vector3(-1, 2, 0), q * new Vector3(-1, 0, 0), q * new Vector3(1, 2, 0));
        Assert.False(turned.hasCrossed(q * new Vector3(3, 1, -1), q * new Vector3(3, 1, 1)));
        Assert.True(turned.hasCrossed(q * new Vector3(0.5f, 1, -1), q * new Vector3(0.5f, 1, 1)));
    }

    // The decoration catalogue is read from assetlist.xml and written back; the shipped one, empty, stays as it is.
    [Fact]
    public void DecorationCatalogueReadAndRewritten()
    {
        string data = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(data + "/xml");
        File.Copy(Application.dataPath + "/xml/assetlist.xml", data + "/xml/assetlist.xml");
        managedFileSystem.Instance.staticbasepath = data;
        // Clearing the cached list makes the next constructor read the file again.
        decorationList._list = null;
        Assert.Empty(new decorationList().list);
        Assert.Equal(File.ReadAllText(Application.dataPath + "/xml/assetlist.xml"), File.ReadAllText(data + "/xml/assetlist.xml"));

        File.WriteAllText(data + "/xml/assetlist.xml", "<xml v=\"1\"><barrel><item>oak</item><item>iron</item></barrel><book><item>red</item></book></xml>");
        decorationList._list = null;
        var list = new decorationList();
        // A lookup by barrel3 still finds the barrel category's items, while an unknown chair
        // gives null.
        Assert.Equal(new[] { "oak", "iron" }, list.GetCategory("barrel3").ToArray());
        Assert.Null(list.GetCategory("chair"));
        string written = File.ReadAllText(data + "/xml/assetlist.xml");
        // The rewritten file drops the v attribute but keeps the barrel category and its items.
        Assert.DoesNotContain("v=", written);
        Assert.Contains("<barrel><item>oak</item><item>iron</item></barrel>", written.Replace("\n", "").Replace(" ", ""));
    }
}
