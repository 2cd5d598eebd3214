using System;
using UnityEngine;


//to add fire to an object use isFlammableScript

//interestingObjectScript variables are instead both consequences and cause for enemy behavior on the world object
//items that don't do anything are Things and don't belong here

//items that have variable behaviors like flare guns and ovens have
//flare guns that are ON subscribe to veryLoud and veryBright like a forest fire
//ovens that are ON subscribe to isLit and isNoisy, while ovens that are OFF are just Things
public class interestingObjectScript : ExpandedMonoBehaviour {
	#region member variables
	//NPCs will look towards very interesting objects
	public bool isVeryBright=false;
	/// <summary>
	/// Loud and very loud feed each other in Update: isVeryLoud forces isNoisy, which forces
	/// isBarelyAudible.
	/// </summary>
	public bool isVeryLoud = false;
	public bool isVeryFast=false;
	//NPCs will look towards interesting objects if there are not better choices
	public bool isLit= false;
	public bool isNoisy = false;
	public bool isMoving = false;
	//NPCs will look towards marginiall objects if there is no other way to satisfy their bahvior needs
	public bool isBarelyAudible = false;
	//NPCs will tend to their needs before they will look for more
	public bool isLookForMore = false;

	/// <summary>
	/// Reset by Clear along with the attention flags, but never set in this class.
	/// </summary>
	public bool isUnconscious = false;

	//NPCs and players will look preferrentially at objects of known team membership (or themselves)
	public int team;

    /// <summary>
    /// Found lazily from children; an empty array is searched again on the next toggle.
    /// </summary>
    toggleableItemPart[] toggleableparts;
	/// <summary>
	/// Once any toggle has run, Start no longer forces the item off.
	/// </summary>
	protected bool isSetToggles =false;
	public bool isAnItem = false;
	public bool isAToggleableItem = false;
	public float identifyTime=1f;

	[NonSerialized]
	public isFlammableScript flammable = null;
	private bool _linksInitialized = false;
	#endregion

	/// <summary>
	/// Guards both toggles, so repeated on or off calls do nothing and save nothing.
	/// </summary>
	private bool toggleState = false;
	// Use this for initialization
	void Start () {
		initLinks();

		// Start switches flammable and toggleable objects off unless a toggle already ran, then
		// restoreSaved may turn them back on. toggleState starts off, so it is set on first; an
		// object saved lit is left to restoreSaved, so that the off toggle keeps its saved state.
		if (flammable || isAToggleableItem) {
			if (!isSetToggles) {
				toggleState = !getSavedToggleState();
				toggleItemOff();
			}
		} 
		gameData.Instance.interestingObjects.Add (this);
        restoreSaved();
        // Set after restoreSaved, so a flammable item only restores through the flammable branch
        // on its first Start.
        if (isAnItem && flammable)
        {
            isAToggleableItem = true;
        }
	}

	/// <summary>
	/// Safe to call more than once; an existing non-empty parts array is kept.
	/// </summary>
	public void initLinks()
	{
		_linksInitialized = true;
		if (toggleableparts == null || toggleableparts.Length < 1) {
			toggleableparts = GetComponentsInChildren<toggleableItemPart>();
		}
		flammable = GetComponent<isFlammableScript> ();
	}

	void OnDestroy ()
	{
		gameData.Instance.interestingObjects.Remove (this);
	}
		
	public void igniteIfPlayerAutoLit()
	{
		// Items are never lit by this call, only scenery.
		if (!isAnItem) {
			if (flammable && flammable.isPlayerAutoLit)
            {
                toggleItemOn();
            } else if (isAToggleableItem)
            {
                toggleItemOn();
            }
		}
	}
		
	public void restoreSaved()
	{
		// Only flammable objects restore from the save, even though toggleable ones also save
		// their state.
		if(flammable && getSavedToggleState()) {
			toggleItemOn();
		}
	}

	public bool getSavedToggleState()
	{
		saveItemScript s = saveItemScript.findSaveItemScript (gameObject);
		if (s != null && s.data != null) {
			// The stored value begins with "1" or "0", so only its first character is read; a
			// missing key reads as off.
			string ds = s.data.getItem ("toggle:" + gameObject.name);
			if (ds != null) {
				return ds [0].Equals ('1');
			}
		}
		return false;
	}

	public void saveToggleState(bool state)
	{
		saveItemScript s = saveItemScript.findSaveItemScript (gameObject);
		if (s != null && s.data != null) {
			// The value is the state digit followed by the key, e.g. "1toggle:Lamp" under key
			// "toggle:Lamp".
			string state_string = (state ? "1" : "0") + "toggle:" + gameObject.name; 
			s.data.setItem ("toggle:" + gameObject.name, state_string);
		}
	}

	public void toggleItemOn()
	{
		if (toggleState == false) {
			toggleState = true;
			isSetToggles = true;
			// Links are needed here because a toggle can arrive before Start.
			if (!_linksInitialized) {
                initLinks();
            }
			if (flammable) {
				// Saves only on a real change from unlit to lit.
				if (!isLit)
				{
					saveToggleState(true);
				}
				isLit = true;
				flammable.isLit = true;
			}
		
			if(isAToggleableItem)
            {
                saveToggleState(true);

                if (toggleableparts == null || toggleableparts.Length < 1)
                {
                    toggleableparts = GetComponentsInChildren<toggleableItemPart>();
                }
                //turn on things like particles
                
                isLit = true;
                foreach (toggleableItemPart part in toggleableparts)
                {
                    part.on();
                }
			}
		}
	}

	/// <summary>
	/// Mirrors toggleItemOn, but also drops isVeryBright and puts the fire out at once.
	/// </summary>
	public void toggleItemOff()
	{
		if (toggleState == true) {
			toggleState = false;
			isSetToggles = true;
			if (flammable ) {
				if (isLit) //knowing whether you set it off matters
				{
					saveToggleState(false);
				}
				isLit = false;
				isVeryBright = false;
				flammable.extinguishImmediate();
			}
			if (isAToggleableItem) {
                saveToggleState(false);
                if (toggleableparts == null || toggleableparts.Length < 1)
                {
                    toggleableparts = GetComponentsInChildren<toggleableItemPart>();
                }

                //turn off things like particles
                
                isLit = false;
                foreach (toggleableItemPart part in toggleableparts)
                {
                    part.off();
                }
                
			}
		}
	}

	/// <summary>
	/// Drops every attention flag; team and toggle state are untouched.
	/// </summary>
	public void Clear()
	{
		this.isVeryBright = false;
		this.isVeryLoud = false;
		this.isVeryFast = false;
		this.isLit = false;
		this.isNoisy = false;
		this.isMoving = false;
		this.isBarelyAudible = false;
		this.isLookForMore = false;
		this.isUnconscious = false;
	}

	// Update is called once per frame
	void Update () {
		if (isVeryBright)
		{
			isLit = true;
		}

		if (isVeryLoud)
		{
			isNoisy = true;
		}

		if (isNoisy)
		{
			isBarelyAudible = true;
		}

	}
}
