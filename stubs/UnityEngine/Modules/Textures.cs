// Stand-in for Unity's Sprite, Texture, Texture2D, RenderTexture, Font and Gizmos: plain; textures hold real pixels (a render texture gets only its camera's clear colour, as nothing is drawn here).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, DefaultHDR = 9 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] m_Pixels;
        private static Texture2D s_Black;

        /// <summary>
        /// The mipChain flag is ignored and only one level of pixels is kept, so SetPixels ignores
        /// its miplevel too.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            base.width = width;
            base.height = height;
            format = textureFormat;
            m_Pixels = new Color[Math.Max(0, width * height)];
        }

        public TextureFormat format { get; }

        /// <summary>A 4x4 black texture, shared.</summary>
        public static Texture2D blackTexture
        {
            get
            {
                if (s_Black == null)
                {
                    s_Black = new Texture2D(4, 4, TextureFormat.RGBA32, false);
                    for (int i = 0; i < s_Black.m_Pixels.Length; i++) s_Black.m_Pixels[i] = Color.black;
                }
                return s_Black;
            }
        }

        internal Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0) return new Color(0f, 0f, 0f, 0f);
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return m_Pixels[y * width + x];
        }

        internal void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            m_Pixels[y * width + x] = color;
        }

        /// <summary>Bilinear sample at normalized (u, v), clamped at the edges.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(fx), y0 = Mathf.FloorToInt(fy);
            float tx = fx - x0, ty = fy - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(a, b, ty);
        }

        public void SetPixels(Color[] colors, int miplevel = 0)
        {
            Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length));
        }

        public Color32[] GetPixels32()
        {
            var r = new Color32[m_Pixels.Length];
            for (int i = 0; i < r.Length; i++) r[i] = m_Pixels[i];
            return r;
        }

        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < Math.Min(colors.Length, m_Pixels.Length); i++) m_Pixels[i] = colors[i];
        }

        /// <summary>Copies a block from the active render texture (its pixels, blank as nothing is drawn).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    SetPixel(destX + x, destY + y, rt != null ? rt.GetPixel(sx + x, sy + y) : new Color(0f, 0f, 0f, 0f));
        }

        /// <summary>
        /// Does nothing, because the pixel methods here read and write the array directly; in Unity
        /// this call uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>Encodes the pixels as a real PNG file (8-bit RGBA).</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = m_Pixels[y * width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, width); WriteBE(ihdr, 4, height);
            ihdr[8] = 8; ihdr[9] = 6;
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", z.ToArray());
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void WriteBE(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; WriteBE(len, 0, data.Length); s.Write(len);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body);
            uint crc = 0xFFFFFFFFu;
            foreach (byte bt in body)
            {
                crc ^= bt;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4]; WriteBE(c, 0, (int)(crc ^ 0xFFFFFFFFu)); s.Write(c);
        }
    }

    public class RenderTexture : Texture
    {
        private Color[] m_Pixels;

        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default) { }
        /// <summary>
        /// The depth, format and readWrite arguments are ignored, and no pixels exist until Create
        /// is called.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            base.width = width;
            base.height = height;
        }

        public static RenderTexture active { get; set; }
        /// <summary>
        /// Create only allocates the pixel array, and it keeps an array that already exists. After
        /// Release, GetPixel gives transparent black.
        /// </summary>
        public bool Create() { m_Pixels ??= new Color[Math.Max(0, width * height)]; return true; }
        public void Release() { m_Pixels = null; }

        internal void Fill(Color c) { for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = c; }

        internal Color GetPixel(int x, int y)
        {
            if (m_Pixels == null || x < 0 || y < 0 || x >= width || y >= height) return new Color(0f, 0f, 0f, 0f);
            return m_Pixels[y * width + x];
        }
    }

    /// <summary>Blank art: a sprite with no pixels.</summary>
    public sealed class Sprite : Object
    {
        internal Rect rect;
        internal float pixelsPerUnit = 100f;
    }

    public sealed class Font : Object { }

    /// <summary>Editor gizmos: the colour is held, nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>A sprite atlas with blank art: each sprite asked for by name is a blank sprite of that name, the same one each time.</summary>
    public class SpriteAtlas : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, Sprite> m_Sprites = new System.Collections.Generic.Dictionary<string, Sprite>();

        /// <summary>
        /// Unity returns a new clone on each call and null for a name the atlas lacks. Here any
        /// non-null name gives the same blank sprite every time.
        /// </summary>
        public Sprite GetSprite(string name)
        {
            if (name == null) return null;
            if (!m_Sprites.TryGetValue(name, out var s))
            {
                s = new Sprite { name = name };
                m_Sprites[name] = s;
            }
            return s;
        }
    }
}
