// Stand-in for the game engine's textures, text assets and Resources (not the engine itself): Texture2D is a
// real pixel buffer that nothing draws; Resources.Load reads Assets/Resources/<path>.<ext> from disk.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

    // The engine's default wrap mode, Repeat, is the value 0 (not named here: no caller uses it).
    public enum TextureWrapMode { Clamp = 1 }

    public class Texture : Object
    {
        private protected int w, h;
        private protected Texture() { }
        public int width => w;
        public int height => h;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    // Pixels are rows from the bottom (y = 0) up. Get/SetPixel clamp the coordinates into the texture.
    // A new texture is fully transparent; Apply has nothing to upload.
    public class Texture2D : Texture
    {
        internal readonly TextureFormat format;
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            w = Math.Max(0, width); h = Math.Max(0, height);
            this.format = format;
            pixels = new Color[w * h];
            name = "";
        }

        public Color GetPixel(int x, int y) => pixels.Length == 0 ? new Color(0, 0, 0, 0) : pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color)
        {
            if (pixels.Length > 0) pixels[Index(x, y)] = color;
        }
        public void Apply() { }

        int Index(int x, int y) => Math.Min(Math.Max(y, 0), h - 1) * w + Math.Min(Math.Max(x, 0), w - 1);
    }

    public class RenderTexture : Texture
    {
        internal readonly int depth;
        internal bool created;
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; name = ""; }
        public bool Create() { created = true; return true; }
        public void Release() { created = false; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data, string name) { this.data = data; this.name = name; }
        public string text
        {
            get
            {
                using (var r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return r.ReadToEnd();
            }
        }
        public byte[] bytes => (byte[])data.Clone();
    }

    // Loads Path.Combine(Application.dataPath, "Resources", path + ext) afresh on every call (nothing cached):
    // the engine's text-asset extensions give a TextAsset, .png a blank Texture2D of the image's size (read from
    // its IHDR header); the asset's name is the file name without extension. Nothing there (prefabs, scenes): null.
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".xml", ".bytes", ".json", ".fnt", ".csv", ".yaml", ".html", ".htm" };

        public static Object Load(string path)
        {
            string dataPath = Application.dataPath;
            if (string.IsNullOrEmpty(dataPath) || string.IsNullOrEmpty(path)) return null;
            string basePath = Path.Combine(dataPath, "Resources", path);
            string name = Path.GetFileName(path);
            foreach (var ext in textExtensions)
                if (File.Exists(basePath + ext)) return new TextAsset(File.ReadAllBytes(basePath + ext), name);
            if (File.Exists(basePath + ".png"))
            {
                byte[] b = File.ReadAllBytes(basePath + ".png");
                if (b.Length < 24 || b[0] != 0x89 || b[1] != (byte)'P' || b[2] != (byte)'N' || b[3] != (byte)'G'
                    || Encoding.ASCII.GetString(b, 12, 4) != "IHDR") return null;
                int width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                int height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                return new Texture2D(width, height, TextureFormat.RGBA32, false) { name = name };
            }
            return null;
        }
    }
}
