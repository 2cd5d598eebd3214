using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerCameraTests
{
    // A player as the prefab holds it: lookAxis at the head with a close mount behind it, and the
    // camera that attachCameraScript would have loaded.
    static playerScript Player(int number)
    {
        var root = new GameObject("player");
        var look = new GameObject("lookAxis");
        look.transform.parent = root.transform;
        look.transform.localPosition = new Vector3(0, 1.6f, 0);
        var close = new GameObject("closeMount");
        close.AddComponent<cameraMountScript>();
        close.transform.parent = look.transform;
        close.transform.localPosition = new Vector3(0.3f, 0.2f, -1f);
        var cam = new GameObject("player_camera");
        cam.AddComponent<Camera>();
        cam.transform.parent = root.transform;
        root.AddComponent<playerCameraScript>();
        var player = root.AddComponent<playerScript>();
        player.playerNumber = number;
        return player;
    }

    // The factory splits the screen by list order (not by player number) and moves both
    // players' mounts back before the players' Start has set the mounts up; the intro mount is made.
    // Players spawned from these as prefabs take camera ids by list order, also when the keyboard player joins last.
    [Fact]
    public void TwoPlayersSplitTheScreenAndMoveTheirMountsBack()
    {
        Game.Fresh();
        var key = Player(characterInput.ID_RANGE_KEYBOARD);
        var pad = Player(characterInput.ID_RANGE_XBOX[0]);
        gameData.Instance.playerList = new List<GameObject> { key.gameObject, pad.gameObject };
        playerFactory.setupScreens();
        Assert.Equal(new Rect(0, 0, 0.5f, 1), key.GetComponentInChildren<Camera>().rect);
        Assert.Equal(new Rect(0.5f, 0, 0.5f, 1), pad.GetComponentInChildren<Camera>().rect);
        foreach (var p in new[] { key, pad })
        {
            p.setupCamera();
            Assert.Equal("closeMount", p.camScript.closeMount.name);
            Assert.Equal(new[] { "closeMount", "introMount" }, p.transform.Find("lookAxis").Cast<Transform>().Select(t => t.name));
            Assert.True(p.camScript.closeMount.transform.localPosition == new Vector3(0.3f, 0.2f, -1.3f));
        }

        Game.Prefab("player_prefabs/girl", key.gameObject);
        Game.Prefab("player_prefabs/boy", pad.gameObject);
        gameData.Instance.entryPoint = new GameObject("entry").transform;
        gameData.Instance.playerList = new List<GameObject>();
        var second = playerFactory.addXboxPlayer(characterInput.ID_RANGE_XBOX[0], 0).GetComponent<playerCameraScript>();
        var first = playerFactory.addKeyPlayer(characterInput.ID_RANGE_KEYBOARD).GetComponent<playerCameraScript>();
        Assert.Equal((1, 2), (first.cameraID, second.cameraID));
    }

    // Aiming puts the camera at the aim mount, hiding the body from it when that is close
    // to the head; clearing aim brings it back to the close mount and shows the body.
    [Fact]
    public void AimingMovesTheCameraToTheAimMountAndBack()
    {
        Game.Fresh();
        var p = Player(characterInput.ID_RANGE_KEYBOARD);
        var body = new GameObject("body");
        body.transform.parent = p.transform;
        p.renderables = new List<GameObject> { body };
        p.setupCamera();
        var view = p.camScript;
        view.cameraID = 1;
        view.hideClosePlayer = true;
        var sight = new GameObject("aimMount");
        sight.AddComponent<cameraMountScript>();
        sight.transform.position = new Vector3(0.1f, 1.6f, 0.3f);
        view.aimMount = sight.GetComponent<cameraMountScript>();
        view.aim = true;
        view.updateCamera(false);
        Camera cam = view.getCamera();
        Assert.True(cam.transform.position == sight.transform.position);
        Assert.Equal(0, cam.cullingMask & (1 << body.layer));

        view.aim = false;
        view.updateCamera(false);
        Assert.True(cam.transform.position == view.closeMount.transform.position);
        Assert.Equal(0, body.layer);
    }
}
