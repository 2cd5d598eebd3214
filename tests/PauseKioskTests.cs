using UnityEngine;
using Xunit;

// Job 25: pausing and the kiosk's quit word.
public class PauseKioskTests
{
    [Fact]
    public void PauseAxisTogglesScaledTimeOncePerPress()
    {
        gameData game = Game.Fresh();
        game.aliveplayers = 0;
        timeControl.paused = false;
        var level = new GameObject("levelmaker");
        level.AddComponent<levelbuilderScript>().enabled = false;
        var overlay = level.AddComponent<levelOverlayScript>();
        overlay.levelnumBox = overlay.pauseBox = new GUIStyle();
        level.AddComponent<timeControl>();
        EngineHost.Run(2);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.SetAxis("pause", 1);
        EngineHost.Run(3);
        float t = Time.time;
        EngineHost.Step();
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(t, Time.time);
        EngineHost.SetAxis("pause", 0);
        EngineHost.Step();
        EngineHost.SetAxis("pause", 1);
        EngineHost.Run(2);
        Assert.Equal(1f, Time.timeScale);
        timeControl.paused = false;
    }

    [Fact]
    public void KioskQuitsOnlyOnceTheWordIsTyped()
    {
        gameData game = Game.Fresh();
        game.KIOSK_MODE = true;
        new GameObject("kiosk").AddComponent<kioskModeScript>();
        EngineHost.Step();
        Application.Quit();
        Assert.False(EngineHost.quitRequested);
        foreach (char c in "lozquit")
        {
            EngineHost.SetKey(c.ToString(), true);
            EngineHost.Step();
            EngineHost.SetKey(c.ToString(), false);
        }
        Assert.True(EngineHost.quitRequested);
    }
}
