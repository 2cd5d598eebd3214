/*
 * Holds one saved object's type, resource path, pose and string entries, and converts it to and
 * from a length-prefixed byte record. bytes writes, and setFromBytes reads back in the same order,
 * the type, the name length and bytes, rotation x, y, z, w, position x, y, z, the entry count, and
 * then each entry as a length followed by its bytes. loadFrom reads the outer length that bytes
 * puts first and parses the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class saveItemData
{
    public enum sourcetype { LOADED, GENERATED }

    public saveItemScript.TYPE mytype;
    public string resource;
    public Transform transform;
    public Quaternion rotation;
    public Vector3 position;
    public List<string> itemdata;

    public saveItemData.sourcetype dataSource;

    public saveItemData()
    {
        itemdata = new List<string>();
    }

    public void setItem(string matchstring, string setstring)
    {
        try
        {
            // FindIndex returns -1 when no entry contains the match string, the indexer then
            // throws, and the catch appends setstring instead. Matching is by substring, so the
            // first entry containing it is the one replaced.
            int index = itemdata.FindIndex(sc => sc.Contains(matchstring));
            itemdata[index] = setstring;
        }
        catch
        {
            itemdata.Add(setstring);
        }
    }
   
    public string getItem(string matchstring)
    {
        try
        {
            // Find returns null when no entry contains the match string.
            return itemdata.Find(sc => sc.Contains(matchstring));
        }
        catch
        {
            return null;
        }
    }

    public byte[] bytes()
    {
        List<byte> arr = new List<byte>();
        System.Text.UTF8Encoding encode = new System.Text.UTF8Encoding();

        // Ints and floats take four bytes each, so everything except the strings has a fixed size.
        arr.AddRange(System.BitConverter.GetBytes((int)mytype));
        // The length written is the UTF-8 byte count, which setFromBytes reads back.
        arr.AddRange(System.BitConverter.GetBytes(encode.GetByteCount(resource)));
        arr.AddRange(encode.GetBytes(resource));
        if(! transform)
        Debug.Log("resource: " +resource + " has no transform");
        // The pose is taken from the live transform, not from the rotation and position fields.
        arr.AddRange(System.BitConverter.GetBytes(transform.rotation.x));
        arr.AddRange(System.BitConverter.GetBytes(transform.rotation.y));
        arr.AddRange(System.BitConverter.GetBytes(transform.rotation.z));
        arr.AddRange(System.BitConverter.GetBytes(transform.rotation.w));
        arr.AddRange(System.BitConverter.GetBytes(transform.position.x));
        arr.AddRange(System.BitConverter.GetBytes(transform.position.y));
        arr.AddRange(System.BitConverter.GetBytes(transform.position.z));
        
        arr.AddRange(System.BitConverter.GetBytes(itemdata.Count));
        foreach (string s in itemdata)
        {
            arr.AddRange(System.BitConverter.GetBytes(encode.GetByteCount(s)));
            arr.AddRange(encode.GetBytes(s));
        }
        // The total is inserted at the front last, so it counts everything after it but not its
        // own four bytes. For resource "ab" with no entries: 4 + 4 + 2 + 28 + 4 = 42, preceded by
        // 42.
        arr.InsertRange(0,System.BitConverter.GetBytes(arr.Count));
        return arr.ToArray();
    }

    public void loadFrom(managedFile f)
    {
        int len = SaveLoad.readInt(f);
        // A zero length is the marker savePlayer writes for an empty slot; nothing more is read
        // and the fields keep their defaults.
        if (len > 0)
        {
            byte[] b = SaveLoad.readBytes(f, len);
            setFromBytes(b, 0);
        }
    }

    protected string getString(byte[] b, int offset, int len)
    {
        // Lengths outside 1..10000 are logged and pause the editor, but the copy still goes ahead.
        if (len < 1 || len > 10000)
        {
            Debug.Log("getstring failed: " + b + " " + offset + " " + len);
            Debug.Break();
        }
        System.Text.UTF8Encoding encode = new System.Text.UTF8Encoding();
        byte[] s = new byte[len];
        System.Array.Copy(b, offset, s, 0, len);

        return encode.GetString(s);
    }

    protected int setFromBytes(byte[] b, int offset)
    {

        // The sizes come from BitConverter so the offsets match what bytes wrote.
        int int_length = System.BitConverter.GetBytes(0).Length;
        int float_length = System.BitConverter.GetBytes(0.0f).Length;

        mytype = (saveItemScript.TYPE)System.BitConverter.ToInt32(b, offset);
        offset += int_length;
        int length_of_name = System.BitConverter.ToInt32(b, offset);
        offset += int_length;

        resource = getString(b, offset, length_of_name);

        offset += length_of_name;

        rotation = new Quaternion(
        System.BitConverter.ToSingle(b, offset),
        System.BitConverter.ToSingle(b, offset + float_length),
        System.BitConverter.ToSingle(b, offset + 2 * float_length),
        System.BitConverter.ToSingle(b, offset + 3 * float_length)
        );
        offset += float_length *4;

        position = new Vector3(
        System.BitConverter.ToSingle(b, offset),
        System.BitConverter.ToSingle(b, offset + float_length),
        System.BitConverter.ToSingle(b, offset + 2 * float_length)
        );
        offset += float_length * 3;

        int count = System.BitConverter.ToInt32(b, offset);
        offset += int_length;


        itemdata = new List<string>();

        for (int i = 0; i < count; i++)
        {
            length_of_name = System.BitConverter.ToInt32(b, offset);
            offset += int_length;
            itemdata.Add(getString(b, offset, length_of_name));
            offset += length_of_name;
        }
        // Returns the offset just past this record; loadFrom ignores it.
        return offset;
    }



}
