using System.Reflection;
using UnityEngine;
using Xunit;

// Job 13: the fail and loading screens.
public class ScreensTests
{
    [Fact]
    public void FailScreenListsTheStatsAndAKeyAfterTwoSecondsLoadsTheTitle()
    {
        Game.Fresh();
        EngineHost.RegisterScene("_title_scene", () => { });
        statKeeper.Instance.resetAll();
        statKeeper.Instance.stats[statKeeper.TYPE.SHOTS_FIRED].number = 3;
        timeControl.paused = false;
        var screen = new GameObject("fail");
        screen.AddComponent<timeControl>().slowdownButton = AnimationCurve.Linear(0, 1, 1, 1);
        var fail = screen.AddComponent<failScreenScript>();
        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.Run(95);
        string blurb = (string)typeof(failScreenScript).GetField("blurbstring", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fail);
        Assert.Contains("Shots fired: 3\n", blurb);
        Assert.EndsWith("Press a button to end", blurb);
        Assert.Null(EngineHost.loadedScene);
        EngineHost.Run(10);
        Assert.Equal("_title_scene", EngineHost.loadedScene);
    }

    [Fact]
    public void LoadingFogFallsToItsFloorAndTheSceneFogComesBack()
    {
        Game.Fresh();
        RenderSettings.fogDensity = 0.02f;
        var loading = new GameObject("loading").AddComponent<loadingScreenScript>();
        EngineHost.Step();
        Assert.Equal(0.995f, RenderSettings.fogDensity, 4);
        EngineHost.Run(200);
        Assert.Equal(0.19f, RenderSettings.fogDensity, 4);
        Object.DestroyImmediate(loading.gameObject);
        Assert.Equal(0.02f, RenderSettings.fogDensity);
    }
}
