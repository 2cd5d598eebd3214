/*
 * Builds five rooms in a row joined by four doorway portals, with a sphere wall inside the middle
 * room, and checks which room meshes occlusionManager turns on for one camera. The camera first
 * stands in the first room, then walks one metre per engine step into the fourth.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Occlusion between rooms.
public class OcclusionTests
{
    [Fact]
    public void ZoneShownWhileTheCameraSeesItThroughPortals()
    {
        Game.Fresh();
        var occ = occlusionManager.Instance;
        // Empties the shared manager's lists so only these rooms and this camera take part.
        occ.zones.Clear();
        occ.cameras.Clear();
        occ.enabled = true;
        // Five rooms in a row, doorways at x = -5, 5, 15, 25; a wall in the middle room hides its doorways from each other.
        var rooms = new occlusionZoneScript[5];
        var looks = new Renderer[5];
        for (int i = 0; i < 5; i++)
        {
            var room = new GameObject("room" + i);
            looks[i] = new GameObject("mesh").AddComponent<MeshRenderer>();
            looks[i].transform.parent = room.transform;
            sceneryFactory.setupRoomOcclusion(room);
            rooms[i] = room.GetComponent<occlusionZoneScript>();
        }
        for (int i = 0; i < 4; i++)
            new occlusionPortal(new Vector3(i * 10 - 5, 2, -1), new Vector3(i * 10 - 5, 0, -1), new Vector3(i * 10 - 5, 2, 1), rooms[i], rooms[i + 1]);
        var wall = new GameObject("wall").AddComponent<SphereCollider>();
        wall.radius = 4;
        wall.transform.position = new Vector3(10, 1, 0);
        wall.gameObject.layer = layers.ID_STATICCOLLIDERS();
        foreach (var z in rooms) z.Calculate();
        var cam = new GameObject("camera").AddComponent<occlusionZoneChildScript>();
        cam.transform.position = new Vector3(-9.5f, 1, 0); // the line from the world's origin to it goes through a doorway
        cam.dynamic = true;
        cam.Initialize(rooms[0]);
        occ.cameras.Add(cam);

        occ.updateVisibility();
        // From x = -9.5 rooms 0 to 2 show; the wall hides the doorway at 15 from the doorway at 5,
        // so rooms 3 and 4 stay off.
        Assert.Equal(new[] { true, true, true, false, false }, looks.Select(r => r.enabled));
        // Positions -8.5 to 19.5, one engine step each, take the camera through the doorways at
        // -5, 5 and 15.
        for (float x = -8.5f; x < 20; x++)
        {
            cam.transform.position = new Vector3(x, 1, 0);
            EngineHost.Step();
        }
        occ.updateVisibility();
        Assert.Same(rooms[3], cam.getZone());
        // At 19.5, between the doorways at 15 and 25, rooms 2 to 4 show, and the wall hides rooms
        // 0 and 1.
        Assert.Equal(new[] { false, false, true, true, true }, looks.Select(r => r.enabled));
    }
}
