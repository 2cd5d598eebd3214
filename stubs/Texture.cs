// Stand-in for the game engine's textures, text assets and Resources (not the engine itself): Texture2D is a
// real pixel buffer that nothing draws; Resources.Load reads Assets/Resources/<path>.<ext> from disk.
using System;
using System.IO;
using System.IO.Compression;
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
    }

    // Loads Path.Combine(Application.dataPath, "Resources", path + ext) afresh on every call (nothing cached):
    // the engine's text-asset extensions give a TextAsset, .png a Texture2D of the image's size (read from its
    // IHDR header) holding its pixels when they are 8-bit grey, grey-alpha, RGB or RGBA without interlacing, or
    // else blank; the asset's name is the file name without extension. Nothing there (prefabs, scenes): null.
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
                var tex = new Texture2D(width, height, TextureFormat.RGBA32, false) { name = name };
                int channels = b[25] switch { 0 => 1, 2 => 3, 4 => 2, 6 => 4, _ => 0 };
                if (b[24] == 8 && channels > 0 && b[28] == 0) DecodePixels(b, tex, channels);
                return tex;
            }
            return null;
        }

        // The IDAT chunks' zlib data, unfiltered (filter types 0-4) row by row; PNG rows run from the top.
        static void DecodePixels(byte[] b, Texture2D tex, int channels)
        {
            var idat = new MemoryStream();
            for (int at = 8; at + 8 <= b.Length;)
            {
                int len = (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
                if (Encoding.ASCII.GetString(b, at + 4, 4) == "IDAT") idat.Write(b, at + 8, len);
                at += 12 + len;
            }
            idat.Position = 0;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            byte[] d = raw.ToArray();
            int stride = tex.width * channels;
            var prev = new byte[stride];
            for (int y = 0; y < tex.height; y++)
            {
                var row = new byte[stride];
                int filter = d[y * (stride + 1)];
                for (int i = 0; i < stride; i++)
                {
                    int x = d[y * (stride + 1) + 1 + i], a = i >= channels ? row[i - channels] : 0, up = prev[i];
                    int c = i >= channels ? prev[i - channels] : 0;
                    int p = a + up - c, pa = Math.Abs(p - a), pb = Math.Abs(p - up), pc = Math.Abs(p - c);
                    int pred = filter switch
                    {
                        1 => a, 2 => up, 3 => (a + up) / 2,
                        4 => pa <= pb && pa <= pc ? a : pb <= pc ? up : c,
                        _ => 0
                    };
                    row[i] = (byte)(x + pred);
                }
                for (int px = 0; px < tex.width; px++)
                {
                    int o = px * channels;
                    float g = row[o] / 255f;
                    Color col = channels switch
                    {
                        1 => new Color(g, g, g, 1),
                        2 => new Color(g, g, g, row[o + 1] / 255f),
                        3 => new Color(g, row[o + 1] / 255f, row[o + 2] / 255f, 1),
                        _ => new Color(g, row[o + 1] / 255f, row[o + 2] / 255f, row[o + 3] / 255f)
                    };
                    tex.SetPixel(px, tex.height - 1 - y, col);
                }
                prev = row;
            }
        }
    }
}
