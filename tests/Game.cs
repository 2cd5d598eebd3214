using System.IO;
using System.Reflection;
using UnityEngine;

// Starts a test from a fresh engine and a fresh gameData, whose files go to a new temporary folder.
static class Game
{
    public static gameData Fresh()
    {
        EngineHost.Reset();
        string dir = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(dir + "/xml");
        File.WriteAllText(dir + "/xml/settings.xml", "<settings><force_room></force_room></settings>");
        managedFileSystem.Instance.basepath = managedFileSystem.Instance.staticbasepath = dir;
        Forget(typeof(gameData));
        return gameData.Instance;
    }

    // Drops a lazily made singleton, so its next use builds it anew.
    public static void Forget(System.Type singleton)
        => singleton.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

    // Where the game loads a prefab, the test's in-memory object stands.
    public static void Prefab(string path, Object obj)
    {
        var items = (System.Collections.Generic.Dictionary<string, Object>)typeof(virtualResources)
            .GetField("items", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(virtualResources.Instance);
        items[path] = obj;
    }
}
