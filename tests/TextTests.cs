using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TextTests
{
    static readonly Color grey = new Color32(64, 64, 64, 255);

    // Columns of the rows [top, bottom) (counted from the top) that hold a drawn pixel: (first, last).
    static (int, int) Drawn(Texture2D t, int top, int bottom)
    {
        int first = -1, last = -1;
        for (int x = 0; x < t.width; x++)
            for (int y = top; y < bottom; y++)
                if (t.GetPixel(x, t.height - 1 - y).a > 0) { if (first < 0) first = x; last = x; }
        return (first, last);
    }

    // A key cap is the blank with the label drawn on a copy; the cached blank stays blank.
    [Fact]
    public void KeyCapIsDrawnOnACopyOfTheBlank()
    {
        EngineHost.Reset();
        var blank = virtualResources.Instance.Load("ui_prefabs/assets/small_btn_key_blank") as Texture2D;
        Texture2D cap = keyToTexture.make("w");
        Assert.NotSame(blank, cap);
        Assert.Equal((blank.width, blank.height), (cap.width, cap.height));
        int drawn = 0;
        for (int x = 0; x < cap.width; x++)
            for (int y = 0; y < cap.height; y++)
            {
                Assert.Equal(grey, blank.GetPixel(x, y));
                if (cap.GetPixel(x, y) != grey) { Assert.Equal(Color.white, cap.GetPixel(x, y)); drawn++; }
            }
        Assert.True(drawn > 100, drawn + " pixels drawn");
    }

    // The control guide's texts and pad buttons are generated once into their tables.
    [Fact]
    public void PreGenerateFillsTheTables()
    {
        EngineHost.Reset();
        var g = generatedTextures.Instance;
        g.controlsText.Clear();
        g.xboxControls.Clear();
        g.preGenerate();
        Assert.Equal(26, g.controlsText.Count);
        Assert.Equal(8, g.xboxControls.Count);
        Texture2D reload = g.controlsText["reload_txt"];
        Assert.Equal((256, 64), (reload.width, reload.height));
        (int first, int last) = Drawn(reload, 0, 64);
        Assert.True(first > 128 && last > 240, first + ".." + last);
        Assert.Equal(new Color(1, 0x22 / 255f, 0x22 / 255f), reload.GetPixel(last, 64 - 1 - 30));
        Assert.Equal(64, g.xboxControls["drop_btn"].width);
    }

    // Lines split at \n, each with its own markup: left from offset.x, [c] centred right of it, [r] at the right edge.
    [Fact]
    public void LinesAreAlignedByTheirMarkup()
    {
        EngineHost.Reset();
        fontData font = fonts.get(fonts.type.STD30);
        Texture2D page = textureText.clearTex(200, 100);
        Texture2D tex = textureText.writeString(new textData("ab\n[c]ab\n[r][#FF0000]ab") { offset = new Vector2(20, 5) }, page, font);
        Assert.Equal(30, textureText.textHeight(font));
        Assert.Equal(20, Drawn(tex, 5, 35).Item1);
        (int first, int last) = Drawn(tex, 35, 65);
        Assert.InRange((first - 20) - (199 - last), -3, 3);
        (first, last) = Drawn(tex, 65, 95);
        Assert.InRange(last, 192, 199);
        Assert.Equal(Color.red, tex.GetPixel(last, 100 - 1 - 80));
        Assert.Equal((-1, -1), Drawn(page, 0, 100));
    }

    // The floor map darkens each shown room zone on a copy of the page.
    [Fact]
    public void MapDarkensTheRoomZones()
    {
        Game.Fresh();
        var room = new GameObject("room");
        var zone = new GameObject("RoomZone");
        zone.transform.parent = room.transform;
        zone.AddComponent<MeshCollider>().sharedMesh = new Mesh { bounds = new Bounds(new Vector3(2, 0, 1), new Vector3(4, 1, 2)) };
        var hidden = new GameObject("RoomZone hidden");
        hidden.transform.parent = room.transform;
        hidden.AddComponent<MeshCollider>().sharedMesh = new Mesh { bounds = new Bounds(new Vector3(50, 0, 50), new Vector3(4, 1, 2)) };
        hidden.AddComponent<zoneNotShownOnMapScript>();
        gameData.Instance.rooms = new List<GameObject> { room };
        var page = new Texture2D(200, 100, TextureFormat.RGBA32, false);
        for (int x = 0; x < 200; x++) for (int y = 0; y < 100; y++) page.SetPixel(x, y, Color.white);

        makeMapTexture.build(page);
        Texture2D map = generatedTextures.Instance.map;
        // The room is 4 by 2, 10 m in on a square of 22 m shown 100 px high: x 45..62, y 45..53.
        Assert.Equal(0.4f, map.GetPixel(45, 45).r, 4);
        Assert.Equal(0.9f, map.GetPixel(50, 49).g, 4);
        Assert.Equal(Color.white, map.GetPixel(63, 49));
        Assert.Equal(Color.white, map.GetPixel(20, 14));
        Assert.Equal(Color.white, page.GetPixel(50, 49));
    }
}
