using UnityEngine;
using Xunit;

// An in-memory creature with pockets on its torso; what its touch zone would sense is set by the test.
public class InventoryTests
{
    static GameObject Child(string name, GameObject parent)
    {
        var g = new GameObject(name);
        g.transform.parent = parent.transform;
        return g;
    }

    static GameObject Item(string name, bool right, bool bothHands = false)
    {
        var g = new GameObject(name);
        g.AddComponent<Rigidbody>();
        var i = g.AddComponent<itemScript>();
        i.isHeldInRight = right;
        i.isBothHands = bothHands;
        i.size = bothHands ? itemScript.SIZE.LARGE : itemScript.SIZE.SMALL;
        Child("playerClip", g);
        Child("sense", g).AddComponent<interestingObjectScript>();
        return g;
    }

    // What the touch zone senses: only this item, in view.
    static void Sees(sensoryZoneScript zone, GameObject item)
    {
        zone.items.Clear();
        var seen = new sensoryItem(item.transform.Find("sense").gameObject) { isVisible = true };
        zone.items[seen.gameobject] = seen;
    }

    // A creature with two small pockets and a big one on its torso, and a touch zone; its Start runs in the first frame.
    static basicCreatureScript Creature()
    {
        Game.Fresh();
        var body = new GameObject("creature");
        body.AddComponent<CharacterController>();
        Child("lookPoint", Child("lookAxis", body));
        var aim = Child("aimAxis", body);
        Child("aimPoint", aim);
        aim.transform.rotation = Quaternion.Euler(0, 90, 0);
        var torso = Child("torso", body);
        torso.AddComponent<Rigidbody>();
        Child("hip", torso).AddComponent<itemAttachScript>();
        Child("hip2", torso).AddComponent<itemAttachScript>();
        Child("back", torso).AddComponent<itemAttachScript>().big = true;
        var touch = Child("touch", body);
        touch.AddComponent<sensoryZoneScript>();
        touch.AddComponent<playerInteractionScript>();
        var creature = body.AddComponent<basicCreatureScript>();
        EngineHost.Step();
        return creature;
    }

    // Picks up an axe, pockets a knife (the right hand is full), swaps them, throws the knife, drops the axe;
    // no item, a spear lodged in a wall or a pocketed item is not held; a bell in reach is rung by triggering all nearby.
    [Fact]
    public void PickUpPocketSwapThrowAndDrop()
    {
        var creature = Creature();
        var zone = creature.GetComponentInChildren<sensoryZoneScript>();
        var touch = creature.GetComponentInChildren<playerInteractionScript>();
        var inv = creature.inventory;
        var hip = inv.item_attachpts[0];
        Assert.Equal(3, inv.item_attachpts.Count);
        GameObject spear = Item("spear", true);
        spear.GetComponent<itemScript>().cannotBePickedUp = true;
        inv.holdItem(null);
        inv.holdItem(spear);
        Assert.Null(inv.heldItemRight);
        var bell = new GameObject("bell");
        bell.AddComponent<interestingObjectScript>();
        var ring = bell.AddComponent<playerTriggeredScript>();
        zone.items[bell] = new sensoryItem(bell) { isVisible = true };
        touch.triggerAllNearby();
        Assert.True(ring.hasTriggered);

        GameObject axe = Item("axe", true), knife = Item("knife", true);
        Sees(zone, axe);
        inv.PickupCommand(touch);
        Assert.Same(axe, inv.heldItemRight);
        Assert.Same(creature, axe.GetComponent<itemScript>().attachedToCreature);
        Sees(zone, knife);
        inv.PickupCommand(touch);
        Assert.Same(knife, hip.attach);
        Assert.Same(axe, inv.heldItemRight);

        inv.nextItem(true);
        Assert.Same(knife, inv.heldItemRight);
        Assert.Same(axe, hip.attach);
        Assert.Equal(1f, inv.pickupTimer);

        inv.pickupTimer = 0;
        inv.ThrowCommand();
        Assert.Null(inv.heldItemRight);
        Assert.False(knife.GetComponent<itemScript>().attached);
        Assert.True((knife.GetComponent<Rigidbody>().velocity - new Vector3(10, 0, 0)).magnitude < 1e-4f);
        Assert.Equal(1f, inv.pickupTimer);
        inv.holdItem(axe); // still in its pocket
        Assert.Null(inv.heldItemRight);

        inv.nextItem(true);
        Assert.Same(axe, inv.heldItemRight);
        Assert.Null(hip.attach);
        inv.DropCommand();
        Assert.Null(inv.heldItemRight);
        Assert.Equal(inventoryManager.SMALL_DROP_FORCE, axe.GetComponent<Rigidbody>().velocity);
        Assert.Equal(5f, inv.pickupTimer);
    }

    // Both hands: taking out a two-handed rifle stows the lantern from the left hand, and putting the rifle
    // back for a one-handed axe gives the lantern back; a hand taken by the rifle can't take anything else.
    [Fact]
    public void TwoHandedItemStowsTheLeftHandItemAndGivesItBack()
    {
        var inv = Creature().inventory;
        GameObject lantern = Item("lantern", false), axe = Item("axe", true), rifle = Item("rifle", true, true);
        inv.holdItem(lantern);
        inv.holdItem(axe);
        itemAttachScript back = inv.item_attachpts[2];
        back.attachObj(rifle);

        inv.nextItem(true);
        Assert.Null(inv.heldItemRight);
        inv.nextItem(true);
        Assert.Same(rifle, inv.heldItemRight);
        Assert.Null(inv.heldItemLeft);
        Assert.Contains(inv.item_attachpts, p => p.attach == lantern);
        Assert.False(inv.canHold(Item("knife", true)));
        Assert.False(inv.canHold(Item("torch", false)));

        inv.nextItem(true);
        Assert.Same(axe, inv.heldItemRight);
        Assert.Same(lantern, inv.heldItemLeft);
        Assert.Same(rifle, back.attach);
    }

    // With every pocket full, an empty left hand stays empty and a lantern, its only item, stays in it; on a
    // creature with no big pocket a rifle stays in hand. The lantern, set lit, is off after its Start, and
    // off again once stowed for the rifle.
    [Fact]
    public void CyclingWithNowhereToStowKeepsTheHands()
    {
        var inv = Creature().inventory;
        GameObject lantern = Item("lantern", false), rifle = Item("rifle", true, true);
        var light = lantern.GetComponentInChildren<interestingObjectScript>();
        (light.isAToggleableItem, light.isLit) = (true, true);
        EngineHost.Step();
        Assert.False(light.isLit);
        inv.item_attachpts[2].big = false;
        inv.item_attachpts[0].attachObj(Item("knife", true));
        inv.item_attachpts[1].attachObj(Item("knife", true));
        inv.item_attachpts[2].attachObj(rifle);
        inv.nextItem(false);
        Assert.Null(inv.heldItemLeft);
        inv.holdItem(lantern);
        inv.nextItem(false);
        Assert.Same(lantern, inv.heldItemLeft);
        Assert.True(light.isLit);

        inv.nextItem(true);
        Assert.Same(rifle, inv.heldItemRight);
        Assert.Same(lantern, inv.item_attachpts[2].attach);
        Assert.False(light.isLit);
        inv.nextItem(true);
        Assert.Same(rifle, inv.heldItemRight);
    }
}
