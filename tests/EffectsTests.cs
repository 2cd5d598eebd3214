using UnityEngine;
using Xunit;

// Job 31: the visual effects are followed through the code (no renderer here); their mesh helper is run.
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
}
