using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    // The game as at start-up: the repo's Assets/, an empty save folder and no gameData yet.
    internal static string FreshStart()
    {
        EngineHost.Reset();
        string saves = Directory.CreateTempSubdirectory().FullName;
        managedFileSystem.Instance.basepath = saves;
        managedFileSystem.Instance.staticbasepath = Application.dataPath;
        Game.Forget(typeof(gameData));
        return saves;
    }

    // Job 1: the first gameData makes levels/ and config/, erases old saves and reads settings.xml.
    [Fact]
    public void StartUpReadsTheSettings()
    {
        string saves = FreshStart();
        Directory.CreateDirectory(saves + "/levels");
        File.WriteAllText(saves + "/levels/3", "old floor");
        gameData g = gameData.Instance;
        Assert.False(File.Exists(saves + "/levels/3"));
        Assert.True(Directory.Exists(saves + "/config"));
        Assert.Equal((1, 10, 10, 30, 120), (g.STARTING_FLOOR, g.MAX_FLOOR, g.MAX_MONSTER, g.MAX_ROOM, g.SECONDS_RESET_AFTER));
        Assert.Equal((false, false, false, false), (g.SKIP_TITLE, g.KIOSK_MODE, g.FAST_SPLITSCREEN, g.OCULUS_MODE));
        Assert.Equal(("", "", "", 1), (g.STARTING_ITEM, g.FORCE_ROOM, g.FORCE_MONSTER, g.FORCE_MONSTER_NUM));
        Assert.Equal((1f, 1f, 1f), (g.SCREEN_GAMMA, g.SOUND_VOLUME, g.GUI_SCALING));
    }

    // Jobs 2 and 3: the player's title scene fades in, takes space only after two seconds, then
    // starts player 1 on level one: old saves erased, _game_scene loaded with level one's file.
    [Fact]
    public void SpaceOnTheTitleStartsLevelOne()
    {
        string saves = FreshStart();
        Program.RegisterScenes();
        gameData g = gameData.Instance;
        File.WriteAllText(gameData.saveDir + "4", "old floor");
        EngineHost.LoadScene("_title_scene");
        Image fade = GameObject.Find("fadePanel").GetComponent<Image>();
        EngineHost.SetKey("space", true);
        EngineHost.Run(1);
        Assert.Equal(1f, fade.color.a);
        EngineHost.Run(99);
        Assert.True(fade.color.a < 0.05f);
        Assert.Equal("_title_scene", EngineHost.loadedScene);
        EngineHost.Run(3);
        Assert.Equal("_game_scene", EngineHost.loadedScene);
        Assert.NotNull(GameObject.Find("levelmaker").GetComponent<levelbuilderScript>());
        Assert.Equal(new[] { 1 }, g.activePlayerIDs);
        Assert.Equal((1, 0, gameData.LOCATION.GAME), (g.level_id, g.last_level_id, g.currentlocation));
        Assert.Equal(gameData.saveDir + "1", g.level);
        Assert.False(File.Exists(gameData.saveDir + "4"));
    }

    // Job 8: the keyboard player's bindings: w walks forward, left shift runs, left ctrl creeps,
    // escape opens the menu where w gives one "up" command; the pad's trigger is read as an axis.
    [Fact]
    public void KeyboardBindingsMoveThePlayer()
    {
        FreshStart();
        var kbd = new characterInput(characterInput.ControllerType.KBD, 0);
        EngineHost.SetKey("w", true);
        kbd.update();
        Assert.Equal(3f, kbd.move.y);
        EngineHost.SetKey("left shift", true);
        kbd.update();
        Assert.Equal(4f, kbd.move.y);
        EngineHost.SetKey("left shift", false);
        EngineHost.SetKey("left ctrl", true);
        kbd.update();
        Assert.Equal(1.5f, kbd.move.y);
        EngineHost.SetKey("escape", true);
        kbd.update();
        Assert.Equal((true, 1, 0f), (kbd.menuMode, kbd.menuCommand, kbd.move.y));
        kbd.update();
        Assert.Equal(0, kbd.menuCommand);

        EngineHost.joystickNames = new[] { "pad" };
        var pad = new characterInput(characterInput.ControllerType.JOY, 1);
        EngineHost.SetAxis("Joystick 1 right trigger", 1);
        pad.update();
        Assert.True(pad.fire);
        Assert.Equal("joystick 1 button 0", pad.config.button(inputConfig.id.PICKUP));
    }
}
