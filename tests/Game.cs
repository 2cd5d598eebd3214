using System.IO;
using System.Reflection;
using UnityEngine;

// Starts a test as the game starts: a fresh engine, the repository's Assets/ (settings, bindings) as
// the game's data folder, a new temporary save folder, and a fresh gameData over them.
static class Game
{
    public static gameData Fresh()
    {
        EngineHost.Reset();
        managedFileSystem.Instance.basepath = Directory.CreateTempSubdirectory().FullName;
        managedFileSystem.Instance.staticbasepath = Application.dataPath;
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
