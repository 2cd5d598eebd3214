/*
 * Reads and writes a level save as a flat binary file through managedFile. The layout is a version
 * int, the floor number, gate-unlocked and floor-gated flags as 0/1 ints, the ASCII grunt name
 * preceded by its length, an item count, then each item's own bytes. Save writes in that order and
 * Load reads back in the same order into gameData and a saveItemData list, which sortedLoadData
 * can split by type. The remaining helpers check the version, test existence and delete files.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Groups loaded items by saveItemScript.TYPE; each typed list is a new list from FindAll, while
/// all is the passed list itself, so an item of any other type appears only in all.
/// </summary>
public class sortedLoadData{
	
	public List<saveItemData> all;
	public List<saveItemData> rooms;
	public List<saveItemData> entrypoints;
	public List<saveItemData> items;
	public List<saveItemData> corridors;
	public List<saveItemData> monsters;
	
	/// <summary>
	/// FindAll keeps input order, so each typed list stays in file order.
	/// </summary>
	public sortedLoadData(List<saveItemData> dat){
		rooms = dat.FindAll(delegate(saveItemData data) {
			return data.mytype == saveItemScript.TYPE.ROOM;
		});
		entrypoints = dat.FindAll(delegate(saveItemData data) {
			return data.mytype == saveItemScript.TYPE.ENTRYPOINT;
		});
		items = dat.FindAll(delegate(saveItemData data) {
			return data.mytype == saveItemScript.TYPE.ITEM;
		});
		corridors = dat.FindAll(delegate(saveItemData data) {
			return data.mytype == saveItemScript.TYPE.CORRIDOR;
		});
		monsters = dat.FindAll(delegate(saveItemData data) {
			return data.mytype == saveItemScript.TYPE.MONSTER;
		});
		all = dat;
	}
}

public class SaveLoad{
	
	private static void write(managedFile f, byte[] b){
		f.Write (b, 0, b.Length);
	}
	/// <summary>
	/// Four bytes are converted with BitConverter in machine byte order, matching the GetBytes
	/// calls in Save.
	/// </summary>
	public static int readInt(managedFile f){
		byte[] r = new byte[4];
		f.Read (ref r, 0, 4);
		return System.BitConverter.ToInt32 (r, 0);
	}
	public static float readFloat(managedFile f){
		byte[] r = new byte[4];
		f.Read (ref r, 0, 4);
		return System.BitConverter.ToSingle (r, 0);
	}
	/// <summary>
	/// num comes from the file itself, so the buffer is as large as the stored length says.
	/// </summary>
	public static byte[] readBytes(managedFile f, int num){
		byte[] r = new byte[num];
		f.Read (ref r, 0, num);
		return r;
	}

    // when loading the game from a saved level.
    public static List<saveItemData> Load(string filename){
		// http://msdn.microsoft.com/en-us/library/system.io.file.opentext(v=vs.80).aspx
        Debug.Log(" ---LOADING " + filename + "--- ");
        List<saveItemData> levelData = new List<saveItemData>();

		// http://msdn.microsoft.com/en-us/library/system.io.fileaccess.aspx
		// http://msdn.microsoft.com/en-us/library/system.io.filemode.aspx
		managedFile f = new managedFile(filename, FileMode.Open, FileAccess.Read);
		if(f == null){
			Debug.Log("file open load error");
		}
		// A truncated or corrupt file throws while reading; the file is closed all the same.
		try{
			// A version mismatch is only logged; reading continues with the current layout.
			int version = readInt(f);
	    	if(version != gameData.VERSION){
				Debug.Log("level data version mismatch");
			}
			gameData.Instance.currentFloorNum = readInt(f);
			// Any stored value other than 1 reads as false.
			gameData.Instance.gateUnlocked = readInt(f) == 1 ? true : false;
			gameData.Instance.floorIsGated = readInt(f) == 1 ? true : false;
			// Length prefix written by Save; ASCII uses one byte per character, so the character
			// count equals the byte count.
			int gruntsize = readInt(f);
			gameData.Instance.currentGrunt = System.Text.Encoding.ASCII.GetString(readBytes(f,gruntsize));
			Debug.Log("loaded grunt is " + gameData.Instance.currentGrunt);

			// Item count; each loadFrom consumes just its own bytes, so items must be read back in
			// the same sequence Save wrote them.
			int size = readInt(f);
			for(int i = 0;i < size;i++){
				saveItemData n = new saveItemData();
				n.loadFrom(f);
				levelData.Add(n);
				// Each item read from disk is tagged LOADED as its data source.
				n.dataSource = saveItemData.sourcetype.LOADED;
			}
		} finally {
			f.Close();
		}
		
        // Items come back in file order.
        return levelData;
    }
	
	/// <summary>
	/// Only the leading int is read; true when it equals gameData.VERSION.
	/// </summary>
	public static bool correctVersion(string filename){
		managedFile f = new managedFile(filename, FileMode.Open, FileAccess.Read);
		if(f == null){
			Debug.Log("file open load error");
		}
		int version = readInt(f);
		f.Close();
    	return version == gameData.VERSION;
	}
	
	public static bool exists(string filename){
		return managedFileSystem.Instance.Exists(filename);
	}
	public static void erase(string filename){
		Debug.Log("erasing " + filename);
		// A missing file is only logged, nothing is deleted.
		if(exists(filename)){
			managedFileSystem.Instance.Delete(filename);
		}
	}
	public static void eraseAll(){
		// Every name returned for the save directory goes through erase.
		foreach(string fil in managedFileSystem.Instance.getFiles(gameData.saveDir)){
			Debug.Log("erasing (all) " + fil);
			erase(fil);
		}
	}
	
	// http://docs.unity3d.com/Documentation/ScriptReference/UtilityClass.FindObjectsOfType.html
	// http://msdn.microsoft.com/en-us/library/kx37x362.aspx
	// http://msdn.microsoft.com/en-us/library/get9x8tw(v=VS.80).aspx //opening files
	// http://msdn.microsoft.com/en-us/library/bb397968.aspx //open textfile
	// http://msdn.microsoft.com/en-us/library/aa719172(vs.71).aspx //functions for opening and closing files
	// http://msdn.microsoft.com/en-us/library/system.io.directory.createdirectory.aspx //creating directories
	public static void Save(string filename) {
	    Debug.Log(" ---SAVING " + filename + "--- ");

	    List<GameObject> toSaveObjects = new List<GameObject>();
	    // Only objects whose saveItemScript has saveMe set and non-null data are collected;
	    // everything else is left out of the file.
	    foreach (GameObject g in Object.FindSceneObjectsOfType(typeof(GameObject))) {
	        saveItemScript sc = g.GetComponent<saveItemScript>();
	        if (sc && sc.saveMe && sc.data != null) {
	            toSaveObjects.Add(g);
	        }
	    }
	    
		// http://msdn.microsoft.com/en-us/library/system.io.file.createtext(v=vs.80).aspx
		// http://msdn.microsoft.com/en-us/library/36b035cb(v=vs.80).aspx
		// http://msdn.microsoft.com/en-us/library/system.io.file.opentext(v=vs.80).aspx
		// http://msdn.microsoft.com/en-us/library/8bh11f1k(v=vs.71).aspx
		// http://msdn.microsoft.com/en-us/library/system.io.file(v=vs.71).aspx
		// http://msdn.microsoft.com/en-us/library/system.io.textwriter.writeline(v=VS.90).aspx
		// http://msdn.microsoft.com/en-us/library/zdfk5b5e.aspx
		// http://msdn.microsoft.com/en-us/library/8bh11f1k(v=vs.71).aspx
		// http://msdn.microsoft.com/en-us/library/system.io.file(v=vs.71).aspx
		// http://msdn.microsoft.com/en-us/library/system.io.filemode.aspx
		// http://msdn.microsoft.com/en-us/library/system.io.fileaccess.aspx
		managedFile f = new managedFile(filename, FileMode.Create, FileAccess.Write);
		
	    if(f == null){
	    	Debug.Log("file save load error");
		}
	    // http://msdn.microsoft.com/ko-kr/library/system.io.filestream.write.aspx
	    // http://msdn.microsoft.com/en-us/library/system.io.filestream.write(v=vs.80).aspx
	    // http://msdn.microsoft.com/en-us/library/system.io.directoryinfo.create(v=vs.80).aspx
	    // http://msdn.microsoft.com/en-us/library/system.io.file.createtext(v=vs.80).aspx
	    // http://docs.unity3d.com/Documentation/ScriptReference/Mathf.Round.html
	    // http://msdn.microsoft.com/en-us/library/bts805bx.aspx
	    // http://msdn.microsoft.com/en-us/library/system.io.textwriter.writeline(v=VS.90).aspx
	    // http://msdn.microsoft.com/en-us/library/f0b5kszf(v=vs.80).aspx
	    // http://msdn.microsoft.com/en-us/library/system.convert.toint32(v=vs.80).aspx
	    // http://msdn.microsoft.com/en-us/library/bb311038(v=vs.71).aspx
	    
	    Debug.Log("saving version num " + gameData.VERSION);
	    // These writes must stay in the exact order Load reads them, since the file has no field
	    // tags.
	    write(f, System.BitConverter.GetBytes(gameData.VERSION));
	    Debug.Log("saving floor num " + gameData.Instance.currentFloorNum);
	    write(f,System.BitConverter.GetBytes(gameData.Instance.currentFloorNum));
	    write(f,System.BitConverter.GetBytes(gameData.Instance.gateUnlocked ? 1 : 0));
	    write(f,System.BitConverter.GetBytes(gameData.Instance.floorIsGated ? 1 : 0));
	    // The length goes first so Load knows how many bytes to read, e.g. a 3-character name is
	    // written as the int 3 followed by 3 bytes.
	    write(f,System.BitConverter.GetBytes(gameData.Instance.currentGrunt.Length));
	    write(f,System.Text.Encoding.ASCII.GetBytes(gameData.Instance.currentGrunt));
	    Debug.Log("saved grunt is " + gameData.Instance.currentGrunt);
	    // The count precedes the items so Load knows how many loadFrom calls to make.
	    write(f,System.BitConverter.GetBytes(toSaveObjects.Count));


	    foreach (GameObject g in toSaveObjects) {
			// Item byte blocks are written back to back with no separators, so each loadFrom must
			// know its own size.
			write(f,g.GetComponent<saveItemScript>().data.bytes());
	    }
	    f.Close();
	}
}
