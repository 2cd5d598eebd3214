/*
 * Exercises SaveLoad and the level builder on objects made through a helper that gives each a
 * saveItemScript, a resource path and item data strings. One test writes a floor and reads back
 * the records and floor globals. One has the builder reject a file of an older version and then
 * restore a valid one. One restores a lamp's lit state and per-shade material choice from its
 * record onto a new lamp.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
    static GameObject Saved(saveItemScript.TYPE type, string path, Vector3 pos, Quaternion rot, params string[] data)
    {
        var g = new GameObject(path);
        g.transform.position = pos;
        g.transform.rotation = rot;
        var s = g.AddComponent<saveItemScript>();
        s.initialize(type, path);
        s.data.itemdata.AddRange(data);
        return g;
    }

    // The floor's objects, with the floor number, gate and grunt, written and read back.
    [Fact]
    public void FloorObjectsSavedAndReadBack()
    {
        var game = Game.Fresh();
        game.currentFloorNum = 3; game.gateUnlocked = true; game.floorIsGated = false; game.currentGrunt = "grunt_b";
        Saved(saveItemScript.TYPE.ROOM, "room_prefabs/hall", new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0), "77", "start");
        // Strings with colons and non-ASCII characters check that item data survive the round trip
        // unchanged.
        Saved(saveItemScript.TYPE.ITEM, "items/axe", new Vector3(-4, 0, 5), Quaternion.Euler(30, 0, 0), "1toggle:axe", "rune:ᚠ é", "2");
        // With saveMe false this object is left out, as is the uninitialised one below, so only
        // two records come back.
        Saved(saveItemScript.TYPE.ITEM, "items/held", Vector3.zero, Quaternion.identity).GetComponent<saveItemScript>().saveMe = false;
        new GameObject("uninitialised").AddComponent<saveItemScript>();
        string file = gameData.saveDir + "3";
        SaveLoad.Save(file);

        // The globals are scrambled so the final assert can only pass if Load restored them from
        // the file.
        game.currentFloorNum = -1; game.gateUnlocked = false; game.floorIsGated = true; game.currentGrunt = "";
        var loaded = new sortedLoadData(SaveLoad.Load(file));
        Assert.Equal(2, loaded.all.Count);
        saveItemData room = loaded.rooms[0], axe = loaded.items[0];
        Assert.Equal("room_prefabs/hall", room.resource);
        Assert.Equal(new Vector3(1, 2, 3), room.position);
        Assert.True(Quaternion.Euler(0, 90, 0) == room.rotation);
        Assert.Equal(new[] { "77", "start" }, room.itemdata);
        Assert.Equal(saveItemData.sourcetype.LOADED, room.dataSource);
        Assert.Equal("items/axe", axe.resource);
        Assert.Equal(new Vector3(-4, 0, 5), axe.position);
        Assert.True(Quaternion.Euler(30, 0, 0) == axe.rotation);
        Assert.Equal(new[] { "1toggle:axe", "rune:ᚠ é", "2" }, axe.itemdata);
        Assert.Equal((3, true, false, "grunt_b"), (game.currentFloorNum, game.gateUnlocked, game.floorIsGated, game.currentGrunt));
    }

    // The level builder restores a floor from its file; a file of another version is erased and the floor built anew.
    [Fact]
    public void BuilderLoadsTheSavedFloorAndRefusesAnotherVersion()
    {
        var game = Game.Fresh();
        game.level = gameData.saveDir + "4";
        // A file holding only a version number one below the current one.
        File.WriteAllBytes(game.level, System.BitConverter.GetBytes(gameData.VERSION - 1));
        Assert.False(SaveLoad.correctVersion(game.level));
        Program.RegisterScenes();
        EngineHost.LoadScene("_game_scene");
        // One frame is enough for the builder to erase the stale file and start building a new
        // floor.
        EngineHost.Step();
        Assert.False(File.Exists(game.level));
        Assert.True(game.isBuilding);

        game = Game.Fresh();
        game.level = gameData.saveDir + "4";
        game.currentFloorNum = 4; game.currentGrunt = "grunt_c";
        Saved(saveItemScript.TYPE.ROOM, "room_prefabs/hall", Vector3.zero, Quaternion.identity, "5", "start");
        SaveLoad.Save(game.level);
        EngineHost.LoadScene("_game_scene");
        // Scrambled after the scene load, so the values checked after the step come from the file.
        game.currentFloorNum = -1; game.currentGrunt = "";
        var builder = GameObject.Find("levelmaker").GetComponent<levelbuilderScript>();
        EngineHost.Step();
        Assert.True(game.isLoading);
        Assert.False(game.isBuilding);
        Assert.Equal(1, builder.buildstage);
        Assert.Equal((4, "grunt_c"), (game.currentFloorNum, game.currentGrunt));
        Assert.NotNull(GameObject.Find("scenery_root"));
    }

    // A lamp with two shades, shade2 before shade, each picking red or blue at its start.
    static GameObject Lamp(GameObject fx)
    {
        var lamp = new GameObject("lamp");
        lamp.AddComponent<saveItemScript>().initialize(saveItemScript.TYPE.ITEM, "items/lamp");
        lamp.AddComponent<isFlammableScript>().burningFxPrefab = fx;
        lamp.AddComponent<interestingObjectScript>();
        // shade2 is created before shade, and the final assert checks each shade still gets its
        // own saved material.
        foreach (string name in new[] { "shade2", "shade" })
        {
            // Each shade gets its own red and blue materials and starts on red.
            Material red = new Material((Shader)null) { name = "red" }, blue = new Material((Shader)null) { name = "blue" };
            var shade = new GameObject(name);
            shade.transform.parent = lamp.transform;
            shade.AddComponent<MeshRenderer>().materials = new[] { red };
            shade.AddComponent<randomMaterialScript>().materialList = new[] { red, blue };
        }
        return lamp;
    }

    static string Shade(GameObject lamp, string name) => lamp.transform.Find(name).GetComponent<Renderer>().sharedMaterial.name;

    // Item data: a lamp lit before the save comes back lit, and each shade with its own material, when the builder
    // restores its record onto a new lamp.
    [Fact]
    public void ALitLampComesBackLit()
    {
        Game.Fresh();
        var fx = new GameObject("flames");
        var lamp = Lamp(fx);
        // One step runs the components' start, where each shade picks its material.
        EngineHost.Step();
        lamp.GetComponent<interestingObjectScript>().toggleItemOn();
        // The records hold indices into red, blue: shade2 gets 1 (blue) and shade gets 0 (red), so
        // shade2 differs from its starting red.
        lamp.GetComponent<saveItemScript>().data.setItem("ranmat:shade2:", "ranmat:shade2:1"); // shade2 blue, shade red
        lamp.GetComponent<saveItemScript>().data.setItem("ranmat:shade:", "ranmat:shade:0");
        string file = gameData.saveDir + "5";
        SaveLoad.Save(file);

        // After the reset the record is applied to a newly built lamp, so only the file carries
        // the state over.
        EngineHost.Reset();
        saveItemData record = SaveLoad.Load(file)[0];
        fx = new GameObject("flames");
        lamp = Lamp(fx);
        lamp.GetComponent<saveItemScript>().restoreSavedState(record);
        // Ten frames let the restored components apply the lit state and the materials.
        EngineHost.Run(10);
        Assert.True(lamp.GetComponent<isFlammableScript>().isLit);
        Assert.True(lamp.transform.Find("burnFx").gameObject.activeSelf);
        Assert.Equal(("blue", "red"), (Shade(lamp, "shade2"), Shade(lamp, "shade")));
    }
}
