using UnityEngine;


public class saveItemScript : MonoBehaviour
{
    /// <summary>
    /// Values are saved as ints, so reordering this enum changes the meaning of existing save
    /// files.
    /// </summary>
    public enum TYPE { NULL, ROOM, CORRIDOR, ITEM, MONSTER, ENTRYPOINT }

    //the base saveItemData class is not stored in scene files, so after restoring
    //an object we have to restore the saveItemData
    public saveItemData data;
    public bool saveMe = true;

    /// <summary>
    /// Walks up the parent chain and returns the nearest saveItemScript, or null if none is found.
    /// </summary>
    public static saveItemScript findSaveItemScript(GameObject g)
    {
        if (g == null)
        {
            return null;
        }

        if (g.GetComponent<saveItemScript>())
        {
            return g.GetComponent<saveItemScript>();
        }
        else
        {
            if(g.transform.parent && g.transform.parent.gameObject)
            return findSaveItemScript(g.transform.parent.gameObject);
        }
        return null;
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Must run before data is used; restoreSavedState and the save path both read data.
    /// </summary>
    public void initialize(TYPE t, string resourceLocation)
    {
        data = new saveItemData();
        data.mytype = t;
        data.resource = resourceLocation;
        data.transform = transform;
        data.dataSource = saveItemData.sourcetype.GENERATED;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Gives the saved entries to every saveStateScript in this object's hierarchy, then points the
    /// loaded record at this object's transform.
    /// </summary>
    public void restoreSavedState(saveItemData dd)
    {
        data.itemdata = dd.itemdata;

        saveStateScript[] scripts = GetComponentsInChildren<saveStateScript>();
        foreach (saveStateScript s in scripts)
        {
            s.Restore(dd);
        }

        dd.transform = transform;
    }
}
