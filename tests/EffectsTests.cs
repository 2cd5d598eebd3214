using UnityEngine;
using Xunit;

// Job 31: the visual effects are followed through the code (no renderer here); their mesh helper is run.
public class EffectsTests
{
    // Two drops that came to rest on the floor are baked, at the 1.5 s limit as a third still falls, into one quad
    // around them (padded by 1.5 times half the biggest, scaled size), stamped in the tint where each drop lies.
    [Fact]
    public void RestingParticlesAreBakedIntoATintedPlaneAroundThem()
    {
        Game.Fresh();
        persistentParticleScript.allPlanes = null;
        var stamp = new Texture2D(8, 8, TextureFormat.RGBA32, false);
        for (int i = 0; i < 64; i++) stamp.SetPixel(i % 8, i / 8, Color.white);
        var blood = new GameObject("blood");
        blood.transform.position = new Vector3(1, 0, 0);
        blood.AddComponent<ParticleSystem>().SetParticles(new[] {
            new ParticleSystem.Particle { position = new Vector3(0, 0, 0), size = 1 },
            new ParticleSystem.Particle { position = new Vector3(2, 0, 0), size = 1 },
            new ParticleSystem.Particle { position = new Vector3(5, 1, 0), size = 1, velocity = Vector3.down } }, 3);
        var drops = blood.AddComponent<persistentParticleScript>();
        (drops.processOnGPU, drops.stampTexture, drops.stampTint, drops.planeMaterial) = (false, stamp, Color.red, new Material((Shader)null));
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
    }
}
