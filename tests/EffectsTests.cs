using UnityEngine;
using Xunit;

// The visual effects are followed through the code (no renderer here); their mesh helper is run.
public class EffectsTests
{
    // Two drops that came to rest on the floor (the second still creeping, and hidden as resting) are baked, at the
    // 1.5 s limit as a third still falls, into one quad around them (padded by 1.5 times half the biggest, scaled
    // size), stamped in the tint where each drop lies.
    [Fact]
    public void RestingParticlesAreBakedIntoATintedPlaneAroundThem()
    {
        Game.Fresh();
        persistentParticleScript.allPlanes = null;
        var stamp = new Texture2D(8, 8, TextureFormat.RGBA32, false);
        for (int i = 0; i < 64; i++) stamp.SetPixel(i % 8, i / 8, Color.white);
        persistentParticleScript Drops(Vector3 at, params ParticleSystem.Particle[] parts)
        {
            var o = new GameObject("blood");
            o.transform.position = at;
            o.AddComponent<ParticleSystem>().SetParticles(parts, parts.Length);
            var d = o.AddComponent<persistentParticleScript>();
            (d.processOnGPU, d.stampTexture, d.stampTint, d.planeMaterial) = (false, stamp, Color.red, new Material((Shader)null));
            return d;
        }
        var drops = Drops(new Vector3(1, 0, 0),
            new ParticleSystem.Particle { position = new Vector3(0, 0, 0), size = 1 },
            new ParticleSystem.Particle { position = new Vector3(2, 0, 0), size = 1, velocity = new Vector3(0.05f, 0, 0) },
            new ParticleSystem.Particle { position = new Vector3(5, 1, 0), size = 1, velocity = Vector3.down });
        drops.turnOffStaticParticles = true;
        EngineHost.Run(70);
        Assert.Null(GameObject.Find("particle remains"));
        EngineHost.Run(10);

        var plane = GameObject.Find("particle remains");
        Assert.Equal(new[] { new Vector3(-2.5f, 0.001f, -1.5f), new Vector3(2.5f, 0.001f, -1.5f), new Vector3(2.5f, 0.001f, 1.5f), new Vector3(-2.5f, 0.001f, 1.5f) },
            plane.GetComponent<MeshFilter>().mesh.vertices);
        var baked = (Texture2D)plane.GetComponent<MeshRenderer>().material.mainTexture;
        Assert.Equal(new Color(1, 0, 0, 1), baked.GetPixel(10, 10)); // under the first drop
        Assert.Equal(new Color(1, 0, 0, 1), baked.GetPixel(100, 10)); // under the second
        Assert.Equal(0, baked.GetPixel(120, 120).a);

        // Five single drops bake in turn in one frame: a, d and e apart; b joins a, whose grown plane now reaches d;
        // f reaches e. Both groups merge, and a's plane keeps what b left; a destroyed emitter takes its planes out
        // of the merging.
        var a = Drops(Vector3.zero, new ParticleSystem.Particle { position = new Vector3(20, 0, 0), size = 1 });
        Drops(Vector3.zero, new ParticleSystem.Particle { position = new Vector3(23.5f, 0, -2), size = 1 });
        Drops(Vector3.zero, new ParticleSystem.Particle { position = new Vector3(40, 0, 0), size = 1 });
        Drops(Vector3.zero, new ParticleSystem.Particle { position = new Vector3(21.5f, 0, 1.5f), size = 1 });
        Drops(Vector3.zero, new ParticleSystem.Particle { position = new Vector3(41, 0, 0), size = 1 });
        EngineHost.Run(10);
        var planes = persistentParticleScript.allPlanes.all;
        Assert.Equal(3, planes.Count);
        var aPlane = a.myPlanes[0];
        Assert.Equal(1, ((Texture2D)aPlane.gameObj.GetComponent<MeshRenderer>().material.mainTexture).GetPixel(61, 100).a); // under b's drop
        Object.Destroy(a.gameObject);
        EngineHost.Step();
        Assert.DoesNotContain(aPlane, planes);
    }

    // A decal surface 10 m from the origin turns its bumped specular material to the decal shader at start, and a
    // point drawn at a world position marks the pixel under it (x and z of the box, 256 pixels across).
    [Fact]
    public void ADecalMarksThePixelUnderItsWorldPoint()
    {
        EngineHost.Reset();
        var floor = new GameObject("floor");
        floor.transform.position = new Vector3(10, 0, 0);
        var box = new Mesh { vertices = new[] { new Vector3(-1, -0.1f, -1), new Vector3(1, 0.1f, 1) }, uv = new Vector2[2] };
        box.RecalculateBounds();
        floor.AddComponent<MeshFilter>().mesh = box;
        floor.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Bumped Specular"));
        var decal = floor.AddComponent<decalSurfaceScript>();
        EngineHost.Step();
        Assert.Equal("Quarora/Bumped Specular Decal", floor.GetComponent<MeshRenderer>().material.shader.name);
        decal.draw(new Vector3(10.5f, 0, 0));
        var tex = (Texture2D)typeof(decalSurfaceScript).GetField("tex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(decal);
        Assert.Equal(Color.red, tex.GetPixel(192, 128));
    }

    // A spray of one sticky ember at a creature: it sticks, is killed 0.2 s later, and flies again when re-emitted
    // on a frame without a fixed step; when the creature (with the ember stuck to it) is destroyed, the spray
    // makes a new ember.
    [Fact]
    public void AStickySprayReemitsKilledAndLostEmbers()
    {
        Game.Fresh();
        EngineHost.frameTime = 0.001f;
        var creature = new GameObject("creature") { layer = layers.ID_DYNAMICCOLLIDERS() };
        creature.AddComponent<SphereCollider>().transform.position = new Vector3(0, 0, 1);
        var ember = new GameObject("ember");
        ember.AddComponent<isFlammableScript>().enabled = false;
        ember.AddComponent<stickyParticleScript>().off = true;
        var spray = new GameObject("spray").AddComponent<stickyParticleSprayScript>();
        (spray.prefab, spray.maxParticles, spray.velocity, spray.killIfStuckAfter) = (ember, 1, new Vector3(0, 0, 10), 0.2f);
        stickyParticleScript Emit() { spray.emit = true; EngineHost.Step(); spray.emit = false; EngineHost.Step(); return spray.GetComponentInChildren<stickyParticleScript>(); }
        var flying = Emit();
        EngineHost.Run(400);
        Assert.Equal((true, true, creature.transform), (flying.stuck, flying.off, flying.transform.parent));
        Assert.False(Emit().off);
        EngineHost.Run(100);
        Assert.True(flying.stuck);
        Object.Destroy(creature);
        EngineHost.Step();
        var fresh = Emit();
        Assert.True(fresh && !fresh.off);
    }
}
