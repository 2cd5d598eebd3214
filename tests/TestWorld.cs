using System.IO;
using System.Reflection;
using UnityEngine;

// A fresh engine and a fresh gameData singleton, with its data folders (and an empty settings.xml) in a temp dir.
static class TestWorld
{
    public static gameData Fresh()
    {
        EngineHost.Reset();
        string dir = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(dir + "/xml");
        File.WriteAllText(dir + "/xml/settings.xml", "<settings/>");
        managedFileSystem.Instance.basepath = managedFileSystem.Instance.staticbasepath = dir;
        typeof(gameData).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return gameData.Instance;
    }
}
