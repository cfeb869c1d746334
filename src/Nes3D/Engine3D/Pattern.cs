using System.Collections.Generic;
using ProtoBuf;

namespace Nes3D.Engine3D
{
    /// <summary>
    /// A stored shape form: its tiles' pixels and places relative to the top-left tile (the anchor),
    /// and the Pattern3Ds shown wherever a frame holds it (more than one after Clone).
    /// </summary>
    [ProtoContract]
    public class Pattern
    {
        [ProtoContract]
        public class Cell
        {
            [ProtoMember(1, IsRequired = true)] public int dx;
            [ProtoMember(2, IsRequired = true)] public int dy;
            [ProtoMember(3, IsRequired = true)] public long low;
            [ProtoMember(4, IsRequired = true)] public long high;
            [ProtoMember(5, IsRequired = true)] public bool flipX;
            [ProtoMember(6, IsRequired = true)] public bool flipY;

            public TileKey key { get { return new TileKey(low, high, flipX, flipY); } }
        }

        [ProtoMember(1, IsRequired = true)] public bool bg;
        [ProtoMember(2, IsRequired = true)] public bool trackable;
        [ProtoMember(3, OverwriteList = true)] public List<Cell> tiles = new List<Cell>();
        [ProtoMember(4, OverwriteList = true)] public List<Pattern3D> list = new List<Pattern3D>();
        /// <summary>In Engine3D.patterns (matched by frames, saved).</summary>
        internal bool stored;

        public Pattern3D this[int i]
        {
            get { return list[i]; }
        }

        public static Pattern FromShape(Shape s)
        {
            var p = new Pattern { bg = s.bg };
            if (s.tiles.Count == 0) return p;
            var a = s.tiles[0];
            foreach (var t in s.tiles)
                if (t.y < a.y || t.y == a.y && t.x < a.x) a = t;
            p.tiles.Add(CellOf(a, a));
            foreach (var t in s.tiles)
                if (t != a) p.tiles.Add(CellOf(t, a));
            return p;
        }

        static Cell CellOf(Tile t, Tile a)
        {
            return new Cell { dx = t.x - a.x, dy = t.y - a.y, low = t.key.low, high = t.key.high, flipX = t.key.flipX, flipY = t.key.flipY };
        }

        /// <summary>Drops p; a pattern left with none is no longer stored.</summary>
        public void Remove(Pattern3D p)
        {
            lock (Engine3D.locker)
            {
                list.Remove(p);
                if (list.Count == 0)
                    Engine3D.Unstore(this);
            }
        }

        /// <summary>Adds a stored copy of p (stored first if it is a default shape's).</summary>
        public Pattern3D Clone(Pattern3D p)
        {
            lock (Engine3D.locker)
            {
                if (!list.Contains(p))
                {
                    p.AdjustPattern();
                    p = p.refPattern3D;
                }
                var c = p.StoredCopy(this);
                list.Add(c);
                Engine3D.Store(this);
                return c;
            }
        }
    }
}
