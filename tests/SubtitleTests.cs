using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A subtitle shown when a player comes near.
public class SubtitleTests
{
    [Fact]
    public void PlayerWithinFiveMetresTriggersTheSubtitle()
    {
        gameData game = Game.Fresh();
        var player = new GameObject("player");
        game.playerList = new List<GameObject> { player };
        var spot = new GameObject("stairs");
        spot.transform.position = new Vector3(10, 0, 10);
        var subs = new GameObject("subtitle");
        subs.transform.parent = spot.transform;
        var style = new GUIStyle();
        style.normal.textColor = Color.clear;
        subs.AddComponent<triggeredSubtitleScript>().textGUIStyle = style;
        subs.AddComponent<triggerSubsOnPlayerApproachScript>();
        player.transform.position = new Vector3(10, 0, 15.1f);
        EngineHost.Run(120);
        Assert.Equal(0f, style.normal.textColor.a);
        player.transform.position = new Vector3(10, 0, 14.9f);
        EngineHost.Run(60);
        Assert.True(style.normal.textColor.a > 0);
        for (int i = 0; i < 75; i++) // the engine calls OnGUI again for each frame's repaint
        {
            EngineHost.Step();
            subs.SendMessage("OnGUI", null);
        }
        Assert.Equal(0.3f, style.normal.textColor.a); // shown in full from the first to the third second
    }
}
