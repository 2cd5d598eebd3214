using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MonsterTests
{
    static GameObject Point(string tag, float x, float y = 1, float z = 0)
    {
        var g = new GameObject(tag) { tag = tag };
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    // The monster prefab as addMonster looks into it: a root with an attachPoint child below it.
    static void MonsterPrefab(string path)
    {
        var prefab = new GameObject("monster");
        new GameObject("attachPoint").transform.parent = prefab.transform;
        prefab.transform.Find("attachPoint").localPosition = new Vector3(0, -1, 0);
        Game.Prefab(path, prefab);
    }

    // The spawn point whose nearest visible waypoints the start can't walk to is dropped;
    // the forced monster fills the two others, its attach point on them; a third finds no point and
    // is not counted. When a monster dies a grunt comes up the stairs, but not while a player stands
    // within 3 m of them.
    [Fact]
    public void MonstersSpawnOnlyWithinReachAndAGruntReplacesTheDead()
    {
        Game.Fresh();
        ConnectionCheckerTests.Floor(-1, 9);
        ConnectionCheckerTests.Floor(20, 30);
        Point("waypoint", 0);
        Point("waypoint", 22);
        Point("waypoint", 28);
        var stairs = Point("waypoint", 8);
        stairs.AddComponent<exitPointScript>().doNotSpawnIfPlayerWithin = 3;
        var spawns = new[] { Point("monsterSpawn", 2, 1, 2), Point("monsterSpawn", 6, 1, 2), Point("monsterSpawn", 25, 1, 2) };
        var levelmaker = new GameObject("levelmaker");
        levelmaker.AddComponent<pathfindingScript>().buildPaths(new GameObject("start").transform);
        MonsterPrefab("monster_prefabs/StickMan");
        gameData g = gameData.Instance;
        (g.FORCE_MONSTER, g.FORCE_MONSTER_NUM, g.monsterList) = ("StickMan", 3, new List<GameObject>());

        creatureFactory.addMonsters(4);
        Assert.False(spawns[2]);
        Vector3[] feet = g.monsterList.Select(m => m.transform.Find("attachPoint").position).OrderBy(p => p.x).ToArray();
        Assert.True(feet.Length == 2 && feet[0] == spawns[0].transform.position && feet[1] == spawns[1].transform.position);
        Assert.Equal((2, "monster_prefabs/StickMan", false), (g.aliveCreatures, g.currentGrunt, g.floorIsGated));

        var player = Point("player", 9);
        g.playerList = new List<GameObject> { player };
        levelmaker.AddComponent<addMoreMonstersIfNeededScript>();
        EngineHost.Run(1);
        g.aliveCreatures--;
        EngineHost.Run(1);
        Assert.Equal(2, g.monsterList.Count);
        player.transform.position = Vector3.zero;
        g.aliveCreatures--;
        EngineHost.Run(1);
        Assert.Equal(3, g.monsterList.Count);
        Assert.True(g.monsterList[2].transform.Find("attachPoint").position == new Vector3(8, 0.1f, 0));
    }

    static interestingObjectScript Thing(string name, int team, Vector3 at)
    {
        var g = new GameObject(name);
        g.transform.position = at;
        var i = g.AddComponent<interestingObjectScript>();
        i.team = team;
        return i;
    }

    // A monster's senses looking along +z (it sees 30 m, hears a very loud thing 25 m): the
    // player ahead is seen, identified as hostile and chosen; a cat right behind is seen (all round
    // within 4 m) but is no foe; a goblin of the player's team behind a wall and a bird far behind
    // are not seen. An unknown very fast or bright cat outranks the known player as fast or bright;
    // the bird, once heard very loud, outranks the player even when out of earshot. A limb that
    // keeps its skeleton layer goes limp with the ragdoll and stiffens again when it gets up.
    [Fact]
    public void TheMonsterSeesAndPicksThePlayerAhead()
    {
        Game.Fresh();
        ConnectionCheckerTests.Floor(-10, 10);
        ConnectionCheckerTests.Box("wall", new Vector3(1.5f, 0, 5), new Vector3(8, 3, 5.2f), layers.ID_STATICCOLLIDERS());
        var monster = Thing("monster", 2, Vector3.zero);
        var senses = new GameObject("senses").AddComponent<sensoryZoneScript>();
        senses.sightRangeMetres = 30;
        senses.transform.parent = monster.transform;
        senses.transform.localPosition = new Vector3(0, 1.6f, 0);
        GameObject player = Thing("player", 1, new Vector3(0, 1, 10)).gameObject, cat = Thing("cat", 0, new Vector3(0, 1, -3)).gameObject;
        GameObject goblin = Thing("goblin", 1, new Vector3(5, 1, 9)).gameObject, bird = Thing("bird", 1, new Vector3(0, 1, -9)).gameObject;
        EngineHost.Run(250);

        var items = senses.items;
        Assert.Equal(4, items.Count);
        Assert.Equal((true, true, true), (items[player].isVisible, items[player].isIdentified, items[player].isHostile));
        Assert.Equal((true, false), (items[cat].isVisible, items[cat].isHostile));
        Assert.Equal((false, false), (items[goblin].isVisible, items[bird].isVisible));
        Assert.Same(items[player], senses.ReturnTopItem());

        interestingObjectScript p = player.GetComponent<interestingObjectScript>(), c = cat.GetComponent<interestingObjectScript>();
        (p.isVeryFast, c.isVeryFast) = (true, true);
        Assert.False(sensoryZoneScript.defaultIsFirstTargetMoreInteresting(items[player], items[cat]));
        (p.isVeryFast, c.isVeryFast, p.isVeryBright, c.isVeryBright) = (false, false, true, true);
        Assert.False(sensoryZoneScript.defaultIsFirstTargetMoreInteresting(items[player], items[cat]));
        (p.isVeryBright, c.isVeryBright, bird.GetComponent<interestingObjectScript>().isVeryLoud) = (false, false, true);
        EngineHost.Run(25);
        bird.transform.position = new Vector3(0, 1, -27);
        EngineHost.Run(25);
        Assert.Equal((false, true), (items[bird].isAudible, items[bird].wasAudible));
        Assert.Same(items[bird], senses.ReturnTopItem());

        var limb = new GameObject("forearm") { layer = layers.ID_ANIMATEDSKELETONS() };
        limb.transform.parent = monster.transform;
        limb.AddComponent<SphereCollider>();
        limb.AddComponent<creaturePartScript>();
        limb.AddComponent<dontChangeLayerScript>();
        var body = limb.AddComponent<Rigidbody>();
        body.isKinematic = true;
        basicCreatureScript.EnableRagDollChildren(monster.gameObject, Vector3.zero);
        Assert.False(body.isKinematic);
        basicCreatureScript.DisableRagDollChildren(monster.gameObject);
        Assert.True(body.isKinematic);
    }

    // The poltergeist: it attacks the player it sees by throwing a loose thing near it; when
    // the player goes out of its senses it idles, and its next attack elsewhere throws what lies
    // near it there.
    [Fact]
    public void ThePoltergeistThrowsWhatLiesNearEachAttack()
    {
        Game.Fresh();
        var ghost = Thing("poltergeist", 2, Vector3.zero).gameObject;
        new GameObject("sensoryZone").AddComponent<sensoryZoneScript>().transform.parent = ghost.transform;
        var prefab = new GameObject("sound");
        prefab.AddComponent<AudioSource>();
        foreach (string id in new[] { "IDLE1", "ANGRY1", "ANGRY2", "ANGRY3", "ANGRY4" })
        {
            var sound = new GameObject(id).AddComponent<SoundScript>();
            (sound.id, sound.type, sound.soundPrefab, sound.clip) = (id, SoundScript.soundType.TRIGGERED, prefab, new AudioClip { name = id, length = 1 });
            sound.transform.parent = ghost.transform;
        }
        var decoration = new GameObject("_decoration_root");
        Rigidbody Crate(float x)
        {
            var g = new GameObject("crate") { layer = layers.ID_DYNAMICCOLLIDERS() };
            (g.transform.parent, g.transform.position) = (decoration.transform, new Vector3(x, 0, 0));
            return g.AddComponent<Rigidbody>();
        }
        Rigidbody first = Crate(2), second = Crate(40);
        var player = Thing("player", 1, new Vector3(0, 0, 5)).transform;
        ghost.AddComponent<poltergeistScript>();
        EngineHost.Run(300);
        Assert.True(first.velocity != Vector3.zero && second.velocity == Vector3.zero);

        player.position = new Vector3(0, 0, 100);
        EngineHost.Run(10);
        first.velocity = Vector3.zero;
        (ghost.transform.position, player.position) = (new Vector3(38, 0, 0), new Vector3(38, 0, 5));
        EngineHost.Run(300);
        Assert.True(first.velocity == Vector3.zero && second.velocity != Vector3.zero);
    }
}
