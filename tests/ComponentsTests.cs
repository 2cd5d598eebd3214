using UnityEngine;
using Xunit;

public class ComponentsTests
{
    static GameObject Child(GameObject parent, string name, Vector3 position)
    {
        var g = new GameObject(name);
        g.transform.parent = parent.transform;
        g.transform.position = position;
        return g;
    }

    // The room's camera mounts, nested or not, are collected; the near one behind the player
    // beats the first one found far ahead.
    [Fact]
    public void RoomCameraMountsCollectedAndClosestChosen()
    {
        EngineHost.Reset();
        var room = new GameObject("room");
        var far = Child(room, "roomCamera", new Vector3(0, 0, 20)).AddComponent<cameraMountScript>();
        var corridor = Child(room, "corridor", Vector3.zero);
        var near = Child(corridor, "roomCamera", new Vector3(0, 0, -3)).AddComponent<cameraMountScript>();
        Child(room, "wall1", new Vector3(5, 0, 0));
        var player = new GameObject("player");

        roomCamMountManager.Instance.initializeWithCamerasIn(room);

        Assert.Equal(new[] { far, near }, roomCamMountManager.Instance.cams);
        Assert.Same(near, roomCamMountManager.Instance.getClosest(player.transform));
    }

    // An item's toggleable part, off after its Start, is switched on, off and on again by the
    // item's interestingObjectScript; its light and the renderer below it follow, and it stays active.
    [Fact]
    public void ToggleablePartSwitchedByItsItem()
    {
        EngineHost.Reset();
        var item = new GameObject("lamp");
        var holder = Child(item, "light", Vector3.zero);
        Light light = holder.AddComponent<Light>();
        Renderer glow = Child(holder, "glow", Vector3.zero).AddComponent<MeshRenderer>();
        holder.AddComponent<toggleableItemPart>();
        EngineHost.Step();
        Assert.False(light.enabled);
        Assert.False(glow.enabled);
        Assert.True(holder.activeInHierarchy);

        // Added after the frame so that its Start, which needs the settings files, doesn't run.
        var io = item.AddComponent<interestingObjectScript>();
        io.isAToggleableItem = true;
        io.toggleItemOn();
        Assert.True(light.enabled && glow.enabled);
        io.toggleItemOff();
        Assert.False(light.enabled || glow.enabled);
        io.toggleItemOn();
        Assert.True(light.enabled && glow.enabled);
        Assert.True(holder.GetComponent<toggleableItemPart>().isOn);
    }
}
