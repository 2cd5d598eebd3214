/*
 * Builds the level's scenery from room prefabs: picks room names by floor number, instantiates
 * rooms and corridors under a scenery root, and registers each one in gameData.Instance.rooms. A
 * level grows through attachRoomTo, which pairs a free doorway on an existing room with a
 * compatible doorway on a new room, turns and moves the new room so the two doorways coincide, and
 * links both doors. Rooms, corridors and entry points carry saveItemScript data: room ids, doorway
 * positions and link ids. setupLoadedEntryPoints uses that data to re-parent entry points to their
 * rooms. Overlaps are found through RoomZone trigger meshes, whose touching flags
 * checkForCollisions reads and then clears. Linked doorways lose their wall in removeWalls, which
 * relies on setupDoors having given every doorway a doorScript; removeDoorPlanes destroys the
 * doorway objects, so it must come after removeWalls and addWaypointsToDoorways, which both read
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using System.Linq;

public class sceneryFactory {
  public static string roomEntry = "room_start";
  public static string roomFirstEntry = "entrancehall";
  public static string roomSecondEntry = "room_start_variant_2";
  public static string roomThirdEntry = "room_start_variant_3";

  /// <summary>
  /// roomExit is compared with attachRoomTo's type argument to decide whether the new room gets a
  /// fresh entry-point link; roomCorridor is the prefab loaded under room_prefabs/ for every
  /// corridor.
  /// </summary>
  public static string roomExit = "room_end";
  public static string roomCorridor = "corridor";

  public static float getMinLevelLength() {
    return 80.0f;
  }

  /// <summary>
  /// A non-empty FORCE_ROOM replaces every floor's list with that single name. Otherwise the list
  /// widens with depth: floor 1 or lower (including 0 and negatives) has 4 names, floor 2 has 5,
  /// floor 3 has 7, and any higher floor has 9.
  /// </summary>
  public static string[] roomList(int levelNum) {
    if (gameData.Instance.FORCE_ROOM.Length > 0) {
      string[] forceroomlist = new string[] {
        gameData.Instance.FORCE_ROOM
      };
      return forceroomlist;
    }
    if (levelNum <= 1) {
      string[] roomarr = new string[] {
        "room_hall",
        "room_round",
        "room_lshape",
        "room_pit"
      };
      return roomarr;
    }
    if (levelNum <= 2) {
      string[] roomarr = new string[] {
        "room_stairs",
        "room_hall",
        "room_round",
        "curvehall",
        "room_pit"
      };
      return roomarr;
    }
    if (levelNum <= 3) {
      string[] roomarr = new string[] {
        "room_stairs",
        "room_hall",
        "room_round",
        "room_lobby_splitlevel",
        "curvehall",
        "room_pit",
        "spikepit"
      };
      return roomarr;
    }
    string[] roomarrmax = new string[] {
      "room_stairs",
      "room_hall",
      "room_round",
      "pointyHall",
      "room_lobby_splitlevel",
      "curvehall",
      "room_lshape",
      "room_pit",
      "spikepit"
    };
    return roomarrmax;
  }
  /// <summary>
  /// badroom ends up as the last room, in list order, whose zones report touching, so at most one
  /// room is deleted per call. The flags on all remaining rooms are then reset, so the next check
  /// starts from false.
  /// </summary>
  public static void checkForCollisions() {
    GameObject badroom = null;
    foreach (GameObject room in gameData.Instance.rooms) {
      if (occludesAnotherRoom(room)) {
        badroom = room;
      }
    }
    if (badroom != null) {
      deleteRoom(badroom);
    }

    foreach (GameObject room in gameData.Instance.rooms) {
      clearRoomFlags(room);
    }
  }


  /// <summary>
  /// Random.Range with int arguments excludes the upper bound, so the index always falls inside the
  /// list; roomList is called twice but returns the same contents for the same floor.
  /// </summary>
  public static string randomRoom(int LevelNum) {
    return roomList(LevelNum)[UnityEngine.Random.Range(0, roomList(LevelNum).Length)];
  }

  /// <summary>
  /// An entry point belongs to a room when the room's id (itemdata[0] of the first saveItemScript
  /// found, which can be the room's own) equals the entry point's stored room id (its itemdata[1],
  /// written by setupEntryPoints). Only rooms with an exitZoneScript are considered, and init runs
  /// after their entry points have been re-parented.
  /// </summary>
  public static void setupLoadedEntryPoints(GameObject scenery_root) {
    entryPointScript[] epoints = scenery_root.GetComponentsInChildren<entryPointScript>();
    foreach (GameObject room in gameData.Instance.rooms) {
      exitZoneScript ezs = room.GetComponentInChildren<exitZoneScript>();
      if (ezs) {
        foreach (entryPointScript epoint in epoints) {
          if (room.GetComponentInChildren<saveItemScript>().data.itemdata[0] == epoint.GetComponent<saveItemScript>().data.itemdata[1]) {
            epoint.transform.parent = room.transform;
          }
        }
        ezs.init();
      }
    }
  }
  /// <summary>
  /// Saved entry-point layout is [linkID, owning room id]; the room id comes from itemdata[0],
  /// which createRoom filled, so rooms must be created through createRoom first.
  /// </summary>
  public static void setupEntryPoints() {
    foreach (GameObject room in gameData.Instance.rooms) {
      entryPointScript epoint = room.GetComponentInChildren<entryPointScript>();
      if (epoint) {
        saveItemScript savecomp = epoint.gameObject.AddComponent<saveItemScript>();
        savecomp.initialize(saveItemScript.TYPE.ENTRYPOINT, "room_prefabs/" + "entrypoint");
        savecomp.data.itemdata.Add(epoint.linkID.ToString());
        savecomp.data.itemdata.Add(room.GetComponent<saveItemScript>().data.itemdata[0]);
      }
    }
  }
  /// <summary>
  /// Only doorways whose doorScript has no wall get a waypoint, each placed with the fixed offset
  /// (-1.5, 0, 0).
  /// </summary>
  public static void addWaypointsToDoorways(pathfindingScript pathscript) {
    foreach (GameObject room in gameData.Instance.rooms) {
      Transform[] transforms = room.GetComponentsInChildren<Transform>();
      foreach (Transform child in transforms) {
        if (child != null) {
          if (child.gameObject.name.IndexOf("doorway") == 0) {
            if ((child.gameObject.GetComponent<doorScript>().wall == null)) {
              pathscript.addWaypointTo(child.gameObject, room.gameObject, new Vector3(-1.5f, 0.0f, 0.0f));
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// The object is spawned at posit with no rotation and parented to the scenery root; a failed
  /// load is logged and returns null.
  /// </summary>
  public static GameObject createEntrypoint(string filename, Vector3 posit, GameObject scenery_root) {
    UnityEngine.Object obj = virtualResources.Instance.Load(filename);
    if (obj) {
      GameObject roomobj = (GameObject)GameObject.Instantiate(obj, posit, Quaternion.identity);
      roomobj.transform.parent = scenery_root.transform;
      return roomobj;
    } else {
      Debug.Log("Failed to load asset: " + filename);
    }
    return null;
  }

  /// <summary>
  /// Searches r and its descendants for a ROOM save component. Ids are compared as integers, so
  /// "007" matches "7"; Convert.ToInt32 throws on text that is not a number.
  /// </summary>
  public static GameObject findRoomAt(GameObject r, string id) {
    saveItemScript[] props = r.GetComponentsInChildren<saveItemScript>();
    foreach (saveItemScript prop in props) {
      if (prop.data.mytype == saveItemScript.TYPE.ROOM) {
        if (Convert.ToInt32(prop.data.itemdata[0]) == Convert.ToInt32(id)) {
          return prop.gameObject;
        }
      }
    }
    return null;
  }

  /// <summary>
  /// Returns the first doorway whose position differs from the point by less than 0.1 on every
  /// axis, e.g. a door at (2, 0, 5.05) matches (2, 0, 5).
  /// </summary>
  public static GameObject findDoorAt(GameObject r, float px, float py, float pz) {
    Transform[] transforms = r.GetComponentsInChildren<Transform>();
    foreach (Transform child in transforms) {
      if (child.gameObject.name.IndexOf("doorway") == 0) {
        if (Math.Abs(child.transform.position.x - px) < 0.1f) {
          if (Math.Abs(child.transform.position.y - py) < 0.1f) {
            if (Math.Abs(child.transform.position.z - pz) < 0.1f) {
              return child.gameObject;
            }
          }
        }
      }
    }
    return null;
  }
  /// <summary>
  /// Each child named starting with "doorway" gets a doorScript with no link, and its wall is
  /// looked up by the digits of its name: "doorway12" strips to "12" and looks for "wall12".
  /// </summary>
  public static void setupDoors(GameObject r) {
    Transform[] transforms = r.GetComponentsInChildren<Transform>();
    foreach (Transform child in transforms) {
      if (child.gameObject.name.IndexOf("doorway") == 0) {
        child.gameObject.AddComponent<doorScript>();
        child.GetComponent<doorScript>().linked = null;
        string num = stripLetters(child.gameObject.name);
        child.GetComponent<doorScript>().wall = r.FindInside("wall" + num);
      }
    }
  }
  /// <summary>
  /// Walls are collected first and destroyed only after the scan, so the hierarchy being walked
  /// does not change during iteration. Each linked doorway also appends its wall's name to the
  /// room's save data; when both sides link to each other, each side removes and records its own
  /// wall.
  /// </summary>
  public static void removeWalls() {
    List<GameObject> wallsToDelete = new List<GameObject>();
    foreach (GameObject room in gameData.Instance.rooms) {
      Transform[] transforms = room.GetComponentsInChildren<Transform>();
      foreach (Transform child in transforms) {
        if (child != null) {
          if (child.gameObject.name.IndexOf("doorway") == 0) {
            if (child.gameObject.GetComponent<doorScript>().linked != null) {
              GameObject wall = child.gameObject.GetComponent<doorScript>().wall;
              doorScript door1 = child.gameObject.GetComponent<doorScript>();
              doorScript door2 = door1.linked.GetComponent<doorScript>();
              // A one-sided link is only logged; the wall is still removed.
              if (door2.linked == null) {
                Debug.Log("warning link not mutual " + door1.gameObject + "  " + door2.gameObject);
              }
              if (room && wall && room.GetComponent<saveItemScript>()) {
                room.GetComponent<saveItemScript>().data.itemdata.Add(wall.name);
              }

              wallsToDelete.Add(wall);
            }
          }
        }
      }
    }
    while (wallsToDelete.Count > 0) {
      GameObject wall = wallsToDelete[0];
      wallsToDelete.Remove(wall);
      UnityEngine.Object.DestroyImmediate(wall);
    }
  }

  /// <summary>
  /// transforms is captured before any destruction, and DestroyImmediate on a doorway also destroys
  /// its descendants; those entries then compare equal to null, which the check below skips.
  /// </summary>
  public static void removeDoorPlanes() {
    foreach (GameObject room in gameData.Instance.rooms) {
      Transform[] transforms = room.GetComponentsInChildren<Transform>();
      foreach (Transform child in transforms) {
        if (child != null) {
          if (child.gameObject.name.IndexOf("doorway") == 0) {
            UnityEngine.Object.DestroyImmediate(child.gameObject);
          }
        }
      }
    }
  }
  /// <summary>
  /// Each RoomZone child becomes a trigger: Unity requires a mesh collider to be convex to act as a
  /// trigger, and trigger events need a Rigidbody on one side, so one without gravity is added. The
  /// collider reuses the zone's own MeshFilter mesh and goes on the room-zone layer.
  /// </summary>
  public static void setupRoomZones(GameObject r) {
    Transform[] transforms = r.GetComponentsInChildren<Transform>();
    foreach (Transform child in transforms) {
      if (child.gameObject.name.IndexOf("RoomZone") == 0) {
        Rigidbody rb = child.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody;
        MeshCollider mc = child.gameObject.AddComponent(typeof(MeshCollider)) as MeshCollider;
        mc.gameObject.AddComponent<roomZoneScript>();
        mc.convex = true;
        mc.isTrigger = true;
        child.gameObject.layer = layers.ID_ROOMZONES();
        rb.useGravity = false;
        mc.sharedMesh = child.gameObject.GetComponent<MeshFilter>().sharedMesh;
        mc.gameObject.SetActive(true);
      }
    }
  }
  /// <summary>
  /// Resets touching on every RoomZone of r; roomZoneScript must already be present, as
  /// setupRoomZones adds it.
  /// </summary>
  public static void clearRoomFlags(GameObject r) {
    Transform[] transforms = r.GetComponentsInChildren<Transform>();
    foreach (Transform child in transforms) {
      if (child.gameObject.name.IndexOf("RoomZone") == 0) {
        child.gameObject.GetComponent<roomZoneScript>().touching = false;
      }
    }
  }

  /// <summary>
  /// Zones are deactivated rather than destroyed, so they stay in the hierarchy.
  /// </summary>
  public static void removeRoomZones() {
    foreach (GameObject room in gameData.Instance.rooms) {
      Transform[] transforms = room.GetComponentsInChildren<Transform>();
      foreach (Transform child in transforms) {
        if (child.gameObject.name.IndexOf("RoomZone") == 0) {
          child.gameObject.SetActive(false);
        }
      }
    }
  }


  public static GameObject pickRandomRoom() {
    int num = UnityEngine.Random.Range(0, gameData.Instance.rooms.Count);
    if (num >= gameData.Instance.rooms.Count) {
      num = 0;
    }
    return gameData.Instance.rooms[num];
  }
  /// <summary>
  /// Samples a random descendant of the room (the root included) and returns the first unlinked
  /// doorway hit. It gives up after 101 samples, so it can return null by chance even when free
  /// doorways exist.
  /// </summary>
  public static GameObject pickRandomDoor(GameObject roomobj) {
    int triesCnt = 0;
    while (true) {
      Transform[] transforms = roomobj.GetComponentsInChildren<Transform>();
      Transform randomChild = transforms[UnityEngine.Random.Range(0, transforms.Length)];
      if (randomChild.gameObject.name.IndexOf("doorway") == 0) {
        if ((randomChild.gameObject.GetComponent<doorScript>().linked == null)) {
          return randomChild.gameObject;
        }
      }
      if ((triesCnt++) >= 100) {
        break;
      }
    } 
    return null;
  }
  /// <summary>
  /// Up to 21 random samples. A matchWithNumberedDoorScript on either door restricts the pair in
  /// both directions: the other door's name must begin with that script's doorname. The candidate
  /// must also be an unlinked doorway of the same kind as otherDoor.
  /// </summary>
  public static GameObject pickRandomMatchingDoor(GameObject roomobj, GameObject otherDoor) {
    int triesCnt = 0;
    while (true) {
      Transform[] transforms = roomobj.GetComponentsInChildren<Transform>();
      Transform randomChild = transforms[UnityEngine.Random.Range(0, transforms.Length)];
      bool matching = true;
      if (randomChild.GetComponent<matchWithNumberedDoorScript>()) {
        if (otherDoor.name.IndexOf(randomChild.GetComponent<matchWithNumberedDoorScript>().doorname) != 0) {
          matching = false;
        }
      }
      if (otherDoor.GetComponent<matchWithNumberedDoorScript>()) {
        if (randomChild.name.IndexOf(otherDoor.GetComponent<matchWithNumberedDoorScript>().doorname) != 0) {
          matching = false;
        }
      }
      if (matching && randomChild.gameObject.name.IndexOf("doorway") == 0) {
        if ((randomChild.gameObject.GetComponent<doorScript>().linked == null) && doorsMatch(randomChild.gameObject, otherDoor)) {
          return randomChild.gameObject;
        }
      }
      if ((triesCnt++) >= 20) {
        break;
      }
    } 
    return null;
  }

  /// <summary>
  /// Removes digits and hyphens, e.g. "doorway_wide-12" becomes "doorway_wide", so numbered
  /// doorways of one shape compare equal.
  /// </summary>
  public static string stripNumbers(string s) {
    return Regex.Replace(s, @"[\d-]", string.Empty);
  }
  public static string stripLetters(string s) {
    return Regex.Replace(s, "[A-za-z]", string.Empty);
  }
  /// <summary>
  /// Same kind means equal names after stripNumbers: "doorway_wide3" and "doorway_wide-1" match,
  /// "doorway_wide3" and "doorway3" do not.
  /// </summary>
  public static bool doorsMatch(GameObject door1, GameObject door2) {
    return (stripNumbers(door1.name) == stripNumbers(door2.name));
  }

  /// <summary>
  /// Compares every RoomZone of r with every RoomZone of r2 using world-space axis-aligned bounds,
  /// which enclose rotated zones loosely, so this can report overlap where the meshes themselves do
  /// not touch.
  /// </summary>
  public static bool roomOcclusion(GameObject r, GameObject r2) {
    Transform[] transforms = r.GetComponentsInChildren<Transform>();
    foreach (Transform child in transforms) {
      if (child.gameObject.name.IndexOf("RoomZone") == 0) {
        Transform[] transforms2 = r2.GetComponentsInChildren<Transform>();
        foreach (Transform child2 in transforms2) {
          if (child2.gameObject.name.IndexOf("RoomZone") == 0) {
            if (child.gameObject.GetComponent<Collider>().bounds.Intersects(child2.gameObject.GetComponent<Collider>().bounds)) {
              return true;
            }
          }
        }
      }
    }
    return false;
  }

  /// <summary>
  /// Reads only the touching flags kept by roomZoneScript; nothing is measured here.
  /// </summary>
  public static bool occludesAnotherRoom(GameObject r) {
    Transform[] transforms = r.GetComponentsInChildren<Transform>();
    foreach (Transform child in transforms) {
      if (child.gameObject.name.IndexOf("RoomZone") == 0) {
        if (child.gameObject.GetComponent<roomZoneScript>().touching) {
          return true;
        }
      }
    }
    return false;
  }
  /// <summary>
  /// Tests r's zones against every other registered room using bounds overlap, without relying on
  /// trigger flags.
  /// </summary>
  public static bool occludesAnotherRoomAABB(GameObject r) {
    foreach (GameObject room in gameData.Instance.rooms) {
      if ((room != r) && roomOcclusion(r, room)) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Both occlusion components go on the same object, and the child component is initialized with
  /// the zone component.
  /// </summary>
  public static void setupRoomOcclusion(GameObject obj) {
    occlusionZoneScript occscript = obj.AddComponent<occlusionZoneScript>();
    occscript.Init();
    occlusionZoneChildScript childocc = obj.AddComponent<occlusionZoneChildScript>();
    childocc.Initialize(occscript);
  }

  /// <summary>
  /// The room is registered in gameData before its doors, zones and occlusion are set up. Its save
  /// component stores the resource name and, as itemdata[0], the instance id that findRoomAt,
  /// setupEntryPoints and createCorridor use as the room's id.
  /// </summary>
  public static GameObject createRoom(string roomname, GameObject scenery_root, GameObject strikefx) {
    UnityEngine.Object obj = virtualResources.Instance.Load(roomname);
    if (obj) {
      GameObject roomobj = (GameObject)GameObject.Instantiate(obj);
      roomobj.transform.parent = scenery_root.transform;
      gameData.Instance.rooms.Add(roomobj);
      setupDoors(roomobj);
      setupRoomZones(roomobj);

      setupRoomOcclusion(roomobj);
      roomobj.AddComponent<saveItemScript>();
      roomobj.GetComponent<saveItemScript>().initialize(saveItemScript.TYPE.ROOM, roomname);
      roomobj.GetComponent<saveItemScript>().data.itemdata.Add(roomobj.GetInstanceID().ToString());
      roomobj.AddComponent<whenStruckScript>();
      roomobj.GetComponent<whenStruckScript>().genericStrikeFX = strikefx;
      if (roomobj == null) {
        Debug.Log("obj==null");
      }
      return roomobj;
    } else {
      Debug.Log("room load failed!");
    }
    Debug.LogError("loading asset " + roomname + " failed");
    return null;
  }


  /// <summary>
  /// The structure child's name is the last path segment of the room's resource, e.g.
  /// "room_prefabs/room_hall" gives "room_hall"; a path without "/" gives LastIndexOf -1, so the
  /// whole string is used.
  /// </summary>
  public static void setupRoomWallMeshes(GameObject obj) {
    string wallPrefab = obj.GetComponent<saveItemScript>().data.resource;
    string structName = wallPrefab.Substring(wallPrefab.LastIndexOf("/") + 1, wallPrefab.Length - wallPrefab.LastIndexOf("/") - 1);
    GameObject fx = obj.GetComponent<whenStruckScript>().genericStrikeFX;
    GameObject StructFxObject = null;
    Transform t = obj.transform.FindChild(structName);
    if (t != null) {
      StructFxObject = t.gameObject;
    }
    Transform[] sceneryChildren = null;
    if (StructFxObject != null) {
      sceneryChildren = StructFxObject.GetComponentsInChildren<Transform>();
    }



    if (sceneryChildren != null) {
      foreach (Transform child in sceneryChildren) {
        // Children named "wall" plus digits or hyphens, in any letter case, get a mesh collider on
        // the static-collider layer, but only if they have none yet, so repeated calls add
        // nothing.
        if (((stripNumbers(child.gameObject.name).ToLower() == "wall"))) {
          if (child.gameObject.GetComponent<MeshCollider>() == false) {
            child.gameObject.AddComponent<MeshCollider>();
            child.gameObject.GetComponent<MeshCollider>().sharedMesh = child.gameObject.GetComponent<MeshFilter>().mesh;
            child.gameObject.layer = layers.ID_STATICCOLLIDERS();
          }
        }
      }
    }
    // For rooms marked as containers, the collider goes on the same-named object nested inside the
    // structure child rather than on the child itself.
    if (obj.GetComponent<isJustContainerScript>()) {
      StructFxObject = StructFxObject.transform.Find(StructFxObject.name).gameObject;
    }
    if (StructFxObject != null) {
      if (StructFxObject.GetComponent<MeshCollider>() == false) {
        StructFxObject.AddComponent<MeshCollider>();
        StructFxObject.GetComponent<MeshCollider>().sharedMesh = StructFxObject.GetComponent<MeshFilter>().mesh;
        StructFxObject.layer = layers.ID_STATICCOLLIDERS();
        StructFxObject.AddComponent<whenStruckScript>();
        StructFxObject.GetComponent<whenStruckScript>().genericStrikeFX = fx;
      }
    }
  }

  /// <summary>
  /// Before a corridor is destroyed, both doorways it joined are unlinked so pickRandomDoor can
  /// pick them again. The room is taken out of the list before being destroyed.
  /// </summary>
  public static void deleteRoom(GameObject r) {
    if (r.GetComponent<corridorScript>()) {
      corridorScript corrscript = r.GetComponent<corridorScript>();
      corrscript.wall_link_1.GetComponent<doorScript>().linked = null;
      corrscript.wall_link_2.GetComponent<doorScript>().linked = null;
    }

    gameData.Instance.rooms.Remove(r);
    UnityEngine.Object.DestroyImmediate(r);
  }


  /// <summary>
  /// Only doorways of the same kind can be joined. Two doorways of one room may be joined only when
  /// their heights differ by more than 0.5, e.g. y 0 and y 3 are accepted, y 0 and y 0.2 are not.
  /// </summary>
  public static GameObject createCorridor(GameObject gorigin, GameObject roomorigin, GameObject gdest, GameObject roomdest, GameObject scenery_root, GameObject strikefx) {
    if (stripNumbers(gorigin.name) != stripNumbers(gdest.name)) {
      return null;
    }
    bool mayJoin = (roomorigin != roomdest) || (Math.Abs(gorigin.transform.position.y - gdest.transform.position.y) > 0.5f);
    if (gorigin != null && gdest != null && gorigin != gdest && mayJoin) {
      MeshFilter orig = gorigin.GetComponent<MeshFilter>();
      MeshFilter dest = gdest.GetComponent<MeshFilter>();

      UnityEngine.Object obj = virtualResources.Instance.Load("room_prefabs/" + roomCorridor);
      if (obj) {
        GameObject roomobj = (GameObject)GameObject.Instantiate(obj);
        roomobj.transform.parent = scenery_root.transform;
        roomobj.AddComponent<whenStruckScript>();
        roomobj.GetComponent<whenStruckScript>().genericStrikeFX = strikefx;

        // If the corridor cannot be built between the two door meshes, it is destroyed before it
        // has been registered or linked, and nothing else changes.
        if (roomobj.GetComponent<corridorScript>().Build(orig, dest) == false) {
          UnityEngine.Object.DestroyImmediate(roomobj);
          return null;
        }
        setupRoomOcclusion(roomobj);
        addPortalFromDoorway(roomobj, roomorigin, orig);
        addPortalFromDoorway(roomobj, roomdest, dest);

        // Registration and mutual linking happen only after a successful build and after both
        // portals exist.
        gameData.Instance.rooms.Add(roomobj);
        orig.gameObject.GetComponent<doorScript>().linked = dest.gameObject;
        dest.gameObject.GetComponent<doorScript>().linked = orig.gameObject;
        roomobj.GetComponent<corridorScript>().wall_link_1 = orig.gameObject;
        roomobj.GetComponent<corridorScript>().wall_link_2 = dest.gameObject;

        roomobj.AddComponent<saveItemScript>();
        roomobj.GetComponent<saveItemScript>().initialize(saveItemScript.TYPE.CORRIDOR, "room_prefabs/" + "corridor");
        // Saved corridor layout is [origin room id, origin x, y, z, destination room id,
        // destination x, y, z], enough for findRoomAt and findDoorAt to locate both doorways
        // again.
        string origin = roomorigin.GetComponent<saveItemScript>().data.itemdata[0];
        string destination = roomdest.GetComponent<saveItemScript>().data.itemdata[0];
        roomobj.GetComponent<saveItemScript>().data.itemdata.Add(origin);
        roomobj.GetComponent<saveItemScript>().data.itemdata.Add(gorigin.transform.position.x.ToString());
        roomobj.GetComponent<saveItemScript>().data.itemdata.Add(gorigin.transform.position.y.ToString());
        roomobj.GetComponent<saveItemScript>().data.itemdata.Add(gorigin.transform.position.z.ToString());
        roomobj.GetComponent<saveItemScript>().data.itemdata.Add(destination);
        roomobj.GetComponent<saveItemScript>().data.itemdata.Add(gdest.transform.position.x.ToString());
        roomobj.GetComponent<saveItemScript>().data.itemdata.Add(gdest.transform.position.y.ToString());
        roomobj.GetComponent<saveItemScript>().data.itemdata.Add(gdest.transform.position.z.ToString());

        return roomobj;
      } else {
        Debug.LogError("loading asset corridor failed");
      }
    }
    return null;
  }

  /// <summary>
  /// Three corners of the doorway, chosen by the indexes determineMeshDoorPoints returns (2, 0 and
  /// 3, in that order), are moved to world space using the door's rotation and position only,
  /// without scale. A portal is then made between the two rooms' occlusion zones.
  /// </summary>
  public static void addPortalFromDoorway(GameObject room1, GameObject room2, MeshFilter doormesh) {
    int[] indexes = corridorScript.determineMeshDoorPoints(doormesh);
    Vector3 p4 = doormesh.transform.position + doormesh.transform.rotation * doormesh.mesh.vertices[indexes[2]];
    Vector3 p1 = doormesh.transform.position + doormesh.transform.rotation * doormesh.mesh.vertices[indexes[0]];
    Vector3 p3 = doormesh.transform.position + doormesh.transform.rotation * doormesh.mesh.vertices[indexes[3]];
    occlusionPortal portal = new occlusionPortal(p4, p1, p3, room1.GetComponent<occlusionZoneScript>(), room2.GetComponent<occlusionZoneScript>());
  }

  /// <summary>
  /// A type longer than one character replaces the random pick for the current floor. If no
  /// matching doorway can be found on the new room, the room is deleted again and false is
  /// returned.
  /// </summary>
  public static bool attachRoomTo(GameObject room, GameObject doorobj, GameObject scenery_root, GameObject strikefx, string type = "") {
    if (doorobj) {
      string roomname = "room_prefabs/" + randomRoom(gameData.Instance.currentFloorNum);
      if (type.Length > 1) {
        roomname = "room_prefabs/" + type;
      }
      GameObject newroom = createRoom(roomname, scenery_root, strikefx);

      GameObject doorobj2 = pickRandomMatchingDoor(newroom, doorobj);
      if (doorobj2 == null) {
        deleteRoom(newroom);
        return false;
      }

      MeshFilter doormesh1 = doorobj.GetComponent<MeshFilter>();
      MeshFilter doormesh2 = doorobj2.GetComponent<MeshFilter>();
      // The portal is built from the existing room's doorway, which does not move, so it is
      // correct before the new room is placed.
      addPortalFromDoorway(room, newroom, doormesh1);
      float yawDifference = (doormesh1.transform.rotation.eulerAngles.y) - (doormesh2.transform.rotation.eulerAngles.y);
      // The extra 180 degrees makes the doors face each other: an existing door at yaw 90 and a
      // new door at yaw 0 give a 270-degree turn, leaving the new door at yaw 270, opposite 90.
      newroom.transform.Rotate(0.0f, yawDifference + 180.0f, 0.0f);
      // This must come after the rotation because it uses the new door's rotated world position;
      // adding the gap between the two doors moves the new door exactly onto the existing one.
      newroom.transform.position = doormesh1.transform.position + newroom.transform.position - doormesh2.transform.position;
      doorobj2.GetComponent<doorScript>().linked = doorobj;
      doorobj.GetComponent<doorScript>().linked = doorobj2;

      // An exit room gets a newly generated entry-point link; once the floor number passes
      // MAX_FLOOR, that link id is then set to 99.
      if (type == roomExit) {
        newroom.GetComponentInChildren<entryPointScript>().generateNewLink();
      }
      if (type == roomExit) {
        if (gameData.Instance.currentFloorNum > gameData.Instance.MAX_FLOOR) {
          newroom.GetComponentInChildren<entryPointScript>().linkID = 99;
        }
      }
      return true;
    }
    return false;
  }
}
