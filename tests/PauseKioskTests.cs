using UnityEngine;
using Xunit;

// Pausing and the kiosk's quit word.
public class PauseKioskTests
{
    // The game scene as the player builds it: a held axis toggles the pause once, and a typed "p" toggles it back.
    [Fact]
    public void PauseAxisTogglesScaledTimeOncePerPress()
    {
        gameData game = Game.Fresh();
        game.aliveplayers = 0;
        timeControl.paused = false;
        Program.RegisterScenes();
        EngineHost.LoadScene("_game_scene");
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
        Program.Type("p");
        Assert.Equal(1f, Time.timeScale);
        timeControl.paused = false;
    }

    [Fact]
    public void KioskQuitsOnlyOnceTheWordIsTyped()
    {
        gameData game = Game.Fresh();
        game.KIOSK_MODE = true;
        Program.RegisterScenes();
        EngineHost.LoadScene("_game_scene");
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
