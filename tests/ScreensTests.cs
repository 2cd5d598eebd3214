/*
 * Checks that the fail screen builds its stats text and leaves for the title scene only after a
 * held key and two seconds of game time. It also checks that the loading screen thickens the fog,
 * lets it fall to a floor and restores the scene's fog when destroyed.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The fail and loading screens.
public class ScreensTests
{
    [Fact]
    public void FailScreenListsTheStatsAndAKeyAfterTwoSecondsLoadsTheTitle()
    {
        Game.Fresh();
        Program.RegisterScenes();
        EngineHost.LoadScene("_game_scene");
        statKeeper.Instance.resetAll();
        statKeeper.Instance.stats[statKeeper.TYPE.SHOTS_FIRED].number = 3;
        timeControl.paused = false;
        var fail = new GameObject("fail").AddComponent<failScreenScript>();
        EngineHost.SetKey(KeyCode.Space, true);
        EngineHost.Run(95);
        // The text is read from a private field by reflection.
        string blurb = (string)typeof(failScreenScript).GetField("blurbstring", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fail);
        Assert.Contains("Shots fired: 3\n", blurb);
        Assert.EndsWith("Press a button to end", blurb);
        Assert.Equal("_game_scene", EngineHost.loadedScene);
        EngineHost.Run(60); // the slowdown kept the game time under two seconds so far
        Assert.Equal("_title_scene", EngineHost.loadedScene);
    }

    [Fact]
    public void LoadingFogFallsToItsFloorAndTheSceneFogComesBack()
    {
        Game.Fresh();
        RenderSettings.fogDensity = 0.02f;
        var loading = new GameObject("loading").AddComponent<loadingScreenScript>();
        EngineHost.Step();
        // One frame raises the fog from 0.02 to about 0.995; 200 more bring it down to 0.19.
        Assert.Equal(0.995f, RenderSettings.fogDensity, 4);
        EngineHost.Run(200);
        Assert.Equal(0.19f, RenderSettings.fogDensity, 4);
        Object.DestroyImmediate(loading.gameObject);
        Assert.Equal(0.02f, RenderSettings.fogDensity);
    }
}
