using System.Collections.Generic;
using UnityEngine;

namespace Nes3D.Engine3D
{
    /// <summary>One converted frame: its tiles, the shapes they form, and its palette.</summary>
    public class Frame
    {
        public readonly List<Tile> tiles = new List<Tile>();
        public readonly TileGrid tileGrid = new TileGrid();
        public readonly List<Shape> shapes = new List<Shape>();
        /// <summary>What is shown and selected: each shape's Pattern3D copies, in scan order.</summary>
        public readonly List<Pattern3D> shape3Ds = new List<Pattern3D>();
        public readonly ColorPalette colorPalette = new ColorPalette();
        public int number;

        public void Clear()
        {
            tiles.Clear();
            tileGrid.Clear();
            shapes.Clear();
            shape3Ds.Clear();
        }
    }

    /// <summary>The frame's 32 palette entries, each an index into the NES master palette.</summary>
    public class ColorPalette
    {
        public readonly byte[] entries = new byte[32];

        static readonly int[] master = {
            0x666666, 0x002A88, 0x1412A7, 0x3B00A4, 0x5C007E, 0x6E0040, 0x6C0600, 0x561D00,
            0x333500, 0x0B4800, 0x005200, 0x004F08, 0x00404D, 0x000000, 0x000000, 0x000000,
            0xADADAD, 0x155FD9, 0x4240FF, 0x7527FE, 0xA01ACC, 0xB71E7B, 0xB53120, 0x994E00,
            0x6B6D00, 0x388700, 0x0C9300, 0x008F32, 0x007C8D, 0x000000, 0x000000, 0x000000,
            0xFFFEFF, 0x64B0FF, 0x9290FF, 0xC676FF, 0xF36AFF, 0xFE6ECC, 0xFE8170, 0xEA9E22,
            0xBCBE00, 0x88D800, 0x5CE430, 0x45E082, 0x48CDDE, 0x4F4F4F, 0x000000, 0x000000,
            0xFFFEFF, 0xC0DFFF, 0xD3D2FF, 0xE8C8FF, 0xFBC2FF, 0xFEC4EA, 0xFECCC5, 0xF7D8A5,
            0xE4E594, 0xCFEF96, 0xBDF4AB, 0xB3F3CC, 0xB5EBF2, 0xB8B8B8, 0x000000, 0x000000,
        };

        /// <summary>Entry i (0..31; palette p's colour c is entry p * 4 + c) as a colour.</summary>
        public Color32 ToColor(int i)
        {
            int c = master[entries[i & 31] & 63];
            return new Color32((byte)(c >> 16), (byte)(c >> 8), (byte)c, 255);
        }
    }

    /// <summary>The sameness of two tiles' pixels, whatever their place or palette.</summary>
    public readonly record struct TileKey(long low, long high, bool flipX, bool flipY);

    public class Tile
    {
        public readonly TileData data;
        public readonly TileKey key;
        /// <summary>Centre in scene space (y up).</summary>
        public readonly Vector3 Pos;
        /// <summary>The frame shape that owns the tile.</summary>
        public Shape shape;
        /// <summary>Place in the frame's scan order.</summary>
        internal int rank;

        public Tile(TileData d, int screenHeight)
        {
            data = d;
            key = new TileKey(d.low, d.high, d.flipX, d.flipY);
            Pos = new Vector3(d.x + 4, screenHeight - d.y - 4, 0);
        }

        public int x { get { return data.x; } }
        public int y { get { return data.y; } }
        public bool bg { get { return data.isBg; } }
        /// <summary>Background palettes 0..3, sprite palettes 4..7.</summary>
        public int palIndex { get { return bg ? data.palette & 3 : 4 | (data.palette & 3); } }

        /// <summary>Colour 0..3 of pixel (px, py), row py from the tile's top.</summary>
        public int Pixel(int px, int py)
        {
            if (data.flipX) px = 7 - px;
            if (data.flipY) py = 7 - py;
            int bit = py * 8 + 7 - px;
            return (int)((data.low >> bit) & 1) | (int)((data.high >> bit) & 1) << 1;
        }
    }

    /// <summary>A frame's tiles by place (pixel x, y and background or sprite).</summary>
    public class TileGrid
    {
        readonly Dictionary<(int, int, bool), Tile> cells = new Dictionary<(int, int, bool), Tile>();

        public Tile this[int x, int y, bool bg]
        {
            get { return cells.TryGetValue((x, y, bg), out var t) ? t : null; }
        }

        public void Add(Tile t) { cells.TryAdd((t.x, t.y, t.bg), t); }

        public void Clear() { cells.Clear(); }
    }
}
