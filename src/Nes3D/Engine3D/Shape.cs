using System.Collections.Generic;
using UnityEngine;

namespace Nes3D.Engine3D
{
    /// <summary>Tiles of a frame shown together as one 3D shape.</summary>
    public class Shape
    {
        public readonly List<Tile> tiles = new List<Tile>();
        /// <summary>The place index of the frame the tiles come from.</summary>
        public TileGrid tileGrid;
        public bool bg;
        /// <summary>Palette of the first tile: 0..3 background, 4..7 sprites.</summary>
        public int palIndex;
        public Pattern3D shape3D;

        public Shape()
        {
            Reset(null, false);
        }

        public Tile this[int i]
        {
            get { return tiles[i]; }
        }

        /// <summary>Empties the shape, with a new default Pattern3D.</summary>
        public void Reset(TileGrid tileGrid, bool bg)
        {
            tiles.Clear();
            this.tileGrid = tileGrid;
            this.bg = bg;
            shape3D = new Pattern3D { shape = this };
        }

        /// <summary>generateID: the tile becomes this shape's own (else it is only listed here).</summary>
        public void AddTile(Tile tile, bool generateID = true)
        {
            if (tiles.Count == 0)
                palIndex = tile.palIndex;
            tiles.Add(tile);
            if (generateID)
                tile.shape = this;
        }

        /// <summary>
        /// Stores the shape's tiles as a new pattern that later frames match, bound to shape3D.
        /// adapt: the stored Pattern3D takes shape3D's values, else the defaults of the layer
        /// settings. trackable: a form of a tracked object, which a camera tracker picks up by itself.
        /// </summary>
        public Pattern CreateAndBindNewPattern(bool adapt, bool trackable)
        {
            lock (Engine3D.locker)
            {
                var p = Pattern.FromShape(this);
                p.trackable = trackable;
                var s = adapt ? shape3D.StoredCopy(p) : new Pattern3D { pattern = p, layer = Converter.DefaultLayer(bg) };
                p.list.Add(s);
                Engine3D.Store(p);
                if (!adapt)
                    shape3D.CopyFrom(s);
                shape3D.pattern = p;
                shape3D.refPattern3D = s;
                return p;
            }
        }

        /// <summary>Pixel bounds in screen space (y down), end exclusive.</summary>
        public void Bounds(out int x0, out int y0, out int x1, out int y1)
        {
            x0 = y0 = int.MaxValue;
            x1 = y1 = int.MinValue;
            foreach (var t in tiles)
            {
                x0 = Mathf.Min(x0, t.x); y0 = Mathf.Min(y0, t.y);
                x1 = Mathf.Max(x1, t.x + 8); y1 = Mathf.Max(y1, t.y + 8);
            }
        }

        public Vector2 Center
        {
            get
            {
                Bounds(out int x0, out int y0, out int x1, out int y1);
                return new Vector2((x0 + x1) / 2f, (y0 + y1) / 2f);
            }
        }

        /// <summary>The tiles' pixels as palette indices, rows from the bottom.</summary>
        public TextureData MakeTexture()
        {
            if (tiles.Count == 0) return null;
            Bounds(out int x0, out int y0, out int x1, out int y1);
            var tex = new TextureData(x1 - x0, y1 - y0);
            foreach (var t in tiles)
                for (int py = 0; py < 8; py++)
                    for (int px = 0; px < 8; px++)
                    {
                        int c = t.Pixel(px, py);
                        if (c != 0)
                            tex.SetPixel(t.x - x0 + px, y1 - 1 - (t.y + py), c);
                    }
            return tex;
        }
    }
}
