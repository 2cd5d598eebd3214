/*
 * Drives playerMenuScript on a bare player whose keyboard maps a few keys. The shown text must
 * list the options and key bindings. A run of menu commands and one key press must change the
 * sensitivity and the menu key, and a fresh input loaded by savePlayer must carry those changes. A
 * player item file written by hand then checks that loadPlayerItems reads the item back and leaves
 * the file closed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The player options menu and the options it saves, on an in-memory player that
// stands where the player prefab's would.
public class PlayerMenuTests
{
    static playerMenuScript MenuOnPlayer(out playerScript p)
    {
        Game.Fresh();
        p = new GameObject("player").AddComponent<playerScript>();
        // Disabled so stepping the engine does not run the player's own per-frame code; the
        // control guide below is disabled the same way.
        p.enabled = false;
        p.playerNumber = 1;
        p.input = new characterInput(characterInput.ControllerType.NONE, 1);
        p.input.config.map[(int)inputConfig.id.UP] = "w";
        p.input.config.map[(int)inputConfig.id.RUN] = "left shift";
        p.controlguide = new GameObject("controlguide").AddComponent<controlGuideScript>();
        p.controlguide.enabled = false;

        var g = new GameObject("playerMenu");
        var menu = g.AddComponent<playerMenuScript>();
        menu.text = g.AddComponent<Text>();
        var cap = new GameObject("keyCap");
        cap.AddComponent<MeshRenderer>();
        menu.keyCap = cap.AddComponent<applyKeyToTextureScript>();
        menu.init(p);
        return menu;
    }

    /// <summary>
    /// Sets one menu command and runs one frame so the menu acts on it.
    /// </summary>
    static void Command(playerScript p, int command)
    {
        p.input.menuCommand = command;
        EngineHost.Step();
    }

    [Fact]
    public void MenuShowsTheOptionsAndKeysAndItsChangesSurviveSaveAndLoad()
    {
        var menu = MenuOnPlayer(out playerScript p);
        string shown = menu.text.text;
        Assert.Contains("> invert look: off", shown);
        Assert.Contains("sensitivity: 1.0", shown);
        Assert.Contains("control guide: on", shown);
        Assert.Contains("up: w", shown);
        Assert.Contains("run: left shift", shown);

        p.input.menuMode = true;
        Command(p, 2);
        Command(p, 3);
        Command(p, 1);
        Command(p, 1);
        Command(p, 5);
        Command(p, 0);
        EngineHost.SetKey("right ctrl", true);
        EngineHost.Step();

        // A new input holds only defaults, so the values checked next can only come from the saved
        // config.
        p.input = new characterInput(characterInput.ControllerType.NONE, 1);
        savePlayer.loadConfig(p);
        Assert.Equal(1.1f, p.input.config.sensitivity);
        Assert.Equal("right ctrl", p.input.config.button(inputConfig.id.MENU));
        Assert.False(p.input.config.isDefault);
        menu.updateText();
        Assert.Contains("> menu: right ctrl", menu.text.text);

        // The items saved for player 1 are read back by path, and the file is let go.
        var axe = new GameObject("axe").AddComponent<saveItemScript>();
        axe.initialize(saveItemScript.TYPE.ITEM, "items/axe");
        string file = managedFileSystem.Instance.basepath + "/levels/player1";
        // The file is the version, an item count of 1, then the axe's record bytes, in that order.
        var bytes = new System.Collections.Generic.List<byte>(System.BitConverter.GetBytes(gameData.VERSION));
        bytes.AddRange(System.BitConverter.GetBytes(1));
        bytes.AddRange(axe.data.bytes());
        System.IO.File.WriteAllBytes(file, bytes.ToArray());
        gameData.Instance.activePlayerIDs = new System.Collections.Generic.List<int> { 1 };
        Assert.Equal("items/axe", Assert.Single(savePlayer.loadPlayerItems()).resource);
        // Opening with FileShare.None throws while any other handle is open, so this passes only
        // once loadPlayerItems has closed the file.
        System.IO.File.Open(file, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None).Dispose();
    }
}
