/*
 * Picks a random material for one renderer slot and writes the pick to save data, so Restore can
 * reapply that same material rather than roll again.
 */
using UnityEngine;

public class randomMaterialScript : saveStateScript {

	public Material[] materialList;
	public int materialToReplace;
	public bool includeOriginals;

	protected bool bInit = false;

	// Use this for initialization
	void Start () { 
		base.Start ();
		// The upper bound is exclusive, so any slot can be picked; includeOriginals also allows -1,
		// which keeps the original material.
		int texnum = Random.Range(includeOriginals ? -1 : 0,materialList.Length);
		if (gameData.Instance.keepOriginalTextures)
		{
			texnum = -1;
		}
		// If Restore already ran initialize, the index just rolled is thrown away.
		if (!bInit)
		{	
			initialize(texnum);
		}
	}
		
	protected void initialize(int texnum) {
		bInit = true;
		Material[] mats = GetComponent<Renderer>().materials;
		// An index past the end is clamped, so a saved 5 with three materials becomes 2; -1 leaves
		// the renderer untouched.
		if (texnum>=materialList.Length) { texnum = materialList.Length-1; }
		if (texnum >= 0)
		{
			mats[materialToReplace] = materialList[texnum];
			GetComponent<Renderer>().materials = mats;
		}
		if (script == null)
		{
			script = findScript(gameObject.transform).data;
			// The value repeats its key, as in ranmat:Crate:2, so Restore reads the number from
			// the third colon-separated field.
			string savestr = "ranmat:" + gameObject.name + ":";
			script.setItem (savestr, savestr + texnum.ToString ());
		}
	}

	public override void Restore (saveItemData dd)
	{
		script = dd;
		base.Restore (dd);
		int texnum;
		string texstr = savestring ("ranmat");

		if (!string.IsNullOrEmpty(texstr) && texstr.Length > 5)
		{
			string []textst = texstr.Split (':');
			texnum = System.Convert.ToInt32 (textst[2]);
			
			initialize (texnum);

		} else {
			Debug.Log ("restoring " + gameObject.name + " to " + texstr);
			Debug.Log ("Restore error: couldn't find save data in array of size: " + dd.itemdata.Count);
		}
	}
}
