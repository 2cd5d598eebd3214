/*
 * Builds button prompt images. make picks a style from a binding string, and makeXBOX maps an
 * action to a fixed controller label. Each builder loads a blank base image chosen by size and
 * writes the centred label onto it with textureText.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class keyToTexture
{
	/// <summary>
	/// Checks run in order: mouse, then joystick, then special names, else a standard key cap. For
	/// a joystick only the final character is printed, e.g. "joystick 1 button 3" gives "3".
	/// </summary>
	public static Texture2D make(string key, int size = 1, bool crossedOut = false)
	{
		if (key.Contains("mouse"))
		{ return makeMouse(key, size); }
		if (key.Contains("joystick"))
		{ return makeStandardRound(key.Substring(key.Length - 1), size, crossedOut); }

		List<string> specialList = playerMenuScript.specialChars();
		foreach (string s in specialList)
		{
			if (key.Contains(s))
			{ return makeFlat(key, size); }
		}

		return makeStandard(key, size, crossedOut);
	}


    /// <summary>
    /// Returns null for an id with no mapping. NEXTLIGHT ignores crossedOut.
    /// </summary>
    public static Texture2D makeXBOX(inputConfig.id id, int size = 1, bool crossedOut = false)
    {
        // trigger on input id, not value
        if (id == inputConfig.id.AIM) { return makeStandard("lt", size, crossedOut); }
        if (id == inputConfig.id.RUN) { return makeStandard("lb", size, crossedOut); }
        if (id == inputConfig.id.THROW) { return makeStandard("rb", size, crossedOut); }
        if (id == inputConfig.id.FIRE) { return makeStandard("rt", size, crossedOut); }
        if (id == inputConfig.id.NEXTITEM) { return makeStandardRound("b", size, crossedOut); }
        if (id == inputConfig.id.NEXTLIGHT) { return makeStandardRound("x", size); }
        if (id == inputConfig.id.DROP) { return makeStandardRound("y", size, crossedOut); }
        if (id == inputConfig.id.PICKUP) { return makeStandardRound("a", size, crossedOut); }

        return null;
    }
	
	/// <summary>
	/// Only size 1 selects the small_ assets. Fonts switch on size &gt; 1, so size 0 pairs
	/// full-size images with the small fonts.
	/// </summary>
	protected static string prefixForSize(int size)
	{
		if (size == 1)
		{ return "ui_prefabs/assets/small_"; }
		return "ui_prefabs/assets/";
	}

	protected static fontData bigFontForSize(int size)
	{
		if (size > 1)
		{ return fonts.get(fonts.type.STD200); }
		return fonts.get(fonts.type.STD45);
	}

	protected static fontData smallFontForSize(int size)
	{
		if (size > 1)
		{ return fonts.get(fonts.type.STD60); }
		return fonts.get(fonts.type.STD14);
	}

	protected static Texture2D makeStandard(string key, int size, bool crossedOut = false)
	{
		fontData fD = bigFontForSize(size);
		string endpart = crossedOut ? "_x" : string.Empty;
		// crossedOut appends "_x" to load the struck-through base image.
		Texture2D basetex = virtualResources.Instance.Load(prefixForSize(size) + "btn_key_blank" + endpart) as Texture2D;
		textData tD = new textData("[c]" + key);
		if (size > 1)
		{ tD.offset.y = 30; }
		else
		{ tD.offset.y = 12; }

		// The text is drawn onto a copy of the loaded texture; the cached blank stays blank.
		Texture2D fintex = textureText.writeString(tD, basetex, fD);
		fintex.Apply();

		return fintex;
	}

    protected static Texture2D makeStandardRound(string key, int size, bool crossedOut = false)
    {
        fontData fD = bigFontForSize(size);
        string endpart = crossedOut ? "_x" : string.Empty;
        Texture2D basetex = virtualResources.Instance.Load(prefixForSize(size) + "btn_blank" + endpart) as Texture2D;
        textData tD = new textData("[c]" + key);
        if (size > 1)
        { tD.offset.y = 38; }
        else
        { tD.offset.y = 10; }

        Texture2D fintex = textureText.writeString(tD, basetex, fD);
        fintex.Apply();

        return fintex;
    }

    protected static Texture2D makeFlat(string key, int size)
	{
		fontData fD = smallFontForSize(size);
		Texture2D basetex = virtualResources.Instance.Load(prefixForSize(size) + "btn_key_flatblank") as Texture2D;
		textData tD = new textData("[c]" + key);
		if (size > 1)
		{ tD.offset.y = 97; }
		else
		{ tD.offset.y = 24; }

		Texture2D fintex = textureText.writeString(tD, basetex, fD);
		fintex.Apply();

		return fintex;
	}

	protected static Texture2D makeMouse(string key, int size)
	{
		// Keeps only digits and dots, so "mouse 0" becomes "0". Buttons 0 and 1 get dedicated
		// images; any other number is written onto the blank mouse image.
		key = Regex.Replace(key, "[^0-9.]", string.Empty);
		if (key == "0")
		{ return virtualResources.Instance.Load(prefixForSize(size) + "btn_key_lmb") as Texture2D; }

		if (key == "1")
		{ return virtualResources.Instance.Load(prefixForSize(size) + "btn_key_rmb") as Texture2D; }

		fontData fD = smallFontForSize(size);
		Texture2D basetex = virtualResources.Instance.Load(prefixForSize(size) + "btn_mouse_blank") as Texture2D;
		textData tD = new textData("[c]" + key);
		if (size > 1)
		{ tD.offset.y = 150; }
		else
		{ tD.offset.y = 38; }

		Texture2D fintex = textureText.writeString(tD, basetex, fD);
		fintex.Apply();

		return fintex;
	}

}
