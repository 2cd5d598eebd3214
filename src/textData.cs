using UnityEngine;

/// <summary>
/// Text to draw into a texture. Lines are split by \n and each line may start with its own markup:
/// [c] centres it, [r] aligns it right, [#RRGGBB] colours it (white otherwise). offset is in pixels
/// from the top-left of the texture; spacing.x is extra pixels between characters and spacing.y
/// extra pixels between lines.
/// </summary>
public class textData
{
	public string text;
	public Vector2 offset;
	public Vector2 spacing;

	public textData(string text)
	{
		this.text = text;
	}
}
