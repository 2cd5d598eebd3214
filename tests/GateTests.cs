/*
 * Tests the end gate: it comes down, a trigger unlocks and raises it, and a floor without a gate
 * hides it. Also tests the exit zone, which loads the title scene only for a player.
 */
using UnityEngine;
using Xunit;

public class GateTests
{
    /// <summary>
    /// The bars start raised at y 3; downDelta lowers them to the origin.
    /// </summary>
    static endgateScript Gate()
    {
        var bars = new GameObject("bars");
        bars.transform.position = new Vector3(0, 3, 0);
        var post = new GameObject("gate");
        post.AddComponent<playerTriggeredScript>();
        var gate = post.AddComponent<endgateScript>();
        gate.GateGameObject = bars;
        gate.downDelta = new Vector3(0, -3, 0);
        return gate;
    }

    // The gate comes down; its trigger unlocks the floor and raises it; an ungated floor hides it;
    // debris entering the exit zone does nothing; a player entering it loads the title.
    [Fact]
    public void TriggerUnlocksAndRaisesTheGateAndTheExitLeads()
    {
        var game = Game.Fresh();
        game.floorIsGated = true;
        var gate = Gate();
        EngineHost.Run(110);
        Assert.Equal(Vector3.zero, gate.GateGameObject.transform.position);
        Assert.False(game.gateUnlocked);

        gate.GetComponent<playerTriggeredScript>().trigger();
        EngineHost.Run(110);
        Assert.True(game.gateUnlocked);
        Assert.Equal(new Vector3(0, 3, 0), gate.GateGameObject.transform.position);
        Assert.False(gate.GetComponent<playerTriggeredScript>().awaitingTriggering);

        // Resetting the engine clears the scene; the same gameData object is kept, so the flag set
        // next reaches the new gate.
        EngineHost.Reset();
        game.floorIsGated = false;
        gate = Gate();
        EngineHost.Step();
        Assert.False(gate.gameObject.activeSelf);
        Assert.False(gate.GateGameObject.activeSelf);

        // Registering the title scene lets a scene load be seen through loadedScene.
        EngineHost.RegisterScene("_title_scene", () => new GameObject("title"));
        var room = new GameObject("room");
        var exit = new GameObject("exit");
        exit.transform.parent = room.transform;
        exit.AddComponent<exitZoneScript>();
        EngineHost.Step();
        // OnTriggerEnter is called directly with the collider of an object that has no
        // playerScript.
        exit.SendMessage("OnTriggerEnter", new GameObject("debris").AddComponent<SphereCollider>());
        Assert.NotEqual("_title_scene", EngineHost.loadedScene);
        var player = new GameObject("player");
        player.AddComponent<playerScript>().enabled = false;
        // The player carries a disabled playerScript, and it still counts for the exit.
        exit.SendMessage("OnTriggerEnter", player.AddComponent<SphereCollider>());
        Assert.Equal("_title_scene", EngineHost.loadedScene);
    }
}
