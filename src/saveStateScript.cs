using UnityEngine;

public class saveStateScript : MonoBehaviour
{
    //data saveStateScript gets its data from
    public saveItemData script;
    public void Start()
    {
    }

    /// <summary>
    /// Finds the entry for this object tagged with prefix, matched by "prefix:objectname:", so
    /// another object whose name starts with this one's is not taken. It returns null if no entry
    /// matches.
    /// </summary>
    public string savestring(string prefix)
    {
        try
        {
            return script.itemdata.Find(s => s.Contains(prefix + ":" + gameObject.name + ":"));
        }
        catch
        {
            return "null";
        }
    }
    public saveItemScript findScript(Transform t)
    {
        saveItemScript s = t.gameObject.GetComponent<saveItemScript>();
        if (s)
        {
            return s;
        }

        if (t.parent)
        {
            return findScript(t.parent);
        }
        return null;
    }

    public void Save()
    {
    }

    /// <summary>
    /// Subclasses call this to keep the restored record in script.
    /// </summary>
    public virtual void Restore(saveItemData dd)
    {
        script = dd;
    }
}
