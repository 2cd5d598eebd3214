/*
 * Holds one book's page textures and cover settings, and builds its cover textures on first use.
 * The cover and backcover getters return the plain cover texture when nothing needs changing.
 * Otherwise they generate a tinted or lettered texture once and store it in the shared
 * generatedTextures.Instance.books dictionary under bookID plus a suffix. Later calls return that
 * cached texture, so books sharing a bookID share the same generated covers.
 */
using UnityEngine;

public class bookDataScript : MonoBehaviour
{
    public Texture page1;
    public Texture page2;
    public Texture coverTexture;
    public Color coverTint;

    public string coverText;
    public fonts.type coverFont;

    public string bookID;
    public bool isMap;

    public Texture page_1 { get { return page1; } }
    /// <summary>
    /// When isMap is set, the second page shows the shared map texture instead of page2, so it
    /// reflects whatever generatedTextures.Instance.map holds at the time it is read.
    /// </summary>
    public Texture page_2 { get { return isMap? generatedTextures.Instance.map : page2; } }

    public Texture backcover
    {
        
        get
        {
            // Only a non-white tint needs a generated back cover; with white, the source texture
            // is returned as is.
            if (coverTint != Color.white)
            {
                if (!generatedTextures.Instance.books.ContainsKey(bookID+"backcover"))
                {
                    Texture2D newTexture = textureText.clearTex(coverTexture.width,coverTexture.height,coverTexture as Texture2D);
                    // The tint covers the strip from x = 40 to the right edge over the full
                    // height; for a 512-wide texture that is a width of 472 starting at 40.
                    newTexture = textureText.tintArea(newTexture, coverTint, 40,0,newTexture.width-40,newTexture.height);
                    newTexture.Apply();
                    generatedTextures.Instance.books.Add(bookID+"backcover",newTexture);
                }

                return generatedTextures.Instance.books[bookID+"backcover"];
            }
            else
            {
                return coverTexture;
            }
        }
    }

    public Texture cover
    {
        get
        {
            // A front cover is generated when there is cover text or a non-white tint; either one
            // alone is enough.
            if (coverText.Length>0 || coverTint != Color.white)
            {
                if (!generatedTextures.Instance.books.ContainsKey(bookID+"frontcover"))
                {
                    Texture2D newTexture;
                    if (coverTint != Color.white)
                    {
                    
                        newTexture = textureText.clearTex(coverTexture.width,coverTexture.height, coverTexture as Texture2D);
                        newTexture = textureText.tintArea(newTexture,coverTint,40,0,newTexture.width-40,newTexture.height);
                    }
                    else
                    {
                        // Without a tint, no tinted copy is made: the text is written onto a copy
                        // of the source texture by writeString.
                        newTexture = coverTexture as Texture2D;
                    }

                    if(coverText.Length>0)
                    newTexture = textureText.writeString(new textData(coverText.Replace("\\n","\n")) { offset=new Vector2(90,0) }, newTexture, fonts.get(coverFont) );
                    newTexture.Apply();
                    generatedTextures.Instance.books.Add(bookID+"frontcover",newTexture);
                }

                return generatedTextures.Instance.books[bookID+"frontcover"];
            }
            else
            {
                return coverTexture;
            }
        }
    }
}
