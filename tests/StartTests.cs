/*
 * Drives the engine host through start-up: the first gameData over a settings file read under a
 * culture whose decimal mark is a comma, the title scene handing over to the game scene, and
 * keyboard and pad bindings turned into movement, menu commands and fire. Each test first resets
 * shared engine and singleton state with Reset, Fresh or Forget, so paths, scenes and instances
 * left by other tests don't carry over.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    // The first gameData, over the data and save folders the engine gives, makes levels/ and
    // config/, erases old saves and reads settings.xml.
    [Fact]
    public void StartUpReadsTheSettings()
    {
        // Reset comes before Application.dataPath is read, so assets holds the host's default data
        // path, which the finally block puts back.
        EngineHost.Reset();
        string assets = Application.dataPath, data = Directory.CreateTempSubdirectory().FullName, saves = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(data + "/xml");
        File.WriteAllText(data + "/xml/settings.xml", "<settings><starting_floor>2</starting_floor><completion_floor>9</completion_floor><maximum_monsters>4</maximum_monsters>" +
            "<maximum_rooms>20</maximum_rooms><kiosk_mode>true</kiosk_mode><screen_gamma>1.5</screen_gamma><starting_item>torch</starting_item>" +
            "<seconds_reset_after>60</seconds_reset_after><force_monster num=\"3\">zombie</force_monster><force_room>hall</force_room><skip_title>true</skip_title>" +
            "<sound_volume>0.5</sound_volume><fast_splitscreen>true</fast_splitscreen><gui_scaling>2</gui_scaling><oculus_mode>true</oculus_mode></settings>");
        // A stale floor save under levels/, which start-up is expected to delete.
        Directory.CreateDirectory(saves + "/levels");
        File.WriteAllText(saves + "/levels/3", "old floor");
        EngineHost.dataPath = data;
        EngineHost.persistentDataPath = saves;
        // Forgetting both singletons makes gameData.Instance below build anew over the temporary
        // folders instead of reusing an earlier instance.
        Game.Forget(typeof(managedFileSystem));
        Game.Forget(typeof(gameData));
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // With "," as the decimal mark and "." as the group mark, a parse of 1.5 through the
        // current culture would not give 1.5, so the gamma and volume checks show the settings are
        // read independent of culture.
        var comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ","; // a machine whose numbers read 1,5
        comma.NumberFormat.NumberGroupSeparator = ".";
        System.Globalization.CultureInfo.CurrentCulture = comma;
        try
        {
            // The first access to Instance runs the start-up that the asserts below check.
            gameData g = gameData.Instance;
            Assert.False(File.Exists(saves + "/levels/3"));
            Assert.True(Directory.Exists(saves + "/config"));
            // completion_floor lands in MAX_FLOOR, and force_monster's num attribute gives
            // FORCE_MONSTER_NUM.
            Assert.Equal((2, 9, 4, 20, 60), (g.STARTING_FLOOR, g.MAX_FLOOR, g.MAX_MONSTER, g.MAX_ROOM, g.SECONDS_RESET_AFTER));
            Assert.Equal((true, true, true, true), (g.SKIP_TITLE, g.KIOSK_MODE, g.FAST_SPLITSCREEN, g.OCULUS_MODE));
            Assert.Equal(("torch", "hall", "zombie", 3), (g.STARTING_ITEM, g.FORCE_ROOM, g.FORCE_MONSTER, g.FORCE_MONSTER_NUM));
            Assert.Equal((1.5f, 0.5f, 2f), (g.SCREEN_GAMMA, g.SOUND_VOLUME, g.GUI_SCALING));
        }
        finally
        {
            // The culture is restored here even when an assert fails, so later tests parse numbers
            // normally.
            EngineHost.dataPath = assets;
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    // The player's title scene fades in, takes space only after two seconds, then
    // starts player 1 on level one: old saves erased, _game_scene loaded with level one's file.
    [Fact]
    public void SpaceOnTheTitleStartsLevelOne()
    {
        gameData g = Game.Fresh();
        Program.RegisterScenes();
        // A save for floor 4 that starting level one must erase.
        File.WriteAllText(gameData.saveDir + "4", "old floor");
        EngineHost.LoadScene("_title_scene");
        Image fade = GameObject.Find("fadePanel").GetComponent<Image>();
        // Space is held from the first frame, but the scene is still the title after 100 frames
        // and changes only by frame 103.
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
        // last_level_id is 0 because no level was played before this one.
        Assert.Equal((1, 0, gameData.LOCATION.GAME), (g.level_id, g.last_level_id, g.currentlocation));
        Assert.Equal(gameData.saveDir + "1", g.level);
        Assert.False(File.Exists(gameData.saveDir + "4"));
    }

    // The keyboard player's bindings: w walks forward, left shift runs, left ctrl creeps,
    // escape opens the menu where w gives one "up" command; the pad's trigger is read as an axis.
    [Fact]
    public void KeyboardBindingsMoveThePlayer()
    {
        Game.Fresh();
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
        // Creeping gives 1.5, half of the walking speed of 3.
        Assert.Equal(1.5f, kbd.move.y);
        EngineHost.SetKey("escape", true);
        kbd.update();
        // Escape switches to menu mode and zeroes movement; the held w becomes menu command 1.
        Assert.Equal((true, 1, 0f), (kbd.menuMode, kbd.menuCommand, kbd.move.y));
        // With w still held, the next update gives command 0, so a held key sends only one
        // command.
        kbd.update();
        Assert.Equal(0, kbd.menuCommand);

        EngineHost.joystickNames = new[] { "pad" };
        var pad = new characterInput(characterInput.ControllerType.JOY, 1);
        // The trigger is read as an axis, and a value of 1 sets fire.
        EngineHost.SetAxis("Joystick 1 right trigger", 1);
        pad.update();
        Assert.True(pad.fire);
        Assert.Equal("joystick 1 button 0", pad.config.button(inputConfig.id.PICKUP));
    }
}
