using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A bitmap font: an atlas texture and its metrics. The metrics text holds the line height in pixels
/// on its first line, then one line per glyph: the character itself, a space, then the glyph's
/// rectangle in the atlas (x y width height, from the atlas's top-left), its offset from the pen
/// position at the top of the line (x y) and its advance, all in pixels and separated by spaces.
/// </summary>
public class fontData
{
	public class glyph
	{
		public int x, y, width, height, offsetX, offsetY, advance;
	}

	public int lineHeight;
	public Dictionary<char, glyph> glyphs;
	public Texture2D texture;

	public fontData(TextAsset metrics, Texture2D texture)
	{
		this.texture = texture;
		glyphs = new Dictionary<char, glyph>();
		string[] lines = metrics.text.Split('\n');
		lineHeight = int.Parse(lines[0]);
		for (int i = 1; i < lines.Length; i++)
		{
			// The character comes first and may itself be a space, so the numbers start at index 2.
			if (lines[i].Length < 3)
			{ continue; }
			string[] n = lines[i].Substring(2).Split(' ');
			glyph g = new glyph();
			g.x = int.Parse(n[0]);
			g.y = int.Parse(n[1]);
			g.width = int.Parse(n[2]);
			g.height = int.Parse(n[3]);
			g.offsetX = int.Parse(n[4]);
			g.offsetY = int.Parse(n[5]);
			g.advance = int.Parse(n[6]);
			glyphs[lines[i][0]] = g;
		}
	}
}
