/*
 * Builds a shared list of decoration categories, each holding asset names, once per run. If the
 * prefab folder exists, categories come from its subfolders and file names. Otherwise they are
 * read from an XML file. Either way the result is then written back to that XML file, and
 * GetCategory looks up a category by name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class decorationList
{
    public static List<decorationCategory> _list;
    public static string filename = "/xml/assetlist.xml";
    public List<decorationCategory> list
    {
        get { return _list; }
    }

    public decorationList()
    {
        // _list is static, so only the first instance fills it and later instances share it.
        if (_list == null)
        {
            _list = new List<decorationCategory>();
            if (managedFileSystem.Instance.DirectoryExists(managedFileSystem.Instance.staticbasepath + "/resources/decoration_prefabs"))
            {
                System.IO.DirectoryInfo[] dirs = managedFileSystem.Instance.GetDirectories(managedFileSystem.Instance.staticbasepath + "/resources/decoration_prefabs/");
                generate(dirs);
            }
            else
                load();
            save();
        }
    }

    private void generate(System.IO.DirectoryInfo[] dirs)
    {
        foreach (System.IO.DirectoryInfo d in dirs)
        {
            decorationCategory dc = new decorationCategory();
            dc.name = d.Name;
            System.IO.FileInfo[] files = managedFileSystem.Instance.GetFiles(managedFileSystem.Instance.staticbasepath + "/resources/decoration_prefabs/" + dc.name + "/");
            foreach (System.IO.FileInfo f in files)
            {
                // Only the text before the first dot is kept, so "lamp.prefab" is stored as
                // "lamp".
                dc.Add(f.Name.Split('.')[0]);
            }
            _list.Add(dc);
        }
    }

    private bool load()
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(managedFileSystem.Instance.staticbasepath + filename);
        // Each child of the root element is a category named by its tag, and the inner text of
        // each of its children is an entry.
        foreach (XmlNode n in doc.FirstChild)
        {
            decorationCategory dc = new decorationCategory();
            dc.name = n.Name;
            foreach (XmlNode c in n)
            {
                dc.Add(c.InnerText);
            }
            _list.Add(dc);
        }
        return true;
    }

    private bool save()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<xml></xml>");
        foreach (decorationCategory dc in _list)
        {
            doc.FirstChild.AppendChild(dc.toXml(doc));
        }
        doc.Save(managedFileSystem.Instance.staticbasepath + filename);

        return true;
    }

    private static bool findCat(decorationCategory cat, string n)
    {
        return false;
    }

    private string stripNumbers(string s)
    {
        return System.Text.RegularExpressions.Regex.Replace(s, "[0-9]", string.Empty);
    }

    public decorationCategory GetCategory(string cat)
    {
        // Digits are stripped only when the last character is a digit: "Crates2" becomes "Crates",
        // while "2Crates" is left as it is.
        if (stripNumbers(cat.Substring(cat.Length - 1, 1)).Length < 1)
        {
            cat = stripNumbers(cat);
        }
        cat = cat.Trim();
        return _list.Find(item => item.name == cat);
    }
}
