/*
 * Draws a top-down map of the level onto a copy of a blank page and stores it as
 * generatedTextures.Instance.map. It collects the x/z bounds of each mesh collider on transforms
 * whose name starts with "RoomZone" and that lack zoneNotShownOnMapScript. It grows one enclosing
 * rectangle around these bounds and fits it into a padded, centred square. It then darkens each
 * room's pixel rectangle, more strongly along the room's edge.
 */
using UnityEngine;
using System.Collections.Generic;

public class makeMapTexture
{
    public makeMapTexture()
    { }

    public static void build(Texture2D blankpage)
    {
        Texture2D mapTexture = textureText.clearTex(blankpage.width,blankpage.height,blankpage);
        List<Rect> boundsCollection = new List<Rect>();

        // The enclosing rectangle starts at the origin with zero size, so it always includes (0,0)
        // even when every room lies elsewhere.
        Rect outerBounds = new Rect(0, 0, 0, 0);
        foreach (GameObject g in gameData.Instance.rooms)
        {
            Transform[] zonesList = g.GetComponentsInChildren<Transform>();
            foreach (Transform t in zonesList)
            {
                // An IndexOf result of 0 means the name begins with "RoomZone".
                if (t.gameObject.name.IndexOf("RoomZone") == 0 && !t.gameObject.GetComponent<zoneNotShownOnMapScript>())
                {

                    MeshCollider script = t.gameObject.GetComponent<MeshCollider>();
                    if (script)
                    {
                        float x = script.bounds.min.x;
                        // World z is used as the map's vertical axis.
                        float y = script.bounds.min.z;
                        float width = script.bounds.max.x - x;
                        float height = script.bounds.max.z - y;

                        // Extending to the left keeps the right edge fixed by adding the shift to
                        // the width; the two later checks grow the far edges.
                        if (x < outerBounds.x)
                        {
                            outerBounds.width += outerBounds.x - x;
                            outerBounds.x = x;
                        }
                        if (y < outerBounds.y)
                        {
                            outerBounds.height += outerBounds.y - y;
                            outerBounds.y = y;
                        }

                        if (x + width > outerBounds.x + outerBounds.width)
                        {
                            outerBounds.width = x + width - outerBounds.x;
                        }
                        if (y + height > outerBounds.y + outerBounds.height)
                        {
                            outerBounds.height = y + height - outerBounds.y;
                        }
                        boundsCollection.Add(new Rect(x, y, width, height));
                    }
                } 
            }
        }
        float padding = 10f; //world units, scaled with the map
        float originalAspect =  (float)blankpage.width / (float)blankpage.height;

        // The borders centre the shorter side, comparing the height with the width divided by the
        // page aspect. With aspect 1, width 100 and height 60: leftBorder = 10 and topBorder = 10
        // + 20 = 30.
        float leftBorder = padding + Mathf.Max(0,outerBounds.height - outerBounds.width/originalAspect) / 2f;
        float topBorder = padding + Mathf.Max(0,outerBounds.width/originalAspect - outerBounds.height) / 2f;

        // The map area becomes a square whose side is the larger of the scaled width and the
        // height, plus padding on both sides; 100 and 60 give a side of 120.
        outerBounds.width = Mathf.Max(outerBounds.width/originalAspect + padding*2, outerBounds.height + padding*2);
        outerBounds.height = outerBounds.width;

        // The page height is the pixel scale for both axes. In the example above, a room starting
        // at the left edge maps to pixelX = floor(10 / 120 * 512) = 42 on a 512-high page.
        float textureSize = blankpage.height;

        foreach (Rect r in boundsCollection)
        {
            // The borders are in world units, so they are scaled with the room.
            int pixelX = Mathf.FloorToInt((leftBorder + r.x - outerBounds.x)/outerBounds.width*textureSize);
            int pixelWidth = Mathf.FloorToInt(r.width/outerBounds.width*textureSize);
            
            int pixelY = Mathf.FloorToInt((topBorder + r.y - outerBounds.y)/outerBounds.height*textureSize);
            int pixelHeight = Mathf.FloorToInt(r.height/outerBounds.height*textureSize);

            for (int cc = pixelX; cc < pixelX+pixelWidth; cc++)
            {
                for (int dc = pixelY; dc < pixelY+pixelHeight; dc++)
                {
                    Color oldColor = mapTexture.GetPixel(cc, dc );
                    // Edge pixels are blended 60% toward black and inner pixels 10%, on top of
                    // whatever is already there, so overlapping rooms come out darker.
                    if (dc == pixelY || cc == pixelX || dc == pixelY + pixelHeight - 1 || cc == pixelX+pixelWidth - 1)
                    {
                        mapTexture.SetPixel(cc, dc, Color.Lerp(oldColor, new Color(0.0f,0.0f,0.0f,1.0f),0.6f));
                    }
                    else
                    {
                        mapTexture.SetPixel(cc, dc, Color.Lerp(oldColor, new Color(0.0f,0.0f,0.0f,1.0f),0.1f));
                    }
                        
                }
            }
        }
        

        // Apply uploads the SetPixel changes; until it runs, the texture does not show them.
        mapTexture.Apply(); 

        generatedTextures.Instance.map = mapTexture;     
    }
}
