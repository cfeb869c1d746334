using ProtoBuf;
using UnityEngine;

namespace Nes3D.Engine3D
{
    /// <summary>
    /// A shape's texture, rows from the bottom. Format Palette holds indices 0..3 into the shape's
    /// palette, Direct holds colours as Color2Int; 0 is an empty pixel in both.
    /// </summary>
    [ProtoContract]
    public class TextureData
    {
        public enum Format
        {
            Palette,
            Direct
        }

        [ProtoMember(1, IsRequired = true)] public int w;
        [ProtoMember(2, IsRequired = true)] public int h;
        [ProtoMember(3, IsRequired = true)] public Format format;
        [ProtoMember(4, OverwriteList = true)] int[] pixels = new int[0];

        public TextureData() { }

        public TextureData(int w, int h)
        {
            this.w = w;
            this.h = h;
            pixels = new int[w * h];
        }

        /// <summary>The size of a whole screen, the largest a shape can be.</summary>
        public static TextureData CreateBig()
        {
            return new TextureData(256, 240);
        }

        /// <summary>0 outside the texture.</summary>
        public int GetPixel(int x, int y)
        {
            return x >= 0 && y >= 0 && x < w && y < h ? pixels[y * w + x] : 0;
        }

        /// <summary>Ignored outside the texture.</summary>
        public void SetPixel(int x, int y, int c)
        {
            if (x >= 0 && y >= 0 && x < w && y < h)
                pixels[y * w + x] = c;
        }

        public void CloneFrom(TextureData src)
        {
            w = src.w;
            h = src.h;
            format = src.format;
            pixels = (int[])src.pixels.Clone();
        }

        /// <summary>Pastes src with its lower-left corner at (x, y).</summary>
        public void SetRect(TextureData src, int x, int y)
        {
            for (int j = 0; j < src.h; j++)
                for (int i = 0; i < src.w; i++)
                    SetPixel(x + i, y + j, src.GetPixel(i, j));
        }

        /// <summary>Same format and src fits inside.</summary>
        public bool CanCopyFrom(TextureData src)
        {
            return src.format == format && src.w <= w && src.h <= h;
        }

        /// <summary>Turns palette indices into the online frame's colours of palette palIndex.</summary>
        public void ToDirectFormat(int palIndex)
        {
            if (format == Format.Direct) return;
            for (int i = 0; i < pixels.Length; i++)
                if (pixels[i] != 0)
                    pixels[i] = Color2Int(FrameManager.Ins.OnlineFrame.colorPalette.ToColor(pixels[i] + palIndex * 4));
            format = Format.Direct;
        }

        public Texture2D ToTexture(int palIndex, byte alpha)
        {
            var t = new Texture2D(w, h);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int v = pixels[y * w + x];
                    if (v == 0) { t.SetPixel(x, y, new Color(0, 0, 0, 0)); continue; }
                    Color32 c = format == Format.Palette ? FrameManager.Ins.OnlineFrame.colorPalette.ToColor(v + palIndex * 4) : Int2Color(v);
                    c.a = alpha;
                    t.SetPixel(x, y, c);
                }
            return t;
        }

        /// <summary>0xAARRGGBB.</summary>
        public static Color32 Int2Color(int c)
        {
            return new Color32((byte)(c >> 16), (byte)(c >> 8), (byte)c, (byte)(c >> 24));
        }

        public static int Color2Int(Color32 c)
        {
            return c.a << 24 | c.r << 16 | c.g << 8 | c.b;
        }
    }
}
