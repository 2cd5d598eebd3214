/// <summary>
/// Creates decoration and item objects from resource paths. attachDecoration picks an entry from
/// the category named after a mount object, snaps surface items down and creates the item through
/// createItem. It also enforces per-path limits for rare objects through
/// gameData.rareObjectTracking, which addPlayerItemsToRareObjectTracking fills from saved player
/// items. attachRecursive repeats this for every child of a new item whose name begins with a
/// category name, so decorations can carry their own mounts.
/// </summary>
public class itemFactory {
    public static UnityEngine.GameObject createItem(string filename, UnityEngine.Vector3 posit, UnityEngine.Quaternion rotat, UnityEngine.GameObject scenery_root) {
        UnityEngine.Object myobj = virtualResources.Instance.Load(filename);
        if (myobj) {
            UnityEngine.GameObject newItem = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(myobj, posit, rotat);
            if (scenery_root != null) //for new decorations
                newItem.transform.parent = scenery_root.transform;

            

            //Save all placed gameobjects by comp SaveItemScript
            if (newItem.GetComponent<doNotSaveScript>()) {
            } else if (filename.Contains("attach_") || filename.Contains("layout")) {
            } else {

                // Reached only for items that have no doNotSaveScript and whose path contains
                // neither attach_ nor layout; an existing saveItemScript is reused rather than
                // added twice.
                if (!newItem.GetComponent<saveItemScript>())
                    newItem.AddComponent<saveItemScript>();

                newItem.GetComponent<saveItemScript>().initialize(saveItemScript.TYPE.ITEM, filename);
                newItem.AddComponent<placedItemCheckerScript>();
            }

            return newItem;
        } else
            UnityEngine.Debug.Log("Failed to load asset: " + filename);

        return null;
	}
			
	public static UnityEngine.Vector3 findSurface(UnityEngine.Vector3 posn)
	{
		// The ray starts 0.2 above posn and runs 0.8 downward, so it finds a surface from 0.2
		// above to 0.6 below posn; with no hit, posn is returned unchanged.
		UnityEngine.RaycastHit hit;
		
		//only can user raycast if on an obstruction
		bool obstruct = UnityEngine.Physics.Raycast( posn + new UnityEngine.Vector3(0,0.2f,0), new UnityEngine.Vector3(0,-0.4f,0), out hit, 0.8f, layers.ALLOBSTRUCTIONS( ));
		
		
		if (obstruct) return hit.point;
		
		return posn;
	}
	
	public static UnityEngine.GameObject attachDecoration(UnityEngine.GameObject obj, decorationList decorations, string force_item, UnityEngine.GameObject scenery_root) {
		decorationCategory myCategory = decorations.GetCategory(obj.name);
		
		if (myCategory == null) {
			UnityEngine.Debug.Log("invalid decoration category! "+obj.name);
			return null;
		}
		
		if (myCategory.Count == 0) return null;
		
		
                int intresult = UnityEngine.Random.Range(0, myCategory.Count);
		
		string result = myCategory[intresult];
		 

		//look to see if it has a specific name
		
		if (obj.GetComponent<mountSpecificItemScript>()) 
			result = obj.GetComponent<mountSpecificItemScript>().itemname;
		
		string actualItemPath = "decoration_prefabs/"+myCategory.name+"/"+result;
		
		// force_item replaces the rolled path only when it is longer than one character, so an
		// empty string keeps the category pick.
		if (force_item.Length > 1) actualItemPath = force_item;
		
		
		UnityEngine.Vector3 pos = obj.transform.position;
		
		if (myCategory.name.Contains("surface"))
			pos = itemFactory.findSurface(pos);
		
		UnityEngine.GameObject createdItem = itemFactory.createItem(actualItemPath,pos, obj.transform.rotation, scenery_root);
		
		if (createdItem != null && createdItem.GetComponent<rareObjectScript>() && gameData.Instance.rareObjectTracking != null)
		{
			if (!gameData.Instance.rareObjectTracking.ContainsKey(actualItemPath))
				gameData.Instance.rareObjectTracking.Add(actualItemPath, 0);
			// With max_objects 1, the first copy finds a count of 0 and stays, raising the count
			// to 1; the next copy finds 1 and is destroyed, and null is returned.
			if (gameData.Instance.rareObjectTracking[actualItemPath] >=
					 createdItem.GetComponent<rareObjectScript>().max_objects) {
				UnityEngine.Object.DestroyImmediate(createdItem);
				return null;	
			}
			
			gameData.Instance.rareObjectTracking[actualItemPath]++;
		}
		
		
		if (createdItem != null)
		foreach(deleteAllButOneChildScript r in createdItem.GetComponentsInChildren<deleteAllButOneChildScript>()) 
		{
			r.run();
		
		}
		
		if (createdItem != null) return createdItem;
		

		return null;
		
	}

    /// <summary>
    /// Each saved item raises the count for its path, so items already owned by earlier characters
    /// use up rare quota.
    /// </summary>
    public static void addPlayerItemsToRareObjectTracking() //according to previous characters played
	{
		System.Collections.Generic.List<saveItemData> rare = savePlayer.loadPlayerItems();
		
		foreach(saveItemData item in rare) {
			if (!gameData.Instance.rareObjectTracking.ContainsKey(item.resource)) 
				gameData.Instance.rareObjectTracking.Add(item.resource, 0);
			gameData.Instance.rareObjectTracking[item.resource]++;
		}
	}

	public static void attachRecursive(UnityEngine.GameObject attach) {

	   decorationList myList = new decorationList();
		
		UnityEngine.GameObject createdItem = itemFactory.attachDecoration(attach, myList, string.Empty, gameData.Instance.scenery_root);
		if (createdItem != null) {
                // Every transform of the new item, including the item's own, is checked. A name
                // that starts with a category name becomes a mount and is decorated in turn, once
                // for each category it matches.
                foreach (UnityEngine.Transform trans in createdItem.GetComponentsInChildren<UnityEngine.Transform>()) {
                   foreach (decorationCategory cat in myList.list) {
                if (trans.gameObject.name.IndexOf(cat.name) == 0) {
                    attachRecursive(trans.gameObject);
                }
                }
            }
       }
	}
	
	
	public static void disableAllPhysics(UnityEngine.GameObject obj) {
	}
}
