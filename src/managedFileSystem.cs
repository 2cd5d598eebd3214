/*
 * Wraps System.IO file and directory calls in a lazily created shared object, which also records
 * Unity's persistent data path and application data path on first access. Each method uses the
 * path it is given as is; none of them prefixes basepath or staticbasepath.
 */
using System.IO;
using UnityEngine;

public class managedFileSystem
{
    public string basepath;
    public string staticbasepath;

    private static managedFileSystem instance = null;

    public static managedFileSystem Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new managedFileSystem();
                instance.basepath = Application.persistentDataPath;
                instance.staticbasepath = Application.dataPath;
            }
            return instance;
        }
    }

    public void Delete(string file)
    {
        // Checking first means a missing file is skipped without an error.
        if (Exists(file))
        {
            File.Delete(file);
        }
    }

    public bool Exists(string file)
    {
        return File.Exists(file);
    }

    public bool DirectoryExists(string dir)
    {
        return Directory.Exists(dir);
    }

    public void DirectoryCreate(string dir)
    {
        Directory.CreateDirectory(dir);
    }

    public DirectoryInfo[] GetDirectories(string dir)
    {
        return new DirectoryInfo(dir).GetDirectories();
    }

    public FileInfo[] GetFiles(string dir)
    {
        return new DirectoryInfo(dir).GetFiles();
    }

    public string[] getFiles(string dir)
    {
        // Unlike GetFiles, returns path strings instead of FileInfo objects.
        return Directory.GetFiles(dir);
    }
}
