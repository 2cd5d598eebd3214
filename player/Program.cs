// The player: builds what each scene holds (the scene files are not written), loads the title, runs
// the frame loop and turns each typed line into a key held for one frame.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    // Frames run before the first line and after each line: 3 seconds of game time.
    public const int FramesPerLine = 150;

    public static void RegisterScenes()
    {
        Scene("_title_scene", () =>
        {
            GameObject book = new GameObject("introBook");
            book.AddComponent<Animation>();
            book.AddComponent<Rigidbody>().isKinematic = true;
            GameObject title = new GameObject("title");
            title.AddComponent<Animation>();
            titleScreenScript t = title.AddComponent<titleScreenScript>();
            t.title = new GameObject("titleImage").AddComponent<RawImage>();
            t.fadePanel = new GameObject("fadePanel").AddComponent<Image>();
            t.otherText = new GameObject("otherText").AddComponent<Text>();
            t.version = new GameObject("version").AddComponent<Text>();
            t.introBook = book;
        });
        Scene("_game_scene", () =>
        {
            GameObject levelmaker = new GameObject("levelmaker");
            levelmaker.AddComponent<pathfindingScript>().drawPathingData = false; // the build links its waypoints here
            levelmaker.AddComponent<levelbuilderScript>().blankpage = new Texture2D(512, 512, TextureFormat.RGBA32, false);
            levelOverlayScript overlay = levelmaker.AddComponent<levelOverlayScript>();
            overlay.levelnumBox = new GUIStyle();
            overlay.pauseBox = new GUIStyle();
            levelmaker.AddComponent<addMoreMonstersIfNeededScript>();
            levelmaker.AddComponent<addMorePlayersScript>();
            levelmaker.AddComponent<kioskModeScript>();
            // The fail screen slows time through timeControl: back from a fifth to full speed in a second.
            levelmaker.AddComponent<timeControl>().slowdownButton = AnimationCurve.Linear(0, 0.2f, 1, 1);
        });
        Scene("_end_scene", () => new GameObject("endscreen").AddComponent<endScreenScript>());
    }

    static void Scene(string name, Action build) =>
        EngineHost.RegisterScene(name, () => { Console.WriteLine("Loading scene " + name); build(); });

    static void Main()
    {
        RegisterScenes();
        EngineHost.LoadScene("_title_scene");
        EngineHost.Run(FramesPerLine);
        string line;
        while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
        {
            Type(line);
        }
    }

    // A typed line's key is held for one frame; "p" also holds the virtual axis "pause" that the
    // game's input settings would give it.
    public static void Type(string line)
    {
        string key = line.Trim();
        try { if (key != "") EngineHost.SetKey(key, true); }
        catch (ArgumentException e) { Console.WriteLine(e.Message); key = ""; }
        EngineHost.SetAxis("pause", key == "p" ? 1 : 0);
        EngineHost.Step();
        EngineHost.SetAxis("pause", 0);
        if (key != "") EngineHost.SetKey(key, false);
        EngineHost.Run(FramesPerLine - 1);
    }
}
