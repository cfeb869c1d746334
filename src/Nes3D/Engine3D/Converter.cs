using System;
using System.Collections.Generic;

namespace Nes3D.Engine3D
{
    /// <summary>
    /// Turns each core frame into FrameManager's offline frame (engine thread). First every stored
    /// pattern is looked for, the biggest first, at each tile its anchor's pixels match; then the
    /// tiles left are grouped, seeded in the scan order of the ScanDirection setting (which also
    /// orders the frame's shapes):
    /// background tiles with their grid neighbours, sprites with sprites within SpriteTolerance
    /// pixels, both only with the same palette when SamePalette is set. Each such group gets a
    /// default Pattern3D on the layer the Layer settings give.
    /// </summary>
    public static class Converter
    {
        static readonly List<Tile> order = new List<Tile>();
        static readonly List<Tile> sprites = new List<Tile>();
        static readonly List<Tile> found = new List<Tile>();
        static readonly Queue<Tile> queue = new Queue<Tile>();
        static readonly Dictionary<TileKey, List<Pattern>> anchors = new Dictionary<TileKey, List<Pattern>>();

        public static void RenderVideoCallback(TileData[] data, int count, byte[] palette)
        {
            var fm = FrameManager.Ins;
            var frame = fm.OfflineFrame;
            frame.Clear();
            Array.Copy(palette, frame.colorPalette.entries, Math.Min(palette.Length, 32));
            for (int i = 0; i < Math.Min(count, data.Length); i++)
            {
                if (data[i].hidden || data[i].IsEmpty()) continue;
                var t = new Tile(data[i], fm.info.height);
                frame.tiles.Add(t);
                frame.tileGrid.Add(t);
            }
            var set = SettingManager.Ins;
            order.Clear();
            order.AddRange(frame.tiles);
            // Patterns are looked for row by row from the top: a pattern's anchor, its top-left
            // tile, then comes before any other of its tiles, so it is tried before a smaller
            // pattern inside it.
            order.Sort((a, b) => ScanKey(a, 0).CompareTo(ScanKey(b, 0)));

            lock (Engine3D.locker)
            {
                anchors.Clear();
                foreach (var p in Engine3D.patterns)
                {
                    if (p.tiles.Count == 0) continue;
                    if (!anchors.TryGetValue(p.tiles[0].key, out var list))
                        anchors[p.tiles[0].key] = list = new List<Pattern>();
                    list.Add(p);
                }
                foreach (var list in anchors.Values)
                    list.Sort((a, b) => b.tiles.Count.CompareTo(a.tiles.Count));

                foreach (var t in order)
                    if (t.shape == null && anchors.TryGetValue(t.key, out var list))
                        foreach (var p in list)
                            if (p.bg == t.bg && Match(p, t, frame.tileGrid))
                            {
                                var s = NewShape(frame, t.bg);
                                foreach (var q in found) s.AddTile(q);
                                s.shape3D.pattern = p;
                                break;
                            }
                int dir = set.ScanDirection;
                if (dir != 0)
                    order.Sort((a, b) => ScanKey(a, dir).CompareTo(ScanKey(b, dir)));
                sprites.Clear();
                for (int i = 0; i < order.Count; i++)
                {
                    order[i].rank = i;
                    if (!order[i].bg) sprites.Add(order[i]);
                }
                foreach (var t in order)
                    if (t.shape == null)
                        Group(NewShape(frame, t.bg), t, set.SamePalette, set.SpriteTolerance);

                frame.shapes.Sort((a, b) => Rank(a).CompareTo(Rank(b)));
                foreach (var s in frame.shapes)
                {
                    var p = s.shape3D.Stored;
                    if (p == null)
                    {
                        s.shape3D.layer = DefaultLayer(s.bg);
                        frame.shape3Ds.Add(s.shape3D);
                        continue;
                    }
                    for (int i = 0; i < p.list.Count; i++)
                    {
                        var c = i == 0 ? s.shape3D : new Pattern3D { shape = s, pattern = p };
                        c.CopyFrom(p.list[i]);
                        c.refPattern3D = p.list[i];
                        frame.shape3Ds.Add(c);
                    }
                }
            }
        }

        /// <summary>Layer of a shape no stored pattern places.</summary>
        public static ZLayer DefaultLayer(bool bg)
        {
            var l = SettingManager.Ins.Layer;
            return l.Auto ? (bg ? ZLayer.Background : ZLayer.Sprite) : l.DefLayer;
        }

        /// <summary>0 rows from the top, 1 columns from the left, 2 rows from the bottom, 3 columns from the right.</summary>
        static (int, int, int) ScanKey(Tile t, int dir)
        {
            int b = t.bg ? 0 : 1;
            switch (dir)
            {
                case 1: return (t.x, t.y, b);
                case 2: return (-t.y, t.x, b);
                case 3: return (-t.x, t.y, b);
                default: return (t.y, t.x, b);
            }
        }

        static int Rank(Shape s)
        {
            int r = int.MaxValue;
            foreach (var t in s.tiles) r = Math.Min(r, t.rank);
            return r;
        }

        static Shape NewShape(Frame frame, bool bg)
        {
            var s = new Shape { tileGrid = frame.tileGrid, bg = bg };
            frame.shapes.Add(s);
            return s;
        }

        /// <summary>Whether p's tiles are all in the frame, free, placed from anchor a; they go to found.</summary>
        static bool Match(Pattern p, Tile a, TileGrid grid)
        {
            found.Clear();
            foreach (var c in p.tiles)
            {
                var q = grid[a.x + c.dx, a.y + c.dy, p.bg];
                if (q == null || q.shape != null || q.key != c.key || found.Contains(q)) return false;
                found.Add(q);
            }
            return true;
        }

        /// <summary>Adds seed and every free tile joined to it, breadth first.</summary>
        static void Group(Shape s, Tile seed, bool samePalette, int tolerance)
        {
            s.AddTile(seed);
            queue.Clear();
            queue.Enqueue(seed);
            while (queue.Count > 0)
            {
                var t = queue.Dequeue();
                if (t.bg)
                {
                    Join(s, t, s.tileGrid[t.x - 8, t.y, true], samePalette);
                    Join(s, t, s.tileGrid[t.x + 8, t.y, true], samePalette);
                    Join(s, t, s.tileGrid[t.x, t.y - 8, true], samePalette);
                    Join(s, t, s.tileGrid[t.x, t.y + 8, true], samePalette);
                }
                else
                    foreach (var q in sprites)
                        if (Math.Abs(q.x - t.x) <= 8 + tolerance && Math.Abs(q.y - t.y) <= 8 + tolerance)
                            Join(s, t, q, samePalette);
            }
        }

        static void Join(Shape s, Tile t, Tile q, bool samePalette)
        {
            if (q == null || q.shape != null || samePalette && q.palIndex != t.palIndex) return;
            s.AddTile(q);
            queue.Enqueue(q);
        }
    }
}
