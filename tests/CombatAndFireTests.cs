using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class CombatAndFireTests
{
    // A strip of two quads skinned to a root and a hand (under the forearm); chopping the forearm
    // gives the hand's triangles to the severed mesh and the rest to the kept one, with the cut edge marked.
    [Fact]
    public void ChopSplitsASkinnedMeshByBoneWeights()
    {
        EngineHost.Reset();
        var root = new GameObject("root");
        var forearm = new GameObject("forearm");
        forearm.transform.parent = root.transform;
        var hand = new GameObject("hand");
        hand.transform.parent = forearm.transform;
        var mesh = new Mesh();
        mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(0, 2, 0), new Vector3(1, 2, 0) };
        mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 2, 4, 3, 3, 4, 5 };
        var onRoot = new BoneWeight { boneIndex0 = 0, weight0 = 1 };
        // Vertex 3 leans to the hand, but below the threshold; 4 and 5 are the hand's.
        var mostlyRoot = new BoneWeight { boneIndex0 = 0, weight0 = 0.6f, boneIndex1 = 2, weight1 = 0.4f };
        var onHand = new BoneWeight { boneIndex0 = 2, weight0 = 1 };
        mesh.boneWeights = new[] { onRoot, onRoot, onRoot, mostlyRoot, onHand, onHand };
        var skin = new GameObject("skin").AddComponent<SkinnedMeshRenderer>();
        skin.sharedMesh = mesh;
        skin.bones = new[] { root.transform, forearm.transform, hand.transform };

        ChoppedMesh cut = ChopMesh.chop(skin.gameObject, forearm, 0.5f);
        Assert.Equal(new[] { 0, 2, 1, 1, 2, 3 }, cut.outer.GetTriangles(0));
        Assert.Equal(new[] { 2, 4, 3, 3, 4, 5 }, cut.inner.GetTriangles(0));
        Assert.Equal(6, cut.inner.vertices.Length);
        var edge = Assert.Single(cut.edges.edges);
        Assert.Equal((3, 2), (edge.v1, edge.v2));
        Assert.Equal(new Vector3(1, 1, 0), cut.pointOfCut);
        Assert.Equal(new[] { 0, 2, 1, 1, 2, 3, 2, 4, 3, 3, 4, 5 }, mesh.triangles);
    }

    // A strike wakes a ragdoll's limb (no holding period set) and pushes it, and pushes a crate whose
    // strike handler has not yet had its first frame.
    [Fact]
    public void AStrikeWakesARagdollAndPushesWhatItHits()
    {
        EngineHost.Reset();
        var doll = new GameObject("doll");
        doll.AddComponent<whenStruckScript>();
        doll.AddComponent<enablePhysicsWhenStruckScript>();
        var arm = ConnectionCheckerTests.Box("arm", new Vector3(-0.5f, 0, -0.5f), new Vector3(0.5f, 1, 0.5f), layers.ID_DYNAMICCOLLIDERS());
        arm.transform.parent = doll.transform;
        var armBody = arm.AddComponent<Rigidbody>();
        EngineHost.Step();
        Assert.True(armBody.isKinematic);
        var crate = ConnectionCheckerTests.Box("crate", new Vector3(2, 0, -0.5f), new Vector3(3, 1, 0.5f), layers.ID_DYNAMICCOLLIDERS());
        crate.AddComponent<whenStruckScript>();
        var crateBody = crate.AddComponent<Rigidbody>();

        var hits = whenStruckScript.strikeRay(new Vector3(-5, 0.5f, 0), Quaternion.LookRotation(Vector3.right), 10, 1, 100, 0, "sword", false);
        Assert.Equal(2, hits.Count);
        Assert.False(armBody.isKinematic);
        Assert.Equal(layers.ID_DYNAMICCOLLIDERS(), arm.layer);
        Assert.True(armBody.velocity.x > 0);
        Assert.True(crateBody.velocity.x > 0);
    }

    static isFlammableScript Flammable(string name, Vector3 at, GameObject fx)
    {
        var g = new GameObject(name);
        g.transform.position = at;
        var f = g.AddComponent<isFlammableScript>();
        f.burningFxPrefab = fx;
        return f;
    }

    // A lit torch swept through a log heats it; the log catches only once its ignition delay is spent.
    [Fact]
    public void ALitObjectMovedThroughAnotherSetsItAlight()
    {
        EngineHost.Reset();
        flammableItemsTracker.Instance.lightable.Clear();
        flammableItemsTracker.Instance.lightableByWhiteHot.Clear();
        var fx = new GameObject("flames");
        var torch = Flammable("torch", new Vector3(-2, 0, 0), fx);
        var log = Flammable("log", Vector3.zero, fx);
        log.ignitionDelay = 0.3f;
        torch.isLit = true;
        EngineHost.Run(10);
        Assert.True(torch.transform.Find("burnFx").gameObject.activeSelf);
        Assert.DoesNotContain(torch, flammableItemsTracker.Instance.lightable);

        torch.transform.position = new Vector3(2, 0, 0);
        EngineHost.Run(10);
        Assert.True(log.heatedTime > 0);
        Assert.False(log.isLit);

        torch.transform.position = new Vector3(0, 0.1f, 0);
        EngineHost.Run(50);
        Assert.True(log.isLit);
        Assert.True(log.transform.Find("burnFx").gameObject.activeSelf);
        Assert.DoesNotContain(log, flammableItemsTracker.Instance.lightable);
    }

    // Fire rules: ordinary fire can't light a white-hot-only item but white heat can; a switched-off (pocketed)
    // item takes no heat; a put-out item goes back on the lightable lists.
    [Fact]
    public void WhiteHeatPocketedItemsAndPuttingOut()
    {
        EngineHost.Reset();
        flammableItemsTracker.Instance.lightable.Clear();
        flammableItemsTracker.Instance.lightableByWhiteHot.Clear();
        var fx = new GameObject("flames");
        var torch = Flammable("torch", new Vector3(-2, 0, 0), fx);
        var coal = Flammable("coal", Vector3.zero, fx);
        coal.onlyIgnitedByWhiteHot = true;
        var stowed = Flammable("stowed", Vector3.zero, fx);
        stowed.isCurrentlyEnabled = false;
        torch.isLit = true;
        EngineHost.Run(10);
        torch.transform.position = new Vector3(0, 0.1f, 0);
        EngineHost.Run(20);
        Assert.False(coal.isLit);
        Assert.Equal(0, stowed.heatedTime);

        torch.isWhiteHot = true;
        torch.transform.position = new Vector3(0, 0.15f, 0);
        EngineHost.Run(20);
        Assert.True(coal.isLit);
        Assert.False(stowed.isLit);
        coal.extinguishImmediate();
        Assert.False(coal.transform.Find("burnFx").gameObject.activeSelf);
        Assert.Contains(coal, flammableItemsTracker.Instance.lightableByWhiteHot);
        Assert.DoesNotContain(coal, flammableItemsTracker.Instance.lightable);

        // A fire-proof stem that doesn't cover its children leaves the leaf on it flammable.
        var plant = Flammable("plant", new Vector3(0, 0, 10), fx);
        plant.includeAllChildren = true;
        var stem = new GameObject("stem");
        stem.transform.parent = plant.transform;
        stem.transform.position = new Vector3(0, 0, 8);
        stem.AddComponent<isFireProofScript>().includeChildren = false;
        var leaf = new GameObject("leaf");
        leaf.transform.parent = stem.transform;
        leaf.transform.position = new Vector3(3, 0, 8);
        EngineHost.Step();
        torch.transform.position = new Vector3(3, 0.1f, 8);
        EngineHost.Run(10);
        Assert.True(plant.isLit);

        // A flame with no reach of its own, swung across the room while the stowed item is out, doesn't freeze the game.
        stowed.isCurrentlyEnabled = true;
        torch.igniteOthersRange = 0;
        torch.transform.position = new Vector3(5, 0, 0);
        Assert.True(Task.Run(() => EngineHost.Run(10)).Wait(10000));
    }
}
