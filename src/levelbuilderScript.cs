/*
 * Builds or restores one dungeon floor in small steps, one stage per physics step, driven by the
 * buildstage counter. On the first fixed step, FixedUpdate decides which path to take: Build
 * generates a fresh random layout when no save exists for the level or the save has the wrong
 * version, and Load rebuilds the saved one otherwise. Both paths share the scenery roots,
 * startroom and buildcounter. Both end at stage 99, which places players, and stage 100, which
 * removes the load screen and applies player saves, after which buildstage rests at 101. Build
 * saves the finished level at stage 99 and can call reset to throw away an unusable layout and
 * reload. Once play starts, Update watches for every player dying and, in kiosk mode, for every
 * player being idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class levelbuilderScript : ExpandedMonoBehaviour
{

    public Material decalTestTex;
    /// <summary>
    /// Passed to every room, corridor and room-attachment call in both Build and Load.
    /// </summary>
    public GameObject generic_scenery_StrikeFX;
    /// <summary>
    /// Handed to itemFactory.attachDecoration in Build stage 15 for every decoration it places.
    /// </summary>
    public string force_item;
    /// <summary>
    /// Recreated at Load stage 15 and Build stage 10; Build stages 14 and 15 read its category list
    /// to find mount points by name.
    /// </summary>
    public decorationList decorations;
    public bool runInBackground;
    /// <summary>
    /// Forwarded to playerFactory.addPlayers at stage 99 of either path.
    /// </summary>
    public bool loadPlayers = true;
    /// <summary>
    /// Created fresh at stage 0 of either path and published through gameData; rooms, corridors and
    /// entry points are parented under it.
    /// </summary>
    public GameObject scenery_root;
    /// <summary>
    /// Child of scenery_root that receives loaded items and placed decorations; Build stage 16
    /// prunes some of its direct children by name.
    /// </summary>
    public GameObject decoration_root;
    /// <summary>
    /// Room (or, when loading, possibly an entry point object) that players spawn from and that
    /// path building starts from; it must be set before stage 16 of Load or stage 10 of Build.
    /// </summary>
    private GameObject startroom;
    /// <summary>
    /// State-machine position shared by Build, Load, OnGUI, FixedUpdate and Update. Numbers are not
    /// contiguous: both paths jump from their last setup stage to 10 and from their last extra
    /// stage to 98 or 99. Values above 100 mean the level is live.
    /// </summary>
    public int buildstage;
    /// <summary>
    /// Passed to makeMapTexture.build on every tick of the wall-mesh stage.
    /// </summary>
    public Texture2D blankpage;
    /// <summary>
    /// Working set of mount-point objects for Build stages 14 and 15; stage 15 removes processed
    /// entries and appends mount points found inside newly placed decorations.
    /// </summary>
    protected List<GameObject> scratchlist;

    /// <summary>
    /// Reused by many stages as either a list index (loaded rooms, items, wall meshes) or an
    /// attempt counter (room placement). Each stage that uses it resets it to 0 when it hands over,
    /// so the next stage starts counting from zero.
    /// </summary>
    private int buildcounter;
    /// <summary>
    /// Picked at random in Build stage 0, but forced to false for every floor above 0. Stage 2 only
    /// places an entrance when this is true and the floor is above 0.
    /// </summary>
    private bool placeStartRoomLast;
    /// <summary>
    /// Tick countdown between room placement attempts. It starts at 0 so the first attempt runs at
    /// once. Each attempt sets it to 2, which leaves one idle tick before the next attempt;
    /// sceneryFactory.checkForCollisions runs on every tick below stage 5.
    /// </summary>
    private float waitForRoomCollisions;
    /// <summary>
    /// Result of the by-name lookup for the entrance room in Build stage 2; null means the entrance
    /// has not been placed yet.
    /// </summary>
    private GameObject startRoomObj;
    /// <summary>
    /// Result of the by-name lookup for the exit room in Build stage 3; null means the exit has not
    /// been placed yet.
    /// </summary>
    private GameObject endRoomObj;

    /// <summary>
    /// Clears the shared room list and the rare-object counts before any stage runs, so that rooms
    /// from an earlier floor are not counted again. It also adds the pathfinding component that
    /// later stages fetch with GetComponent.
    /// </summary>
    private void Start()
    {
        gameData.Instance.rooms = new List<GameObject>();

        gameObject.AddComponent<pathfindingScript>();
        gameData.Instance.rareObjectTracking = new Dictionary<string, int>();

        buildstage = 0;
    }
    /// <summary>
    /// Chooses the path: true runs Build, false runs Load. It is only re-evaluated while buildstage
    /// is below 1, which in practice means the first fixed step.
    /// </summary>
    bool buildit;
    int timeCounter = 0;

    /// <summary>
    /// Advances the build or load by one stage per physics step, so a floor takes many fixed steps
    /// to finish.
    /// </summary>
    void FixedUpdate()
    {
        // Level time stays at zero during setup and only starts accumulating once the level is
        // live (stage 101 and above).
        if (buildstage <= 100)
        {
            gameData.Instance.levelTimeElapsed = 0;
        }
        else
        {
            gameData.Instance.levelTimeElapsed += Time.deltaTime;
        }
        if (buildstage < 1)
        {
            // If a save exists but its version check fails, the save is erased and the level is
            // regenerated instead of loaded.
            buildit = !SaveLoad.exists(gameData.Instance.level);
            if (!buildit && !SaveLoad.correctVersion(gameData.Instance.level))
            {
                SaveLoad.erase(gameData.Instance.level);
                buildit = true;
            }
        }
        if (buildit)
        {
            Build();
        }
        else
        {

            Load();
        }
    }
    titleScreenScript titleComponent;
    /// <summary>
    /// Keeps the title screen component disabled during a fresh build until stage 100. It stays
    /// enabled during loading and once play starts.
    /// </summary>
    void OnGUI()
    {
        if (titleComponent == null)
        {
            // The lookup is cached; if this object has no titleScreenScript, it is simply retried
            // on every call and nothing else happens.
            titleComponent = GetComponent<titleScreenScript>();
        }
        if (buildit && buildstage < 100)
        {
            if (titleComponent)
            {
                titleComponent.enabled = false;
            }
        }
        else
        {
            if (titleComponent)
            {
                titleComponent.enabled = true;
            }
        }

    }
    public void initLoadLog()
    {
    }
    /// <summary>
    /// Saved records split by kind (rooms, entrypoints, corridors, items, monsters); filled at Load
    /// stage 0 and read by the stages that follow.
    /// </summary>
    sortedLoadData loadedlist;
    /// <summary>
    /// Real-time stamp of the previous Build or Load call, used to work out the frame rate passed
    /// to LoadLog.
    /// </summary>
    float lastframetime;
    public void LoadLog(int stage, float fps)
    {
        fps = Mathf.Floor(fps);
    }

    /// <summary>
    /// Recreates a saved floor in a fixed order. Rooms come first because corridors and doors are
    /// looked up inside them. Entry points and corridors follow, then wall meshes, items, scene
    /// post-processing, paths, cameras, monsters and finally players.
    /// </summary>
    void Load()
    {
        // isLoading is true for stages 0 to 99 and false at stage 100. After that it is left
        // unchanged.
        if (buildstage < 100)
        {
            gameData.Instance.isLoading = true;
        }
        else if (buildstage == 100)
        {
            gameData.Instance.isLoading = false;
        }
        gameData.Instance.isBuilding = false;


        if (buildstage == 0)
        {
            initLoadLog();
        }

        if (buildstage <= 100)
        {
            LoadLog(buildstage, 1f / (Time.realtimeSinceStartup - lastframetime));
        }

        lastframetime = Time.realtimeSinceStartup;

        GameObject d;

        switch (buildstage)
        {
            case 0:
                if (!Application.isEditor)
                {
                    Cursor.visible = false;
                }

                scenery_root = new GameObject("scenery_root");
                gameData.Instance.scenery_root = scenery_root;
                decoration_root = new GameObject("_decoration_root");
                decoration_root.transform.parent = scenery_root.transform;
                // Reads the whole save for this level in one step; later stages consume it in
                // slices.
                loadedlist = new sortedLoadData(SaveLoad.Load(gameData.Instance.level));
                Debug.Log("LOADING FLOOR: " + gameData.Instance.currentFloorNum);
                addLoadScreen();

                Debug.Log("Loaded " + loadedlist.all.Count + " items");
                buildstage++;
                // Resets the index that stage 1 uses to walk loadedlist.rooms.
                buildcounter = 0;
                break;

            case 1:
                //only do n loadstage_1 per frame, to limit memory issues
                int maxp = 0;
                // The pre-increment makes the loop body run only while maxp is 1, so exactly one
                // room is restored per tick. For example, 12 saved rooms take 12 ticks.
                while (++maxp < 2 && buildcounter < loadedlist.rooms.Count)
                {

                    saveItemData dd = loadedlist.rooms[buildcounter++];
                    if (dd.mytype == saveItemScript.TYPE.ROOM)
                    {
                        GameObject dp = sceneryFactory.createRoom(dd.resource, scenery_root, generic_scenery_StrikeFX);
                        dp.transform.position = dd.position;
                        dp.transform.rotation = dd.rotation;
                        // Points the room's save record at its live transform before its saved
                        // state is restored.
                        dp.GetComponent<saveItemScript>().data.transform = dp.transform;
                        restoreSavedStateOf(dp, dd);

                        // Every itemdata string is treated as the name of a child to delete; names
                        // that are not found are skipped.
                        foreach (string childName in dd.itemdata)
                        {
                            GameObject wa = ExpandedMonoBehaviour.FindInside(dp, childName);
                            if (wa)
                            {
                                DestroyImmediate(wa);
                            }
                        }

                        // The room's prefab entry point is removed because entry points are
                        // recreated from their own records in stage 2.
                        entryPointScript entrypoint = dp.GetComponentInChildren<entryPointScript>();
                        if (entrypoint)
                        {
                            DestroyImmediate(entrypoint.gameObject);
                        }
                        // Reads itemdata[1] after the loop, so each saved room needs at least two
                        // itemdata entries. Only a value of "start" marks that room as the spawn
                        // room.
                        if (dd.itemdata[1] == "start")
                        {
                            startroom = dp;
                        }
                    }
                }

                // Moves on only once every room record has been consumed; a save with no rooms
                // passes through here on the first tick.
                if (buildcounter >= loadedlist.rooms.Count)
                {
                    buildstage++;
                }

                break;

            case 2:
                // All entry points are restored in one tick. itemdata[0] must parse as an integer,
                // because Convert.ToInt32 throws on any other text.
                foreach (saveItemData entryData in loadedlist.entrypoints)
                {
                    if (entryData.mytype == saveItemScript.TYPE.ENTRYPOINT)
                    {
                        GameObject dp = sceneryFactory.createEntrypoint("room_prefabs/entrypoint", entryData.position, scenery_root);
                        dp.AddComponent<saveItemScript>();
                        dp.transform.position = entryData.position;
                        dp.transform.rotation = entryData.rotation;
                        dp.GetComponent<saveItemScript>().initialize(entryData.mytype, entryData.resource);
                        dp.GetComponent<saveItemScript>().data.itemdata = entryData.itemdata;
                        dp.GetComponent<entryPointScript>().linkID = Convert.ToInt32(entryData.itemdata[0]);
                        dp.tag = "waypoint";
                        // An entry point whose link matches the level the player came from
                        // replaces any room marked "start", so the player arrives at the doorway
                        // they used.
                        if (entryData.itemdata[0] == gameData.Instance.last_level_id.ToString())
                        {
                            startroom = dp;
                        }
                    }
                }
                buildstage++;
                break;
            case 3:
                // Corridor records store two door references: itemdata[0] is the first room key
                // with door coordinates in [1] to [3], and itemdata[4] is the second room key with
                // coordinates in [5] to [7]. Both rooms must already exist from stage 1.
                foreach (saveItemData dd in loadedlist.corridors)
                {
                    if (dd.mytype == saveItemScript.TYPE.CORRIDOR)
                    {
                        GameObject ds_a = sceneryFactory.findRoomAt(scenery_root, dd.itemdata[0]);
                        GameObject ds_b = sceneryFactory.findRoomAt(scenery_root, dd.itemdata[4]);
                        GameObject target_a = sceneryFactory.findDoorAt(ds_a, Convert.ToSingle(dd.itemdata[1]), Convert.ToSingle(dd.itemdata[2]), Convert.ToSingle(dd.itemdata[3]));
                        GameObject target_b = sceneryFactory.findDoorAt(ds_b, Convert.ToSingle(dd.itemdata[5]), Convert.ToSingle(dd.itemdata[6]), Convert.ToSingle(dd.itemdata[7]));

                        GameObject dc = sceneryFactory.createCorridor(target_a, ds_a, target_b, ds_b, scenery_root, generic_scenery_StrikeFX);
                        restoreSavedStateOf(dc, dd);
                    }
                }
                buildstage++;
                buildcounter = 0;
                break;
            case 4:
                // The map texture build is called on every tick of this stage, once per room.
                makeMapTexture.build(blankpage);
                // Indexes rooms with buildcounter, so the room list must be non-empty here. Null
                // entries are skipped but still counted.
                d = gameData.Instance.rooms[buildcounter];
                if (d != null)
                {
                    sceneryFactory.setupRoomWallMeshes(d);
                }
                if ((buildcounter += 1) >= gameData.Instance.rooms.Count)
                {
                    buildstage++;
                    buildcounter = 0;
                }
                break;

            // Does nothing except hand over to the item stage.
            case 5:
                buildstage++;
                break;

            case 6:
                //only do n loadstage_1 per frame, to limit memory issues
                int max = 0;
                // Same throttle pattern as stage 1, with a limit of 20, so up to 19 items are
                // created per tick. For example, 50 items take three ticks: 19, 19 and 12.
                while (++max < 20 && buildcounter < loadedlist.items.Count)
                {

                    saveItemData dd = loadedlist.items[buildcounter++];
                    if (dd.mytype == saveItemScript.TYPE.ITEM)
                    {
                        GameObject df = itemFactory.createItem(dd.resource, dd.position, dd.rotation, decoration_root);
                        df.GetComponent<saveItemScript>().initialize(dd.mytype, dd.resource);
                        df.transform.position = dd.position;
                        df.transform.rotation = dd.rotation;
                        restoreSavedStateOf(df, dd);
                    }
                }

                if (buildcounter >= loadedlist.items.Count)
                {
                    // Jumps over stages 7 to 9 to the post-processing steps.
                    buildstage = 10;
                }


                break;

            // Stages 10 to 17 each perform one scene-wide step per tick, incrementing first. The
            // order matters because the waypoints added to doorways at 12 come before paths are
            // built at 16.
            case 10:
                buildstage++;
                sceneryFactory.setupLoadedEntryPoints(scenery_root);
                break;

            case 11:
                buildstage++;
                sceneryFactory.removeWalls();
                break;

            case 12:
                buildstage++;
                sceneryFactory.addWaypointsToDoorways(gameObject.GetComponent<pathfindingScript>());
                break;

            case 13:
                buildstage++;
                sceneryFactory.removeDoorPlanes();
                break;

            case 14:
                buildstage++;
                sceneryFactory.removeRoomZones();
                break;

            case 15:
                buildstage++;
                decorations = new decorationList();
                break;
            case 16:
                buildstage++;
                // Falls back to the first room when no room was marked "start" and no entry point
                // matched the previous level.
                if (startroom == null)
                {
                    startroom = gameData.Instance.rooms[0];
                }
                // Paths are built from the first entry point found on or under the start object;
                // GetComponentInChildren also checks the object itself, which covers a start
                // object that is an entry point.
                gameObject.GetComponent<pathfindingScript>().buildPaths(startroom.GetComponentInChildren<entryPointScript>().transform);
                break;

            case 17:
                buildstage++;
                roomCamMountManager.Instance.initializeWithCamerasIn(scenery_root);
                break;

            case 18:
                // Jumps straight to the monster stage.
                buildstage= 98;
                break;

            case 98:
                // Resets the creature counters before monsters are restored, so counts from a
                // previous floor are not carried over.
                gameData.Instance.aliveCreatures = 0;
                gameData.Instance.monsterList = new List<GameObject>();
                foreach (saveItemData monsterData in loadedlist.monsters)
                {
                    if (monsterData.mytype == saveItemScript.TYPE.MONSTER)
                    {
                        GameObject monster = creatureFactory.addMonster(monsterData.resource, null, monsterData.position);
                        restoreSavedStateOf(monster, monsterData);
                    }
                }
                buildstage = 99;
                break;

            case 99:
                buildstage++;
                gameData.Instance.setGamma();
                // Removes this object's own Renderer once setup finishes.
                DestroyImmediate(gameObject.GetComponent<Renderer>());
                playerFactory.addPlayers(startroom, loadPlayers);
                break;

            case 100:
                // Stage 100 runs once; afterwards buildstage is 101, which falls through to the
                // default case on every later call.
                removeLoadScreen();
                buildstage++;
                foreach (GameObject player in gameData.Instance.playerList)
                {
                    // Applies each player's saved state and refreshes their menu text after they
                    // were spawned at stage 99.
                    savePlayer.load(player.GetComponent<playerScript>());
                    player.GetComponent<playerScript>().playerMenu.updateText();
                }
                Debug.Log("floor number " + gameData.Instance.currentFloorNum);
                break;
            default:
                break;
        }

    }
    /// <summary>
    /// Single load-screen instance, shared by addLoadScreen and removeLoadScreen.
    /// </summary>
    protected GameObject loadscreen;
    /// <summary>
    /// Generates a new random floor. Rooms are grown from the start room, then an entrance and an
    /// exit are forced in. Extra corridors add loops, after which the layout is finalized and
    /// validated, and may be reset. Decorations, monsters, cameras, saving and players come last.
    /// </summary>
    void Build()
    {
        if (buildstage < 100)
        {
            gameData.Instance.isBuilding = true;
        }
        else if (buildstage == 100)
        {
            gameData.Instance.isBuilding = false;
        }
        gameData.Instance.isLoading = false;
        // minroom and morerooms are recomputed on every call from the floor number. For example,
        // with a MAX_ROOM of 30, floor 1 needs 10 rooms and no extras, floor 2 needs 15 plus 2,
        // floors 3 to 7 need 20 plus 4, and other floors need 30 plus 4.
        int minroom = gameData.Instance.MAX_ROOM;
        int morerooms = 4;
        switch (gameData.Instance.currentFloorNum)
        {
            case 1:
                minroom = minroom / 3;
                morerooms = 0;
                break;
            case 2:
                minroom = minroom / 2;
                morerooms = morerooms / 2;
                break;
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                minroom = (minroom / 3) * 2;
                break;
            default:
                break;
        }

        if (buildstage == 0)
        {
            initLoadLog();
        }

        if (buildstage <= 100)
        {
            LoadLog(buildstage, 1f / (Time.realtimeSinceStartup - lastframetime));
        }

        lastframetime = Time.realtimeSinceStartup;

        // Collision checking runs every tick while rooms and corridors are still being placed
        // (stages 0 to 4).
        if (buildstage < 5)
        {
            sceneryFactory.checkForCollisions();
        }
        GameObject otherDoor, target, otherRoom, d;


        switch (buildstage)
        {
            case 0:
                placeStartRoomLast = UnityEngine.Random.Range(0f, 1f) > 0.5f;
                if (!Application.isEditor)
                {
                    Cursor.visible = false;
                }
                Debug.Log("incrementing floor number");
                // The floor number is advanced here and then overridden for level_id 1 and 0.
                // Because of this, reset decrements it before reloading.
                gameData.Instance.currentFloorNum++;

                // behavior directly after a tutorial should load the STARTING_FLOOR safe floor of loot
                // behavior directly after hub load should load the 1st floor as normal
                // behavior of tutorial should be 0
                if (gameData.Instance.level_id == 1)
                {
                    gameData.Instance.currentFloorNum = gameData.Instance.STARTING_FLOOR;
                }
                if (gameData.Instance.level_id == 0)
                {
                    gameData.Instance.currentFloorNum = 0;
                }
                // Shows the final floor number on the stats display after the overrides are
                // applied.
                statKeeper.Instance.stats[statKeeper.TYPE.FLOOR_NUMBER].text = gameData.Instance.currentFloorNum.ToString();

                Debug.Log("BUILDING LEVEL: " + gameData.Instance.currentFloorNum);
                addLoadScreen();
                scenery_root = new GameObject("scenery_root");
                gameData.Instance.scenery_root = scenery_root;
                decoration_root = new GameObject("_decoration_root");
                decoration_root.transform.parent = scenery_root.transform;
                // A new floor starts gated and locked.
                gameData.Instance.gateUnlocked = false;
                gameData.Instance.floorIsGated = true;

                // Floor 0 always uses the hall room as its start. Other floors choose an entry
                // prefab by floor number.
                if (gameData.Instance.currentFloorNum == 0)
                {
                    startroom = sceneryFactory.createRoom("room_prefabs/room_hall", scenery_root, generic_scenery_StrikeFX);
                }
                else
                {
                    placeStartRoomLast = false;
                    string entryName = "room_prefabs/" + sceneryFactory.roomEntry;
                    if (gameData.Instance.currentFloorNum == 1)
                    {
                        entryName = "room_prefabs/" + sceneryFactory.roomFirstEntry;
                        placeStartRoomLast = false;
                    }
                    if (gameData.Instance.currentFloorNum == 2)
                    {
                        entryName = "room_prefabs/" + sceneryFactory.roomSecondEntry;
                    }
                    if (gameData.Instance.currentFloorNum == 3)
                    {
                        entryName = "room_prefabs/" + sceneryFactory.roomThirdEntry;
                    }
                    if (placeStartRoomLast)
                    {
                        entryName = "room_prefabs/" + sceneryFactory.roomList(gameData.Instance.currentFloorNum)[0];
                    }
                    startroom = sceneryFactory.createRoom(entryName, scenery_root, generic_scenery_StrikeFX);
                    if (!placeStartRoomLast)
                    { // adjust so that the starting room actually links to the level the player came from
                        startroom.GetComponentInChildren<entryPointScript>().linkID = gameData.Instance.last_level_id;
                    }
                }

                d = startroom;
                buildstage++;
                buildcounter = 0;
                break;

            case 1:
                // Places one room every other tick until the room target is reached, or until more
                // than 500 attempts have been made.
                waitForRoomCollisions -= 1;
                if (waitForRoomCollisions <= 0)
                {
                    // Post-increment means the attempt limit trips on the 502nd check. Once either
                    // limit trips, the layout moves on, even if it has fewer rooms than the
                    // target.
                    if (buildcounter++ > 500 || gameData.Instance.rooms.Count >= minroom)
                    {
                        buildstage++;
                        buildcounter = 0;
                        minroom = gameData.Instance.rooms.Count;
                    }
                    else
                    {
                        // Each placement attempt randomly decides whether the new room keeps its
                        // original textures; stage 2 turns this off again.
                        gameData.Instance.keepOriginalTextures = UnityEngine.Random.Range(0, 100) > 50;
                        int tries = 0;
                        // Picks a random room and door and tries to attach a new room there. The
                        // short-circuit skips attachRoomTo when either pick is null. The loop
                        // breaks on its sixth pass before attaching, so at most five attachments
                        // are tried per tick.
                        do
                        {
                            d = sceneryFactory.pickRandomRoom();
                            target = sceneryFactory.pickRandomDoor(d);
                            if (++tries > 5)
                            {
                                break;
                            }
                        } while (d == null || target == null || !sceneryFactory.attachRoomTo(d, target, scenery_root, generic_scenery_StrikeFX, ""));
                        // Gives checkForCollisions one idle tick to react to the new room before
                        // the next attempt.
                        waitForRoomCollisions = 2;
                    }
                }
                break;


            case 2:
                gameData.Instance.keepOriginalTextures = false;
                //force load entrance
                if (placeStartRoomLast && gameData.Instance.currentFloorNum > 0)
                {

                    string entranceName = sceneryFactory.roomEntry;
                    if (gameData.Instance.currentFloorNum == 1)
                    {
                        entranceName = sceneryFactory.roomFirstEntry;
                    }
                    if (gameData.Instance.currentFloorNum == 2)
                    {
                        entranceName = sceneryFactory.roomSecondEntry;
                    }
                    if (gameData.Instance.currentFloorNum == 3)
                    {
                        entranceName = sceneryFactory.roomThirdEntry;
                    }
                    waitForRoomCollisions -= 1;
                    if (waitForRoomCollisions <= 0)
                    {
                        // Detects the entrance by searching the scene for an object with the
                        // entrance name; once found, the last room in the list becomes startroom.
                        startRoomObj = GameObject.Find(entranceName);
                        if (buildcounter++ > 500 || startRoomObj != null)
                        {
                            if (startRoomObj == null)
                            {
                                // If no entrance could be attached within about 500 attempts, the
                                // whole floor is discarded and regenerated.
                                reset();
                            }
                            else
                            { //convert startroom from prefab to true scene object
                                buildstage++;
                                buildcounter = 0;
                                minroom = gameData.Instance.rooms.Count;
                                buildcounter = 0;
                                startroom = gameData.Instance.rooms[gameData.Instance.rooms.Count - 1];
                            }
                        }
                        else
                        {
                            // Same attach loop as stage 1, but it passes the entrance name and
                            // allows up to 20 attachment tries per tick.
                            int h = 0;
                            do
                            {
                                d = sceneryFactory.pickRandomRoom();
                                target = sceneryFactory.pickRandomDoor(d);
                                if (++h > 20)
                                {
                                    break;
                                }
                            } while (d == null || target == null || !sceneryFactory.attachRoomTo(d, target, scenery_root, generic_scenery_StrikeFX, entranceName));

                            waitForRoomCollisions = 2;
                        }
                    }

                }
                else
                {
                    buildstage++;
                }

                break;

            case 3:
                //force load exit
                if (gameData.Instance.currentFloorNum <= 0)
                {
                    buildstage++;
                }
                else
                {
                    waitForRoomCollisions -= 1;
                    if (waitForRoomCollisions <= 0)
                    {
                        // Searches for the exit by name each time. Once it is found, the stage
                        // advances; if it is still missing after about 500 attempts, the floor is
                        // reset.
                        endRoomObj = GameObject.Find(sceneryFactory.roomExit);
                        if (buildcounter++ > 500 || endRoomObj != null)
                        {
                            if (endRoomObj == null)
                            {
                                reset();
                            }
                            else
                            {
                                buildstage++;
                                buildcounter = 0;
                                minroom = gameData.Instance.rooms.Count;
                                buildcounter = 0;
                            }
                        }
                        else
                        {
                            int h = 0;
                            do
                            {
                                d = sceneryFactory.pickRandomRoom();
                                target = sceneryFactory.pickRandomDoor(d);
                                if (++h > 20)
                                {
                                    break;
                                }
                            } while (d == null || target == null || !sceneryFactory.attachRoomTo(d, target, scenery_root, generic_scenery_StrikeFX, sceneryFactory.roomExit));

                            waitForRoomCollisions = 2;

                        }
                    }
                }
                break;

            case 4:
                waitForRoomCollisions -= 1;
                if (waitForRoomCollisions <= 0)
                {
                    // Compares against the floor's base minroom plus morerooms, because minroom is
                    // recomputed on every call. For example, 20 + 4 gives a target of 24, with a
                    // limit of 500 attempts.
                    if ((++buildcounter) > 500 || gameData.Instance.rooms.Count >= (minroom + morerooms))
                    {
                        buildstage++;
                        buildcounter = 0;
                    }
                    else
                    {
                        int h = 0;
                        // Picks two random rooms and a door on each, trying to find a pair of
                        // doors to join with an extra corridor.
                        do
                        {
                            d = sceneryFactory.pickRandomRoom();
                            target = sceneryFactory.pickRandomDoor(d);
                            otherRoom = sceneryFactory.pickRandomRoom();
                            otherDoor = sceneryFactory.pickRandomDoor(otherRoom);
                            if (target != null && otherDoor != null)
                            {
                                Vector3 dv = target.transform.position - otherDoor.transform.position;
                                // Door pairs more than 20 units apart (a squared distance over
                                // 400) are rejected by clearing d, which forces another pick.
                                if (dv.sqrMagnitude > 20 * 20)
                                {
                                    d = null;
                                }
                            }

                            // Gives up after 501 passes. The corridor is then only built if the
                            // last pass left all four picks non-null.
                            if (++h > 500)
                            {
                                break;
                            }
                        } while (d == null || target == null || otherRoom == null || otherDoor == null);
                        if (d != null && target != null && otherRoom != null && otherDoor != null)
                        {
                            GameObject dc = sceneryFactory.createCorridor(target, d, otherDoor, otherRoom, scenery_root, generic_scenery_StrikeFX);
                        }
                    }
                    // This runs on every acting tick, including the tick that advances the stage,
                    // so stage 5 starts with a countdown still pending.
                    waitForRoomCollisions = 2;
                }
                break;

            // Sets up wall meshes one room per tick, like Load stage 4, but then jumps to stage
            // 10.
            case 5:
                makeMapTexture.build(blankpage);
                d = gameData.Instance.rooms[buildcounter];
                if (d != null)
                {
                    sceneryFactory.setupRoomWallMeshes(d);
                }
                if ((buildcounter += 1) >= gameData.Instance.rooms.Count)
                {
                    buildstage = 10;
                    buildcounter = 0;
                }
                break;



            // Runs the whole post-processing chain in one tick. Entry points are set up before
            // walls and door planes are removed, and doorway waypoints are added before paths are
            // built from the start room's entry point.
            case 10:
                buildstage = 11;

                sceneryFactory.setupEntryPoints();

                sceneryFactory.removeWalls();


                sceneryFactory.addWaypointsToDoorways(gameObject.GetComponent<pathfindingScript>());


                sceneryFactory.removeDoorPlanes();


                sceneryFactory.removeRoomZones();

                decorations = new decorationList();

                gameObject.GetComponent<pathfindingScript>().buildPaths(startroom.GetComponentInChildren<entryPointScript>().transform);
                Debug.Log("pre reset stage");
                break;
            case 11:
                // If validation resets the level, it moves to stage 12, which does nothing while
                // the reload takes over. Otherwise it skips ahead to stage 13.
                if (resetIfExitsInaccessibleOrClose())
                {
                    buildstage++;
                }
                else
                {
                    buildstage += 2;
                }
                Debug.Log("reset stage");
                break;

            // Idle stage that waits after reset has requested a reload.
            case 12:
                break;

            case 13:
                Debug.Log("post reset stage");
                // FindObjectsOfType only returns active objects.
                GameObject[] allObjects = (FindObjectsOfType(typeof(GameObject)) as GameObject[]);
                foreach (GameObject go in allObjects)
                {
                    if (UnityEngine.Random.Range(0, 100) > 150 && go.name.Contains("mount"))
                    {
                        DestroyImmediate(go);
                    }
                }
                itemFactory.addPlayerItemsToRareObjectTracking();
                buildstage++;
                break;

            case 14:
                buildstage++;

                //first step - make the list of decoration faces/points that exist
                Debug.Log("building mountpoint list");
                // Collects every object in every room (the room itself included) whose name starts
                // with a decoration category name. An object that matches several categories is
                // added once for each match.
                scratchlist = new List<GameObject>();
                foreach (GameObject room in gameData.Instance.rooms)
                {
                    foreach (Transform child in room.transform.GetComponentsInChildren<Transform>())
                    {
                        foreach (decorationCategory item in decorations.list)
                        {
                            //try to get a specific item type: ex:"goblinglow"
                            if (child.gameObject.name.IndexOf(item.name) == 0)
                            {
                                scratchlist.Add(child.gameObject);
                            }
                        }
                    }
                }
                if (scratchlist.Count < 1)
                {
                    // If there are no mount points, decoration placement is skipped entirely.
                    buildstage = 16;
                }
                break;

            case 15:
                //second step - for everything on the list, attach something
                var doneAttaching = 0;
                var itemsAdded = 0;
                // Removals and additions are collected separately because scratchlist cannot be
                // changed while the foreach is enumerating it.
                List<GameObject> itemstoremove = new List<GameObject>();
                List<GameObject> itemstoadd = new List<GameObject>();
                foreach (GameObject att in scratchlist)
                {
                    var attachpt = att;
                    // Matches any category whose name appears anywhere in the mount point name, a
                    // looser rule than the prefix test used in stage 14; the first match wins.
                    var dc = decorations.list.Find(delegate (decorationCategory data)
                    {
                        return attachpt.name.Contains(data.name);
                    });

                    // A destroyed mount point compares equal to null here, so it is dropped from
                    // the list rather than used.
                    if (attachpt != null && attachpt.transform != null && dc != null)
                    {
                        doneAttaching++;
                        if (itemsAdded++ > 5)
                        {
                            break; //limit spawning throughput per update, too check for time bottlenecks
                        }
                        itemstoremove.Add(attachpt);
                        GameObject ms = itemFactory.attachDecoration(attachpt, decorations, force_item, decoration_root);
                        if (ms != null)
                        {
                            // When the mount point sits under a parent whose name contains
                            // "attach_", the parent is destroyed instead. The placed decoration
                            // then replaces the whole attachment group.
                            if (attachpt.transform.parent.gameObject.name.IndexOf("attach_") >= 0)
                            {
                                Destroy(attachpt.transform.parent.gameObject);
                            }
                            else
                            {
                                Destroy(attachpt);
                            }
                            // Mount points inside the new decoration are queued so that
                            // decorations can themselves carry further decorations.
                            foreach (Transform child in ms.GetComponentsInChildren<Transform>())
                            {

                                foreach (decorationCategory it in decorations.list)
                                {
                                    //try to get a specific item type: ex:"goblinglow"
                                    if (child.gameObject.name.IndexOf(it.name) == 0)
                                    {
                                        itemstoadd.Add(child.gameObject);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        itemstoremove.Add(attachpt);
                    }
                    if (itemsAdded > 5)
                    {
                        break; //limit spawning throughput per update, too check for time bottlenecks
                    }

                    // Mount points named "attach_nothing" are removed as soon as they have been
                    // processed.
                    if (attachpt != null && attachpt.name.IndexOf("attach_nothing") == 0)
                    {
                        Destroy(attachpt);
                    }
                }
                foreach (GameObject it in itemstoremove)
                {
                    scratchlist.Remove(it);
                }
                foreach (GameObject it in itemstoadd)
                {
                    scratchlist.Add(it);
                }
                if (doneAttaching == 0)
                {
                    // Going back to stage 14 rebuilds scratchlist from the rooms. Stage 14 then
                    // moves on to 16 once no mount points remain.
                    buildstage--;
                }
                break;
            case 16:
                buildstage++;
                // Updates the paths after decorations are added, starting again from the start
                // room's entry point.
                gameObject.GetComponent<pathfindingScript>().updatePaths(startroom.GetComponentInChildren<entryPointScript>().transform);
                // GetComponentInChildren returns decoration_root's own Transform, and enumerating
                // a Transform yields only its direct children, so only top-level objects under
                // decoration_root are checked.
                foreach (Transform child in decoration_root.GetComponentInChildren<Transform>())
                {
                    if (child.gameObject.name.Contains("layout"))
                    {
                        Destroy(child.gameObject);
                    }
                    if (child.gameObject.name.Contains("attach_nothing"))
                    {
                        Destroy(child.gameObject);
                    }
                }

                break;


            case 17:
                buildstage++;
                gameData.Instance.aliveCreatures = 0;
                gameData.Instance.monsterList = new List<GameObject>();
                // Monsters are spawned for the current floor number after the counters and the
                // list are reset.
                creatureFactory.addMonsters(gameData.Instance.currentFloorNum);
                break;
            case 18:
                buildstage++;
                roomCamMountManager.Instance.initializeWithCamerasIn(scenery_root);
                break;
            case 19:
                // Jumps to the shared final stages, skipping the unused numbers up to 98.
                buildstage = 99;
                break;

            case 99:
                buildstage++;
                gameData.Instance.setGamma();
                DestroyImmediate(gameObject.GetComponent<Renderer>());
                // The layout is saved after decorations, monsters and cameras exist, but before
                // players are added. The next visit to this level goes through Load.
                SaveLoad.Save(gameData.Instance.level);
                // Transform.Find with a plain name only searches direct children. Players spawn at
                // a direct child named "entrypoint" if there is one, and at the room itself
                // otherwise.
                if (startroom.transform.Find("entrypoint"))
                {
                    playerFactory.addPlayers(startroom.transform.Find("entrypoint").gameObject, loadPlayers);
                }
                else
                {
                    playerFactory.addPlayers(startroom, loadPlayers);
                }
                print(gameData.Instance.rooms.Count + " rooms generated");
                break;

            case 100:
                buildstage++;
                removeLoadScreen();
                foreach (GameObject player in gameData.Instance.playerList)
                {
                    savePlayer.load(player.GetComponent<playerScript>());
                    player.GetComponent<playerScript>().playerMenu.updateText();
                    Debug.Log("init cam");
                }
                Debug.Log("floor number " + gameData.Instance.currentFloorNum);

                // Every active object with a Rigidbody is given a physicsDebugScript once the
                // level is live.
                foreach (UnityEngine.GameObject igo in UnityEngine.Object.FindObjectsOfType<UnityEngine.GameObject>())
                {
                    if (igo.GetComponent<UnityEngine.Rigidbody>())
                    {
                        igo.AddComponent<physicsDebugScript>();
                    }
                }
                break;

            case 101:
                break;
            default:
                print("undefined buildstage");
                break;
        }

    }
    /// <summary>
    /// Creates the load screen once, at a height of 1000. If the resource is missing, nothing is
    /// shown and nothing fails.
    /// </summary>
    void addLoadScreen()
    {
        if (loadscreen == null)
        {
            var resource = Resources.Load("ui_prefabs/loadingScreen");
            if (resource)
            {
                loadscreen = Instantiate(resource, new Vector3(0, 1000, 0), Quaternion.identity) as GameObject;
            }
        }
    }
    void removeLoadScreen()
    {
        // The field is not cleared, but a destroyed object compares equal to null, so a later
        // addLoadScreen would create a new one.
        if (loadscreen != null)
        {
            DestroyImmediate(loadscreen);
        }
    }
    /// <summary>
    /// The object must carry a saveItemScript; otherwise GetComponent returns null and the call
    /// throws.
    /// </summary>
    void restoreSavedStateOf(GameObject obj, saveItemData dd)
    {
        obj.GetComponent<saveItemScript>().restoreSavedState(dd);
    }

    /// <summary>
    /// Checks the first entry point of each room against the waypoint graph and resets the level
    /// when any entry point is unreachable or too close to the start. It returns true as soon as it
    /// resets.
    /// </summary>
    private bool resetIfExitsInaccessibleOrClose()
    {
        foreach (GameObject obj in gameData.Instance.rooms)
        {
            entryPointScript entrypoint = obj.GetComponentInChildren<entryPointScript>();
            if (entrypoint)
            {
                waypointNode point = entrypoint.gameObject.GetComponent<waypointNode>();
                // An entry point without a waypointNode is not checked at all.
                if (point && !point.connectedToStart)
                {
                    reset();
                    return true;
                }
                // A distance of zero is not checked. For example, if the minimum length is 30, a
                // distance of 12 triggers a reset but a distance of 0 does not.
                if (point && point.distanceToStart > 0 && point.distanceToStart < sceneryFactory.getMinLevelLength())
                {
                    reset();
                    return true;
                }
            }
        }
        return false;
    }
    public void reset()
    {
        Debug.Log("resetting from buildstage: " + buildstage);

        // The floor number is decremented first because Build stage 0 increments it again, so the
        // reloaded build stays on the same floor.
        gameData.Instance.currentFloorNum--;
        gameData.Instance.reload();
    }
    /// <summary>
    /// Seconds since the level went live; game over is only possible after 5 of them have passed.
    /// </summary>
    float leveltimer;
    /// <summary>
    /// Fail screen instance; once it exists, the game-over branch cannot run again.
    /// </summary>
    GameObject endscreen;

    /// <summary>
    /// Per-frame checks that only apply once the level is live: game over when every player is
    /// dead, and a kiosk reset after long idling.
    /// </summary>
    void Update()
    {
        if (buildstage > 100)
        {
            if (gameData.Instance.playerList != null)
            {
                leveltimer += Time.deltaTime;
                // The count is rebuilt from zero every frame. Null entries are not counted, but a
                // player object with no playerScript counts as alive.
                gameData.Instance.aliveplayers = 0;
                foreach (GameObject player in gameData.Instance.playerList)
                {
                    if (player != null)
                    {
                        if (player.GetComponent<playerScript>() == null || player.GetComponent<playerScript>().isAlive())
                        {
                            gameData.Instance.aliveplayers++;
                        }
                    }
                }
                // All four conditions must hold. For example, a single dead player three seconds
                // after the start does not trigger game over until the timer passes 5.
                if (leveltimer > 5 && gameData.Instance.playerList.Count > 0 && gameData.Instance.aliveplayers < 1 && endscreen == null)
                {
                    Debug.Log("game over: all " + gameData.Instance.playerList.Count + " players are dead");

                    // Clears the saved state of every remaining player before the fail screen
                    // appears, so the run cannot be resumed from those saves.
                    foreach (var player in gameData.Instance.playerList)
                    {
                        Debug.Log("dead player:" + (player != null ? player.name : "null"));
                        if (player != null && player.GetComponent<playerScript>()) {
                            savePlayer.clear(player.GetComponent<playerScript>());
                        }
                    }
                    endscreen = Instantiate(Resources.Load("ui_prefabs/failscreen"), Vector3.zero, Quaternion.identity) as GameObject;
                }

                // This holds the shortest idle time among players. Kiosk reset happens only when
                // every player has been idle longer than SECONDS_RESET_AFTER.
                // The 9999 s starting value only matters if every list entry is null.
                float shortestIdleTime = 9999;
                foreach (GameObject player in gameData.Instance.playerList)
                {
                    if (player)
                    {
                        if (player.GetComponent<playerScript>().input.idleTime < shortestIdleTime)
                        {
                            shortestIdleTime = player.GetComponent<playerScript>().input.idleTime;
                        }
                    }
                }

                // Only applies when there is at least one player in the list; resets all stats and
                // sends the game back to level 0.
                if (gameData.Instance.playerList.Count > 0 && shortestIdleTime > gameData.Instance.SECONDS_RESET_AFTER && gameData.Instance.KIOSK_MODE)
                {
                    statKeeper.Instance.resetAll();
                    gameData.Instance.gotoLevel(0, false, true);
                }
            }
        }
    }
}
