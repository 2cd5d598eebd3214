/*
 * Holds global game state and settings as a lazily created singleton, and drives scene changes.
 * The first access prepares the save and config folders, erases saves and reads settings.xml.
 * gotoLevel saves or clears living players, saves or erases level data and records the level ids.
 * It then calls goTo, which sets the save path in level and loads the scene for the title, game or
 * end location. Controller bindings come from a second XML file, which is read on first use and
 * cached.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class gameData
{
    public GameObject scenery_root;
    public string level;
    public int level_id;
    public int last_level_id;

    public int STARTING_FLOOR;
    public bool ERASE_SAVES = true;
    public int MAX_FLOOR;
    public int MAX_MONSTER;
    public int MAX_ROOM;
    public bool KIOSK_MODE;
    public float SCREEN_GAMMA;
    public string STARTING_ITEM;
    public int SECONDS_RESET_AFTER;
    public string FORCE_MONSTER;
    public int FORCE_MONSTER_NUM = 1;
    public string FORCE_ROOM;
    public bool ENFORCE_DANGER_MINIMUMS = true;
    public bool SKIP_TITLE;
    public float SOUND_VOLUME = 1.0f;
    public bool FAST_SPLITSCREEN;
    public float GUI_SCALING = 1.0f;
    public bool OCULUS_MODE;
    public int currentFloorNum = -1;
    public string currentGrunt = string.Empty;
    public bool floorIsGated = true;
    public bool gateUnlocked;
    public basicCreatureScript keyBearer;
    public Dictionary<string, int> rareObjectTracking;
    public List<GameObject> playerList;
    public List<GameObject> monsterList;
    public List<int> activePlayerIDs;
    public List<int> deadPlayerIDs;
    public List<GameObject> rooms;
    public int aliveplayers;
    public int aliveCreatures;
    public List<GameObject> shadowCasters;
    public Transform entryPoint;
    public pathfindingScript pathfindingscript;
    public List<interestingObjectScript> interestingObjects;
    public bool isLoading;
    public bool isBuilding;
    private static gameData instance;
    public static string saveDir;
    public bool keepOriginalTextures;
    public float levelTimeElapsed;
    public LOCATION currentlocation;
    private XmlNode _controlDefaults;

    private gameData()
    {
        saveDir = managedFileSystem.Instance.basepath + "/levels";
        if (!managedFileSystem.Instance.DirectoryExists(saveDir))
            managedFileSystem.Instance.DirectoryCreate(saveDir);
        if (!managedFileSystem.Instance.DirectoryExists(managedFileSystem.Instance.basepath+"/config"))
            managedFileSystem.Instance.DirectoryCreate(managedFileSystem.Instance.basepath + "/config");
        // The trailing slash is added only after the directory checks, so later paths are saveDir
        // followed by a level id or "title".
        saveDir += "/";
        // This runs inside the constructor, where ERASE_SAVES still holds its initializer value of
        // true, so saved levels are erased on first access.
        if (ERASE_SAVES)
            SaveLoad.eraseAll();

        loadSettings();

        level = saveDir + "title";
        currentlocation = LOCATION.TITLE;
        interestingObjects = new List<interestingObjectScript>();
        activePlayerIDs=new List<int>();
        deadPlayerIDs=new List<int>();
        shadowCasters = new List<GameObject>();
    }

    public static int VERSION { get { return 306; } }

    public string getPlatform()
    {
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            return "mac";
        }
        else if (Application.platform == RuntimePlatform.LinuxPlayer)
        {
            return "linux";
        }
        return "win";
    }

    public enum renderQuality
    {
        MIN,
        GOOD,
        FANTASTIC
    }

    public renderQuality gfxQuality()
    {
        // Quality level 2 maps to MIN, level 1 to GOOD, and every other level, including 0, to
        // FANTASTIC.
        return QualitySettings.GetQualityLevel() == 2
            ? renderQuality.MIN
            : (QualitySettings.GetQualityLevel() == 1 ? renderQuality.GOOD : renderQuality.FANTASTIC);
    }
    public bool playerIsSpawnable(int id)
    {
        // An id in either list blocks a new spawn, whether that player is alive or dead.
        return !activePlayerIDs.Contains(id) && !deadPlayerIDs.Contains(id);
    }

    public static gameData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new gameData();

            }
            return instance;
        }
    }

    public void togglePause()
    {
        timeControl.paused = !timeControl.paused;
    }

    public void reload()
    {
        // Reloads by re-entering the current location, which loads its scene again.
        goTo(currentlocation);
    }

    public void clearMonsterItems()
    {
        foreach (GameObject o in monsterList)
        {
            if (o != null)
            {
                saveItemScript a = saveItemScript.findSaveItemScript(o);
                inventoryManager m = o.GetComponent<basicCreatureScript>().inventory;
                if (m != null)
                {
                    for (int i = 0; i < m.item_attachpts.Count; i++)
                    {
                    }

                    // Destroys whatever each surviving monster's inventory holds. Null entries in
                    // monsterList are skipped.
                    m.destroyHeldItems();
                }
            }
        }
    }

    public void saveAndRemoveAlivePlayers()
    {
        foreach (GameObject o in playerList)
        {
            // Only living players are saved and destroyed. Dead ones are left alone, yet the list
            // is still dropped afterwards.
            if (o != null && o.GetComponent<playerScript>() && o.GetComponent<playerScript>().isAlive())
            {
                savePlayer.save(o.GetComponent<playerScript>());
                o.GetComponent<playerScript>().inventory.destroyHeldItems();
                UnityEngine.Object.Destroy(o);
            }
        }
        playerList = null;
    }

    /// <summary>
    /// Does the same as saveAndRemoveAlivePlayers, except that each player's saved data is cleared
    /// instead of written.
    /// </summary>
    public void clearAndRemoveAlivePlayers()
    {
        foreach (GameObject o in playerList)
        {
            if (o != null && o.GetComponent<playerScript>() && o.GetComponent<playerScript>().isAlive())
            {
                savePlayer.clear(o.GetComponent<playerScript>());
                o.GetComponent<playerScript>().inventory.destroyHeldItems();
                UnityEngine.Object.Destroy(o);
            }
        }
        playerList = null;
    }

    public void gotoLevel(int id, bool saveplayers = true, bool clearSaveData = false)
    {
        // Ids 0 and 99 are the title and end screens, which have no players or monsters to tidy.
        // Going to the title, or passing saveplayers as false, clears player data instead of
        // saving it.
        if (level_id != 0 && level_id != 99)
        {
            if (!saveplayers || id == 0)
            {
                clearAndRemoveAlivePlayers();
            }
            else
            {
                saveAndRemoveAlivePlayers();
            }
            clearMonsterItems();
        }
        // The level being left is saved under its current level path, unless clearSaveData asks
        // for all saves to be erased.
        if (clearSaveData)
        {
            SaveLoad.eraseAll();
        }
        else
        {
            SaveLoad.Save(level);
        }

        playerList = null;
        isLoading = true;
        isBuilding = true;
        // For example, going from level 3 to level 4 sets last_level_id to 3 and level_id to 4,
        // then loads the game scene with level set to saveDir + "4".
        last_level_id = level_id;
        level_id = id;
        Debug.Log("Entering Level " + level_id + " from level " + last_level_id);
        if (level_id == 0)
            goTo(LOCATION.TITLE);
        else if (level_id == 99)
            goTo(LOCATION.END);
        else
            goTo(LOCATION.GAME);
    }

    public enum LOCATION
    {
        TITLE,
        GAME,
        END
    }

    public void goTo(LOCATION l)
    {
        timeControl.paused = false;
        // For the game, level becomes saveDir followed by the numeric id. The END branch leaves
        // level unchanged.
        if (l == LOCATION.GAME)
        {
            level = saveDir + level_id;
            Application.LoadLevel("_game_scene");
        }
        if (l == LOCATION.TITLE)
        {
            level = saveDir + "title";
            Application.LoadLevel("_title_scene");
        }
        if (l == LOCATION.END)
        {
            Application.LoadLevel("_end_scene");
        }

        currentlocation = l;
    }

    public void setGamma()
    {
    }

    public void loadSettings()
    {
        XmlDocument doc = new XmlDocument();
        // Reads each child element of the root by tag name. Unknown tags are ignored, and a
        // missing tag leaves its field at the default.
        doc.Load(managedFileSystem.Instance.staticbasepath + "/xml/settings.xml");

        foreach (XmlNode f in doc.FirstChild)
        {
            if (f.Name.CompareTo("starting_floor") == 0)
                STARTING_FLOOR = int.Parse(f.InnerText);

            if (f.Name.CompareTo("completion_floor") == 0)
                MAX_FLOOR = int.Parse(f.InnerText);

            if (f.Name.CompareTo("maximum_monsters") == 0)
                MAX_MONSTER = int.Parse(f.InnerText);

            if (f.Name.CompareTo("maximum_rooms") == 0)
                MAX_ROOM = int.Parse(f.InnerText);

            if (f.Name.CompareTo("kiosk_mode") == 0)
                KIOSK_MODE = bool.Parse(f.InnerText);

            if (f.Name.CompareTo("screen_gamma") == 0)
                SCREEN_GAMMA = float.Parse(f.InnerText, System.Globalization.CultureInfo.InvariantCulture);

            if (f.Name.CompareTo("starting_item") == 0)
                STARTING_ITEM = f.InnerText;

            if (f.Name.CompareTo("seconds_reset_after") == 0)
                SECONDS_RESET_AFTER = int.Parse(f.InnerText);

            if (f.Name.CompareTo("force_monster") == 0)
            {
                FORCE_MONSTER = f.InnerText;
                // The optional num attribute overrides the default count of 1 only when it is
                // present and not empty.
                if (f.Attributes["num"] != null && f.Attributes["num"].InnerText.Length > 0)
                {
                    FORCE_MONSTER_NUM = int.Parse(f.Attributes["num"].InnerText);
                }
            }

            if (f.Name.CompareTo("force_room") == 0)
                FORCE_ROOM = f.InnerText;

            if (f.Name.CompareTo("skip_title") == 0)
                SKIP_TITLE = bool.Parse(f.InnerText);

            if (f.Name.CompareTo("sound_volume") == 0)
                SOUND_VOLUME = float.Parse(f.InnerText, System.Globalization.CultureInfo.InvariantCulture);
            if (f.Name.CompareTo("fast_splitscreen") == 0)
                FAST_SPLITSCREEN = bool.Parse(f.InnerText);

            if (f.Name.CompareTo("gui_scaling") == 0)
                GUI_SCALING = float.Parse(f.InnerText, System.Globalization.CultureInfo.InvariantCulture);

            if (f.Name.CompareTo("oculus_mode") == 0)
                OCULUS_MODE = bool.Parse(f.InnerText);
        }
    }

    public string defaultKeyPressFor(string command, int id)
    {
        XmlNode doc = controlDefaults;

        XmlNode selectedNode = null;

        string controllerName = string.Empty;
        // Id 0 has no joystick name, and id n reads joystick n-1, so controller ids count from 1.
        if (id > 0)
            controllerName = Input.GetJoystickNames()[id - 1];

        // The first controller element is chosen whose ids and platforms attributes contain this
        // id and platform, and whose optional type appears in the joystick name. File order
        // decides between several matches.
        foreach (XmlNode c in controlDefaults.ChildNodes)
        {
            if (c.Name.Contains("controller"))
            {
                bool idMatches = c.Attributes.GetNamedItem("ids").Value.Contains(id.ToString());
                bool plaformStringMatches = c.Attributes.GetNamedItem("platforms").Value.Contains(getPlatform());
                bool typeMatches = c.Attributes.GetNamedItem("type") == null ||
                                   controllerName.Contains(
                                       c.Attributes.GetNamedItem("type").Value);

                if (idMatches && plaformStringMatches && typeMatches)
                {
                    selectedNode = c;
                    break;
                }
            }
        }
        string key = string.Empty;
        if (selectedNode != null)
        {
            // Looks up the control element named by command inside the chosen controller and
            // returns its button attribute.
            key = selectedNode.SelectSingleNode(("control[@name='" + command + "']")).Attributes.GetNamedItem("button").Value;
        }
        else
        {
            // With no matching controller, the result is an empty string.
            Debug.Log("failed to find " + command + " for id " + id);
        }



        return key;
    }

    /// <summary>
    /// The file is loaded on first use and cached, so later edits to it are not seen.
    /// </summary>
    public XmlNode controlDefaults { get { if (_controlDefaults == null) _controlDefaults = loadControlDefaults(); return _controlDefaults; } }
    public XmlNode loadControlDefaults()
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(managedFileSystem.Instance.staticbasepath + "/xml/controller_default.xml");
        // Returns the document's first child, which serves as the root of the controller
        // definitions.
        return doc.FirstChild;
    }
}
