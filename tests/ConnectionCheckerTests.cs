/*
 * Checks connectionChecker's walk and sight tests and the waypoint graph that pathfindingScript
 * builds. Box and Floor make the floors, steps and walls that the checks run against. The walk
 * tests look at the collider a failed check reports, the uneven-ground flag, the layer mask and
 * the ignore list. The sight tests compare seeing all of a line with seeing any of it. The graph
 * test builds links with buildPaths and runs PathFinder one step at a time until it finds a route.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Walk and sight tests over in-memory floors and walls, and the waypoint graph built with them.
public class ConnectionCheckerTests
{
    /// <summary>
    /// Builds a box collider: the two vertices give a mesh whose recalculated bounds span exactly
    /// from min to max.
    /// </summary>
    internal static GameObject Box(string name, Vector3 min, Vector3 max, int layer)
    {
        var g = new GameObject(name) { layer = layer };
        var mesh = new Mesh { vertices = new[] { min, max } };
        mesh.RecalculateBounds();
        g.AddComponent<MeshCollider>().sharedMesh = mesh;
        return g;
    }

    /// <summary>
    /// Floor top at y 0, spanning z -7 to 4 and x fromX to toX.
    /// </summary>
    internal static GameObject Floor(float fromX, float toX) => Box("floor", new Vector3(fromX, -0.5f, -7), new Vector3(toX, 0, 4), layers.ID_STATICCOLLIDERS());

    [Fact]
    public void WalkIsClearOverFloorBlockedByTheMaskButNotByTheIgnored()
    {
        EngineHost.Reset();
        Floor(-1, 6);
        // A 0.2 m step on the path at x 3 to 4: it doesn't block the walk, but it does set
        // lastCheckWasUnevenGround.
        Box("step", new Vector3(3, 0, -2), new Vector3(4, 0.2f, 2), layers.ID_STATICCOLLIDERS());
        var cc = new connectionChecker(0.6f, 1.4f);
        Vector3 from = new Vector3(0, 1, 0), to = new Vector3(5, 1, 0);
        Assert.True(cc.canWalkToThrough(from, to, layers.ALLSCENERYOBSTRUCTIONS()));
        Assert.Null(cc.collider);
        Assert.True(cc.lastCheckWasUnevenGround);

        // A 3 m high crate on layer 16 that crosses the whole path at x 2.4 to 2.6.
        var crate = Box("crate", new Vector3(2.4f, 0, -2), new Vector3(2.6f, 3, 2), 16);
        Assert.False(cc.canWalkToThrough(from, to, layers.ALLSCENERYOBSTRUCTIONS()));
        Assert.Equal("crate", cc.collider.gameObject.name);
        Assert.True(cc.canWalkTo(from, to)); // the crate's layer is not in the default mask

        // The crate itself is not ignored, only its parent; the ignore list therefore also covers
        // the children of the objects listed.
        var owner = new GameObject("owner");
        crate.transform.parent = owner.transform;
        cc.ignoreList.Add(owner);
        Assert.True(cc.canWalkToThrough(from, to, layers.ALLSCENERYOBSTRUCTIONS()));
        Assert.Null(cc.collider);
    }

    [Fact]
    public void NoFloorRefusesTheWalkWhileSightCrossesTheGapUntilAWall()
    {
        EngineHost.Reset();
        // The gap in the floor runs from x 3.5 to 7, so the walk to x 10 has no floor to stand on
        // there.
        Floor(-1, 3.5f);
        Floor(7, 11);
        var cc = new connectionChecker(0.6f, 1.4f);
        Vector3 from = new Vector3(0, 1, 0), to = new Vector3(10, 1, 0);
        Assert.False(cc.canWalkTo(from, to));
        Assert.Null(cc.collider);
        cc.onlyTestTheFirstFewPoints = true; // the gap is further than the first few points
        Assert.True(cc.canWalkTo(from, to));

        // A body on layer 24 stands in the gap and does not block sight.
        new GameObject("player") { layer = 24 }.AddComponent<SphereCollider>().transform.position = new Vector3(5, 1, 0);
        Assert.True(cc.canSeeAllOf(from, to));
        // Only 0.8 m high: it blocks part of the line of sight but not all of it.
        Box("low wall", new Vector3(5, 0, -2), new Vector3(5.2f, 0.8f, 2), layers.ID_STATICCOLLIDERS());
        Assert.False(cc.canSeeAllOf(from, to));
        Assert.True(cc.canSeeAnyOf(from, to));
        Assert.False(cc.canWalkTo(from, to)); // beyond the first few points, the wall still blocks the body
        Assert.Equal("low wall", cc.collider.gameObject.name);
        Box("wall", new Vector3(6, 0, -2), new Vector3(6.2f, 3, 2), layers.ID_STATICCOLLIDERS());
        Assert.False(cc.canSeeAnyOf(from, to));
    }

    [Fact]
    public void BuildPathsLinksWaypointsThatCanReachEachOtherAndTheShorterRouteIsFound()
    {
        EngineHost.Reset();
        Floor(-1, 9);
        Box("wall", new Vector3(3.5f, 0, -2), new Vector3(4.5f, 3, 1.5f), layers.ID_STATICCOLLIDERS());
        // The wall at x 3.5 to 4.5 blocks the straight line from node 0 to node 3. Going round by
        // z 3 costs 5 + 5 = 10; going round by z -6 costs about 7.21 + 7.21 = 14.4.
        var nodes = new[] { new Vector3(0, 0.2f, 0), new Vector3(4, 0.2f, 3), new Vector3(4, 0.2f, -6), new Vector3(8, 0.2f, 0) }
            .Select(p => { var g = new GameObject("waypoint") { tag = "waypoint" }; g.transform.position = p; return g; }).ToArray();
        var paths = new GameObject("levelmaker").AddComponent<pathfindingScript>();
        paths.buildPaths(new GameObject("start").transform);

        waypointNode a = nodes[0].GetComponent<waypointNode>(), near = nodes[1].GetComponent<waypointNode>(), d = nodes[3].GetComponent<waypointNode>();
        Assert.Equal(4, paths.points.Count);
        // Ordering by z < 0 puts the z 3 node first. Node 0 links to both detour nodes and not to
        // node 3.
        Assert.Equal(new[] { nodes[1], nodes[2] }, a.links.Select(l => l.linkednode.gameObject).OrderBy(g => g.transform.position.z < 0).ToArray());
        Assert.True(d.connectedToStart);

        var finder = new PathFinder();
        finder.Begin(a, d);
        // Process advances the search step by step; the 100-step cap stops the test from looping
        // forever if the search never ends.
        for (int i = 0; i < 100 && !finder.pathFound && !finder.failed; i++) finder.Process();
        Assert.Equal(new[] { a, near, d }, finder.path.Select(p => p.node).ToArray());
    }
}
