using UnityEngine;

/// <summary>
/// Draws text and tints into textures. Every method returns a new texture, or the one it was given,
/// without calling Apply: the caller does that.
/// </summary>
public static class textureText
{
	/// <summary>
	/// A new w x h texture, fully transparent, or holding a copy of source's pixels.
	/// </summary>
	public static Texture2D clearTex(int w, int h, Texture2D source = null)
	{
		Texture2D tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
		for (int x = 0; x < w; x++)
		{
			for (int y = 0; y < h; y++)
			{
				tex.SetPixel(x, y, source != null ? source.GetPixel(x, y) : Color.clear);
			}
		}
		return tex;
	}

	/// <summary>
	/// Multiplies the pixels of the rectangle (in the texture's own pixel coordinates) by tint, in place.
	/// </summary>
	public static Texture2D tintArea(Texture2D tex, Color tint, int x, int y, int w, int h)
	{
		for (int i = x; i < x + w; i++)
		{
			for (int j = y; j < y + h; j++)
			{
				tex.SetPixel(i, j, tex.GetPixel(i, j) * tint);
			}
		}
		return tex;
	}

	/// <summary>
	/// Draws the text on a copy of target, which stays unchanged, and returns the copy. Lines go down
	/// from offset, one line height plus spacing.y apart; a left-aligned line starts at offset.x, a
	/// centred one is centred between offset.x and the right edge, a right-aligned one ends at the
	/// right edge. Glyphs are the atlas's pixels times the line's colour, blended over what is there.
	/// </summary>
	public static Texture2D writeString(textData t, Texture2D target, fontData f)
	{
		Texture2D tex = clearTex(target.width, target.height, target);
		int top = Mathf.FloorToInt(t.offset.y);
		foreach (string text in t.text.Split('\n'))
		{
			string line = text;
			bool centre = false, right = false;
			Color colour = Color.white;
			while (true)
			{
				if (line.StartsWith("[c]"))
				{ centre = true; line = line.Substring(3); }
				else if (line.StartsWith("[r]"))
				{ right = true; line = line.Substring(3); }
				else if (line.StartsWith("[#") && line.Length >= 9 && line[8] == ']')
				{
					int rgb = System.Convert.ToInt32(line.Substring(2, 6), 16);
					colour = new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
					line = line.Substring(9);
				}
				else
				{ break; }
			}

			float width = 0;
			foreach (char c in line)
			{
				if (f.glyphs.ContainsKey(c))
				{ width += f.glyphs[c].advance + t.spacing.x; }
			}
			if (width > 0)
			{ width -= t.spacing.x; }

			float left = t.offset.x;
			if (centre)
			{ left += (tex.width - t.offset.x - width) / 2f; }
			if (right)
			{ left = tex.width - width; }

			int pen = Mathf.FloorToInt(left);
			foreach (char c in line)
			{
				if (!f.glyphs.ContainsKey(c))
				{ continue; }
				fontData.glyph g = f.glyphs[c];
				for (int gx = 0; gx < g.width; gx++)
				{
					for (int gy = 0; gy < g.height; gy++)
					{
						int x = pen + g.offsetX + gx;
						// Rows count from the top here, but from the bottom in textures.
						int y = tex.height - 1 - (top + g.offsetY + gy);
						if (x < 0 || x >= tex.width || y < 0 || y >= tex.height)
						{ continue; }
						Color src = f.texture.GetPixel(g.x + gx, f.texture.height - 1 - (g.y + gy)) * colour;
						Color dst = tex.GetPixel(x, y);
						float a = src.a + dst.a * (1 - src.a);
						if (a > 0)
						{
							tex.SetPixel(x, y, new Color(
								(src.r * src.a + dst.r * dst.a * (1 - src.a)) / a,
								(src.g * src.a + dst.g * dst.a * (1 - src.a)) / a,
								(src.b * src.a + dst.b * dst.a * (1 - src.a)) / a, a));
						}
					}
				}
				pen += Mathf.FloorToInt(g.advance + t.spacing.x);
			}
			top += f.lineHeight + Mathf.FloorToInt(t.spacing.y);
		}
		return tex;
	}

	public static int textHeight(fontData f)
	{
		return f.lineHeight;
	}
}
