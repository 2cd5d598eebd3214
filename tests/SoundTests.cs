using System.Linq;
using UnityEngine;
using Xunit;

// Job 26: sounds heard by every local listener.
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
    }
}
