using System.Linq;
using UnityEngine;
using Xunit;

// Sounds heard by every local listener; rumble by distance on the listener's pad.
public class SoundTests
{
    [Fact]
    public void VolumeSetByIdReachesEachListenersCopyThroughTheGlobalCurve()
    {
        Game.Fresh().SOUND_VOLUME = 1;
        Game.Forget(typeof(multiSoundManager));
        globalVolume.Instance.volume = 1;
        globalVolume.Instance.dynamicRange = 0.5f;
        var near = new GameObject("player1"); // the primary listener, 1 m from the sound
        near.transform.position = new Vector3(0, 0, -1);
        near.AddComponent<multiListenerScript>();
        var far = new GameObject("player2"); // 1.73 m from it
        far.transform.position = new Vector3(Mathf.Sqrt(3), 0, 0);
        far.AddComponent<multiListenerScript>();
        var prefab = new GameObject("sound");
        prefab.AddComponent<AudioSource>();
        var door = new GameObject("door");
        foreach (string id in new[] { "creak", "hum" })
        {
            var s = new GameObject(id).AddComponent<SoundScript>();
            s.transform.parent = door.transform;
            s.id = id;
            s.type = SoundScript.soundType.TRIGGERED;
            s.soundPrefab = prefab;
            s.clip = new AudioClip { name = id };
        }
        EngineHost.Run(3);
        SoundScript.soundVol("hum", 0.5f, door);
        EngineHost.Run(2);
        // 0.5 through the curve is 0.75, loudness 0.62; the copies share by squared distance (1 : 3): 0.9 and 0.38.
        float[] Copies(string id) => near.GetComponentsInChildren<AudioSource>().Where(a => a.clip.name == id)
            .OrderBy(a => a.transform.parent.parent.name == "audiolayer_primary" ? 0 : 1).Select(a => a.volume).ToArray();
        Assert.Equal(new[] { 0.5581f, 0.2356f }, Copies("hum").Select(v => (float)System.Math.Round(v, 4)));
        Assert.Equal(new[] { 0.9f, 0.3799f }, Copies("creak").Select(v => (float)System.Math.Round(v, 4)));
        SoundScript.soundVol("hum", 0, door);
        EngineHost.Step();
        Assert.Equal(new[] { 0f, 0f }, Copies("hum"));

        // A pause (time scale 0) and its end give the copies their pitch back.
        Time.timeScale = 0;
        EngineHost.Step();
        Time.timeScale = 1;
        EngineHost.Step();
        Assert.All(near.GetComponentsInChildren<AudioSource>(), a => Assert.Equal(1f, a.pitch));

        // A third player joins; a leaving player takes its layer's copies along; when the primary leaves,
        // the next player takes over with a layer of its own; a destroyed sound takes its copies' objects.
        string[] Layers(GameObject l) => l.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("sound_"))
            .Select(t => t.name.Split('_')[1]).OrderBy(n => n).ToArray();
        var third = new GameObject("player3");
        third.AddComponent<multiListenerScript>();
        EngineHost.Step();
        Object.Destroy(far);
        EngineHost.Step();
        Assert.Equal(new[] { "creak", "creak", "hum", "hum" }, Layers(near));
        Object.Destroy(near);
        EngineHost.Step();
        Assert.Equal(new[] { "creak", "hum" }, Layers(third));
        Object.Destroy(door.transform.Find("hum").gameObject);
        EngineHost.Step();
        Assert.Equal(new[] { "creak" }, Layers(third));
    }

    // A buzzing torch 2 m from a player on pad 2: its flat patterns, times the falloff at 2 m (0.5), reach
    // the pad's motors while the sound plays, and stop when its clip has run out.
    [Fact]
    public void RumbleByDistanceReachesThePadWhileTheSoundPlays()
    {
        Game.Fresh();
        Game.Forget(typeof(multiSoundManager));
        Game.Forget(typeof(rumbleEntityTracker));
        XInputDotNetPure.GamePad.Reset();
        var player = new GameObject("player");
        player.transform.position = new Vector3(2, 0, 0);
        foreach (string axis in new[] { "lookAxis/lookPoint", "aimAxis/aimPoint" })
        {
            var a = new GameObject(axis.Split('/')[0]);
            a.transform.parent = player.transform;
            new GameObject(axis.Split('/')[1]).transform.parent = a.transform;
        }
        player.AddComponent<basicCreatureScript>().input = new characterInput(characterInput.ControllerType.XBOX, characterInput.ControllerID(3));
        player.AddComponent<multiListenerScript>();
        player.AddComponent<RumbleListenerScript>();
        var prefab = new GameObject("sound");
        prefab.AddComponent<AudioSource>();
        prefab.AddComponent<RumbleFalloffScript>().falloff = AnimationCurve.Linear(0, 1, 4, 0);
        var torch = new GameObject("torch");
        var buzz = torch.AddComponent<SoundScript>();
        (buzz.id, buzz.type, buzz.soundPrefab, buzz.clip) = ("buzz", SoundScript.soundType.TRIGGERED, prefab, new AudioClip { name = "buzz", length = 1 });
        var rumble = torch.AddComponent<RumbleEmitterScript>();
        (rumble.heavy_pattern, rumble.light_pattern) = (AnimationCurve.Linear(0, 0.8f, 1, 0.8f), AnimationCurve.Linear(0, 0.4f, 1, 0.4f));
        EngineHost.Run(3);
        Assert.Equal((0f, 0f), XInputDotNetPure.GamePad.GetVibration(XInputDotNetPure.PlayerIndex.Two));
        SoundScript.triggerAttached("buzz", torch);
        EngineHost.Run(2);
        Assert.Equal((0.4f, 0.2f), XInputDotNetPure.GamePad.GetVibration(XInputDotNetPure.PlayerIndex.Two));
        EngineHost.Run(50);
        Assert.Equal((0f, 0f), XInputDotNetPure.GamePad.GetVibration(XInputDotNetPure.PlayerIndex.Two));
    }

    // A gramophone with no animation: noisy to the monsters while its record plays, quiet once it has run out, and
    // noisy again when it plays again.
    [Fact]
    public void GramophoneWithoutAnimationFallsQuietWhenItsRecordEnds()
    {
        Game.Fresh();
        Game.Forget(typeof(multiSoundManager));
        new GameObject("player1").AddComponent<multiListenerScript>();
        var prefab = new GameObject("sound");
        prefab.AddComponent<AudioSource>();
        var gramophone = new GameObject("gramophone");
        var record = gramophone.AddComponent<SoundScript>();
        (record.type, record.soundPrefab, record.clip) = (SoundScript.soundType.TRIGGERED, prefab, new AudioClip { name = "record", length = 1 });
        var noise = gramophone.AddComponent<interestingObjectScript>();
        gramophone.AddComponent<RandomlyTriggeredSoundInstanceScript>().sound = new GameObject[0];
        gramophone.AddComponent<gramophoneScript>();
        EngineHost.Run(2);
        gramophone.GetComponent<RandomlyTriggeredSoundInstanceScript>().currentlyPlaying = record;
        record.Play();
        EngineHost.Run(2);
        Assert.True(noise.isNoisy);
        EngineHost.Run(60);
        Assert.False(noise.isNoisy);
        record.Play();
        EngineHost.Run(2);
        Assert.True(noise.isNoisy);
    }
}
