/*
 * Saves and loads each player's carried items and input settings as binary files under the managed
 * file system's base path. A player file holds the version, a slot count, one record per slot
 * (both hands first, then each inventory attach point, with an empty slot written as a zero
 * length) and finally the showGuide flag. load reads these back in the same order, so the slot
 * order must match on both sides. A config file holds the version, four settings and each map
 * string. On a version mismatch the loads give up, and loadConfig also deletes the stale config.
 */
using UnityEngine;
using System.Collections.Generic;

public class savePlayer
{

    /// <summary>
    /// Gathers the saved items of every active player without creating any objects. A missing file
    /// ends the loop and returns what has been gathered so far; a version mismatch returns null.
    /// </summary>
    public static List<saveItemData> loadPlayerItems()
    {
        List<saveItemData> newItems = new List<saveItemData>();

        foreach (int playerNum in gameData.Instance.activePlayerIDs)
        {
            managedFile f = null;

            try
            {
                f = new managedFile(managedFileSystem.Instance.basepath + "/levels/player" + playerNum, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            }
            catch
            {
            }
            if (f == null) { return newItems; }
            int version = SaveLoad.readInt(f);
            if (version != gameData.VERSION) { f.Close(); return null; }
            int count = SaveLoad.readInt(f);

            for (int i = 0; i < count; i++)
            {
                saveItemData s = new saveItemData();
                s.loadFrom(f);
                // Empty slots load with no resource and are skipped.
                if (s.resource != string.Empty && s.resource != null)
                {
                    newItems.Add(s);
                }
            }
            f.Close();
        }
        return newItems;
    }
    public static void saveConfig(playerScript p)
    {
        Debug.Log("saving playerconfig " + p.playerNumber);

        inputConfig c = p.input.config;
        System.Text.UTF8Encoding encode = new System.Text.UTF8Encoding();

        managedFile f = new managedFile(managedFileSystem.Instance.basepath + "/config/_playerConfig" + p.playerNumber, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
        if (f == null)
        {
            Debug.Log("file save load error");
        }
        f.Write(System.BitConverter.GetBytes(gameData.VERSION), 0, 4);
        f.Write(System.BitConverter.GetBytes(c.invertLook ? 1 : 0), 0, 4);
        f.Write(System.BitConverter.GetBytes(c.controlGuide ? 1 : 0), 0, 4);
        f.Write(System.BitConverter.GetBytes(c.sensitivity), 0, 4);
        f.Write(System.BitConverter.GetBytes(c.isDefault ? 1 : 0), 0, 4);
        // Each mapping is written as a four-byte length followed by its UTF-8 bytes, in map order;
        // loadConfig reads back exactly c.map.Length of them.
        foreach (string s in c.map)
        {
            f.Write(System.BitConverter.GetBytes(s.Length), 0, 4);
            f.Write(encode.GetBytes(s), 0, encode.GetBytes(s).Length);
        }
        f.Close();
    }

    public static void loadConfig(playerScript p)
    {
        Debug.Log("loading playerconfig " + p.playerNumber);

        System.Text.UTF8Encoding encode = new System.Text.UTF8Encoding();

        managedFile f = null;

        try
        {
            f = new managedFile(managedFileSystem.Instance.basepath + "/config/_playerConfig" + p.playerNumber, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        }
        catch
        {
        }

        if (f == null)
        {
            return;
        }
        Debug.Log("file exists");

        inputConfig c = p.input.config;

        int version = SaveLoad.readInt(f);
        if (version != gameData.VERSION)
        {
            f.Close();
            // A config from another version is deleted, leaving the current settings untouched.
            managedFileSystem.Instance.Delete(managedFileSystem.Instance.basepath + "/config/_playerConfig" + p.playerNumber);
            return;
        }

        c.invertLook = SaveLoad.readInt(f) == 1 ? true : false;
        c.controlGuide = SaveLoad.readInt(f) == 1 ? true : false;
        c.sensitivity = SaveLoad.readFloat(f);
        c.isDefault = SaveLoad.readInt(f) == 1 ? true : false;
        for (int i = 0; i < c.map.Length; i++)
        {
            int length = SaveLoad.readInt(f);
            byte[] b = SaveLoad.readBytes(f, length);
            c.map[i] = encode.GetString(b);
            // A mapping whose name contains "trigger" marks that slot as an axis used as a button.
            c.isAxisMappedToBtn[i] = (c.map[i].Contains("trigger"));
        }
        f.Close();
    }
    public static void clear(playerScript p)
    {
        // Only the item file is deleted; the config file stays.
        managedFileSystem.Instance.Delete(managedFileSystem.Instance.basepath + "/levels/player" + p.playerNumber);
    }

    public static void load(playerScript p)
    {

        // The config loads first and on its own, so a missing or stale player file still leaves
        // the config applied.
        loadConfig(p);

        managedFile f = null;

        try
        {
            f = new managedFile(managedFileSystem.Instance.basepath + "/levels/player" + p.playerNumber, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        }
        catch
        {
        }

        if (f == null)
        {
            return;
        }
        int version = SaveLoad.readInt(f);
        if (version != gameData.VERSION) { f.Close(); return; }
        // Held items are destroyed only once the save file's version is accepted.
        p.inventory.destroyHeldItems();

        int count = SaveLoad.readInt(f);


        for (int i = 0; i < count; i++)
        {
            saveItemData s = new saveItemData();
            s.loadFrom(f);

            if (s.resource != string.Empty && s.resource != null)
            {
                // Following save's order, the first two records are the hands and are created with
                // the true flag; each later record i goes to attach point i - 2, so record 4 goes
                // to attach point 2.
                if (i < 2)
                {
                    GameObject g = p.createItem(s.resource, true);
                    if (g.GetComponent<saveItemScript>())
                    {
                        g.GetComponent<saveItemScript>().restoreSavedState(s);
                    }
                    else
                    {
                        Debug.Log("1 missing saveitemscript on " + s.resource);
                    }
                }
                else
                {

                    GameObject g = p.createItem(s.resource, false);
                    if (g.GetComponent<saveItemScript>())
                    {
                        g.GetComponent<saveItemScript>().restoreSavedState(s);
                    }
                    else
                    {
                        Debug.Log("2 missing saveitemscript on " + s.resource);
                    }

                    p.inventory.item_attachpts[(i - 2)].attachObj(g, null);
                }
            }
        }
        // The showGuide flag comes after the last slot record, matching the write order in save.
        p.showGuide = (SaveLoad.readInt(f) == 0) ? false : true;
        f.Close();

        p.inventory.countItems();
    }


    public static void save(playerScript p)
    {
        saveConfig(p);
        // b holds one entry per slot in file order; the shared empty array marks a vacant slot.
        List<byte[]> b = new List<byte[]>();
        byte[] empty = new byte[0];

        //save inventory
        if (p.inventory.heldItemLeft)
        {
            b.Add(p.inventory.heldItemLeft.GetComponent<saveItemScript>().data.bytes());
        }
        else
        {
            b.Add(empty);
        }
        if (p.inventory.heldItemRight)
        {
            b.Add(p.inventory.heldItemRight.GetComponent<saveItemScript>().data.bytes());
        }
        else
        {
            b.Add(empty);
        }


        foreach (itemAttachScript aa in p.inventory.item_attachpts)
        {
            if (aa.attach)
            {
                b.Add(aa.attach.GetComponent<saveItemScript>().data.bytes());
            }
            else
            {
                b.Add(empty);
            }
        }
        managedFile f = new managedFile(managedFileSystem.Instance.basepath + "/levels/player" + p.playerNumber, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
        if (f == null)
        {
            Debug.Log("file save load error");
        }
        f.Write(System.BitConverter.GetBytes(gameData.VERSION), 0, 4);

        f.Write(System.BitConverter.GetBytes(b.Count), 0, 4);
        foreach (byte[] bb in b)
        {
            // A reference comparison with the shared empty array finds vacant slots, which are
            // written as a zero length that loadFrom treats as nothing to read.
            if (bb == empty)
            {
                f.Write(System.BitConverter.GetBytes(0), 0, 4);
            }
            else
            {
                // Filled slots already carry their own length prefix from bytes().
                f.Write(bb, 0, bb.Length);
            }
        }
        f.Write(System.BitConverter.GetBytes(p.showGuide ? 1 : 0), 0, 4);
        f.Close();
    }
}
