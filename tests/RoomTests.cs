/*
 * Registers two room prefabs, one with doorways named doorway1 and doorway2 and one with
 * doorwayarch1 and doorwayarch2. A hall is built, moved and turned, and a second hall is attached
 * at a random doorway. The checks cover the doorway snap, the link both ways, one occlusion portal
 * per room and which doorway gets a wall. Attaching the other room type must fail and leave the
 * floor as it was.
 */
using UnityEngine;
using Xunit;

// Room snapping while a floor is built.
public class RoomTests
{
    // An in-memory room prefab: only what sceneryFactory looks up in it, doorways with a doorway mesh,
    // and among its walls one for doorway 1.
    static GameObject Room(string name, string door)
    {
        // A 2 by 2 quad in the local x = 0 plane, z from -1 to 1 and y from 0 to 2, as the doorway
        // opening.
        var mesh = new Mesh { vertices = new[] { new Vector3(0, 0, -1), new Vector3(0, 0, 1), new Vector3(0, 2, -1), new Vector3(0, 2, 1) }, triangles = new[] { 0, 2, 1, 1, 2, 3 } };
        var room = new GameObject(name);
        for (int i = 0; i < 2; i++)
        {
            var d = new GameObject(door + (i + 1));
            d.AddComponent<MeshFilter>().mesh = mesh;
            d.transform.parent = room.transform;
            // Doorway 1 sits 5 m along x, unturned; doorway 2 sits 4 m along z, turned -90 degrees
            // about y.
            d.transform.localPosition = i == 0 ? new Vector3(5, 0, 0) : new Vector3(0, 0, 4);
            d.transform.localRotation = Quaternion.Euler(0, i == 0 ? 0 : -90, 0);
        }
        var walls = new GameObject("walls");
        walls.transform.parent = room.transform;
        // wall12 comes first and also starts with wall1; the later assert shows doorway1 still
        // gets wall1.
        new GameObject("wall12").transform.parent = walls.transform;
        new GameObject("wall1").transform.parent = walls.transform;
        Game.Prefab("room_prefabs/" + name, room);
        return room;
    }

    [Fact]
    public void NewRoomsDoorwaySitsOnTheOldOneAndTheyAreLinked()
    {
        gameData game = Game.Fresh();
        game.currentFloorNum = 1;
        game.rooms = new System.Collections.Generic.List<GameObject>();
        Room("room_hall", "doorway");
        Room("room_round", "doorwayarch");
        var root = new GameObject("scenery_root");
        GameObject old = sceneryFactory.createRoom("room_prefabs/room_hall", root, null);
        // Moving and turning the old room means the new room must be placed against a doorway that
        // is not axis-aligned.
        old.transform.position = new Vector3(3, 0, 7);
        old.transform.Rotate(0, 30, 0);
        GameObject door = sceneryFactory.pickRandomDoor(old);

        Assert.True(sceneryFactory.attachRoomTo(old, door, root, null, "room_hall"));
        GameObject other = door.GetComponent<doorScript>().linked;
        Assert.Same(game.rooms[1].transform, other.transform.parent);
        Assert.Same(door, other.GetComponent<doorScript>().linked);
        Assert.True((other.transform.position - door.transform.position).magnitude < 1e-3f);
        // A dot product of -1 between the two doorways' right axes means they face opposite ways.
        Assert.Equal(-1f, Vector3.Dot(other.transform.TransformDirection(Vector3.right), door.transform.TransformDirection(Vector3.right)), 3);
        Assert.Single(old.GetComponent<occlusionZoneScript>().portals);
        Assert.Single(game.rooms[1].GetComponent<occlusionZoneScript>().portals);
        Assert.Same(old.transform.Find("walls/wall1").gameObject, old.transform.Find("doorway1").GetComponent<doorScript>().wall);
        Assert.Null(old.transform.Find("doorway2").GetComponent<doorScript>().wall);

        // A room without a matching doorway is dropped again.
        GameObject free = sceneryFactory.pickRandomDoor(old);
        // The round room's doorways are named doorwayarch, and this attach returns false.
        Assert.False(sceneryFactory.attachRoomTo(old, free, root, null, "room_round"));
        Assert.Equal(2, game.rooms.Count);
        Assert.Null(free.GetComponent<doorScript>().linked);
    }
}
