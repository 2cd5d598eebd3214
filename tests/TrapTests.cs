using UnityEngine;
using Xunit;
using static ConnectionCheckerTests;

// A wire trap placed by the trap setter in an in-memory room.
public class TrapTests
{
    static GameObject Child(string name, GameObject parent)
    {
        var g = new GameObject(name);
        g.transform.parent = parent.transform;
        return g;
    }

    // A floor a metre past the walls, and four walls 0.2 thick and 3 high whose inner faces stand at x = ±x and z = ±z.
    static void WalledRoom(float x, float z)
    {
        Box("floor", new Vector3(-x - 1, -0.5f, -z - 1), new Vector3(x + 1, 0, z + 1), layers.ID_STATICCOLLIDERS());
        Box("west", new Vector3(-x - 0.2f, 0, -z - 0.2f), new Vector3(-x, 3, z + 0.2f), layers.ID_STATICCOLLIDERS());
        Box("east", new Vector3(x, 0, -z - 0.2f), new Vector3(x + 0.2f, 3, z + 0.2f), layers.ID_STATICCOLLIDERS());
        Box("south", new Vector3(-x - 0.2f, 0, -z - 0.2f), new Vector3(x + 0.2f, 3, -z), layers.ID_STATICCOLLIDERS());
        Box("north", new Vector3(-x - 0.2f, 0, z), new Vector3(x + 0.2f, 3, z + 0.2f), layers.ID_STATICCOLLIDERS());
    }

    // The bomb wire finds the room's walls, whichever way it turns, and sets its pot on the floor under it; once
    // it is armed, a crate pushed through the wire lights the fuse, and two seconds later the pot blows up.
    [Fact]
    public void BombWireSpansTheRoomAndWhenCrossedLightsTheFuseThenBlowsUp()
    {
        EngineHost.Reset();
        Game.Forget(typeof(virtualResources));
        WalledRoom(2, 2);
        var node = new GameObject("waypoint").AddComponent<waypointNode>();
        node.transform.position = new Vector3(0, 1, 0);
        node.init();

        // The prefabs: only what the trap looks up in them, kept out of the scene under an inactive shelf.
        var shelf = new GameObject("prefabs");
        shelf.SetActive(false);
        var bomb = Child("tripwire_bomb", shelf);
        Child("trapzone", bomb).AddComponent<SphereCollider>();
        var potPrefab = Child("pot", bomb);
        potPrefab.AddComponent<playerTriggeredScript>();
        Child("fusepoint", potPrefab).transform.localPosition = new Vector3(0, 0.2f, 0);
        bomb.AddComponent<tripwireBombScript>();
        Game.Prefab("trap_prefabs/tripwire_bomb", bomb);
        Game.Prefab("effect_prefabs/fuse", Child("fuse", shelf));
        Game.Prefab("effect_prefabs/explosion_bigdeadly", Child("explosion", shelf));

        creatureFactory.addWireTrap("trap_prefabs/tripwire_bomb", new[] { node.gameObject }, Vector3.zero);
        EngineHost.Run(260); // past its five seconds of arming
        var trap = GameObject.Find("tripwire_bomb(Clone)");
        Assert.Equal(new Vector3(0, 0.3f, 0), trap.transform.position);
        Assert.True(node.trapped);
        var wire = trap.GetComponentsInChildren<MeshFilter>(); // two halves, each 0.1 in from a wall, looking along the wire
        Assert.Equal(2, wire.Length);
        foreach (var half in wire)
        {
            Vector3 wall = half.transform.position - half.transform.rotation * Vector3.forward * 0.1f;
            Assert.Equal(2, Mathf.Max(Mathf.Abs(wall.x), Mathf.Abs(wall.z)), 3);
        }
        var pot = trap.transform.Find("pot");
        Assert.Equal(0, pot.position.y);
        Assert.Null(pot.Find("fuse(Clone)"));

        Box("crate", new Vector3(-0.3f, 0, -0.3f), new Vector3(0.3f, 1, 0.3f), layers.ID_DYNAMICCOLLIDERS());
        EngineHost.Step();
        Assert.Equal(0, Vector3.Distance(pot.Find("fusepoint").position, pot.Find("fuse(Clone)").position), 4);
        Assert.False(trap.transform.Find("trapzone").GetComponent<Collider>().enabled);
        EngineHost.Run(101);
        Assert.True(pot == null);
        Assert.NotNull(GameObject.Find("explosion(Clone)"));
        Assert.False(node.trapped);
    }

    // The spear wire takes the room's short span (the long one is past its five units); once armed, with its
    // spears drawn in, a crate crossing the wire thrusts them out.
    [Fact]
    public void SpearWireSpansTheNarrowWayAndThrustsWhenCrossed()
    {
        EngineHost.Reset();
        Game.Forget(typeof(virtualResources));
        WalledRoom(6, 2.5f);
        var point = new GameObject("waypoint");
        point.transform.position = new Vector3(0, 1, 0);

        var shelf = new GameObject("prefabs");
        shelf.SetActive(false);
        var trapPrefab = Child("tripwire_spear", shelf);
        Child("trapzone", trapPrefab);
        var retractSound = Child("retract", trapPrefab).AddComponent<SoundScript>();
        (retractSound.id, retractSound.type) = ("RETRACT", SoundScript.soundType.TRIGGERED);
        trapPrefab.AddComponent<tripwireSpearScript>();
        Game.Prefab("trap_prefabs/tripwire_spear", trapPrefab);
        var spearPrefab = Child("spear", shelf);
        Child("headpoint", Child("SpearShaft", spearPrefab));
        Child("SpearHead", spearPrefab);
        spearPrefab.AddComponent<spearScript>();
        Game.Prefab("trap_prefabs/spear", spearPrefab);

        creatureFactory.addWireTrap("trap_prefabs/tripwire_spear", new[] { point }, Vector3.zero);
        EngineHost.Run(260);
        var trap = GameObject.Find("tripwire_spear(Clone)");
        Assert.NotNull(trap);
        foreach (var half in trap.GetComponentsInChildren<MeshFilter>())
        {
            Vector3 wall = half.transform.position - half.transform.rotation * Vector3.forward * 0.1f;
            Assert.Equal(2.5f, Mathf.Abs(wall.z), 3);
        }
        var spears = trap.GetComponentsInChildren<spearScript>();
        Assert.Equal(4, spears.Length);
        Assert.All(spears, s => Assert.True(s.isFullyRetracted));

        Box("crate", new Vector3(-0.3f, 0, -0.3f), new Vector3(0.3f, 1, 0.3f), layers.ID_DYNAMICCOLLIDERS());
        EngineHost.Run(2);
        Assert.All(spears, s => Assert.False(s.isFullyRetracted));
    }
}
