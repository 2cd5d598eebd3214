/*
 * Caches Resources.Load results by path in a lazily created shared object, so each path is loaded
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

public class virtualResources
{
    private static virtualResources instance = null;

    protected Dictionary<string, Object> items;

    private virtualResources()
    {
        items = new Dictionary<string, Object>();
    }

    public static virtualResources Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new virtualResources();
            }
            return instance;
        }
    }

    public Object Load(string path)
    {
        if (items.ContainsKey(path) == false)
        {
            return preload(path);            
        }
        else
        {
        	return items[path];
        }
    }
    
    public Object preload(string path)
    {
    	Object res = Resources.Load(path);
        // Stores the result even if it is null. Dictionary.Add throws if the path is already
        // cached, so call preload directly only for new paths.
        items.Add(path, res);
        return res;
    }
}
