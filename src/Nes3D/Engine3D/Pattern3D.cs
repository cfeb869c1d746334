using System;
using ProtoBuf;
using UnityEngine;

namespace Nes3D.Engine3D
{
    /// <summary>
    /// The 3D values of a shape: placement, look, animation and mesh options. A stored one belongs
    /// to a Pattern (and is its own refPattern3D). Every shape of a frame gets its own copy whose
    /// refPattern3D is the stored one it was made from, or itself when no stored pattern matched
    /// (a default); AdjustPattern writes the copy back.
    /// </summary>
    [ProtoContract]
    public class Pattern3D
    {
        [ProtoMember(1, IsRequired = true)] public ZLayer layer;
        /// <summary>Depth of the shape in scene units (pixels).</summary>
        [ProtoMember(2, IsRequired = true)] public int sizeZ = 8;
        [ProtoMember(3, IsRequired = true)] public Vector3 scale = Vector3.one;
        [ProtoMember(4, IsRequired = true)] public Vector3 offset;
        [ProtoMember(5, IsRequired = true)] public Vector3 rot;
        /// <summary>Centre of rotation and scale, from the shape's centre.</summary>
        [ProtoMember(6, IsRequired = true)] public Vector3 pivot;
        [ProtoMember(7, IsRequired = true)] public float alpha = 1;
        /// <summary>Comma-separated tags, found by FrameManager.GetShapesWithTag.</summary>
        [ProtoMember(8)] string tagStr { get; set; } = "";
        [ProtoMember(9, IsRequired = true)] public bool fn;
        /// <summary>false hides the shape.</summary>
        [ProtoMember(10, IsRequired = true)] public bool enable = true;
        // Mesh options: data for the renderer, kept and saved.
        [ProtoMember(11, IsRequired = true)] public int geo;
        [ProtoMember(12, IsRequired = true)] public bool antiShadow;
        [ProtoMember(13, IsRequired = true)] public bool flip;
        [ProtoMember(14, IsRequired = true)] public bool solid;
        [ProtoMember(15, IsRequired = true)] public int constraintWidth;
        [ProtoMember(16, IsRequired = true)] public int constraintHeight;
        [ProtoMember(17, IsRequired = true)] public bool fullWarp;
        // Animation: each tile moves by deltaAmp * sum over i of sin(deltaSpeed[i] * time +
        // deltaOffset[i] * q[i]), per axis, q being the tile's place from the shape centre + deltaPivot.
        [ProtoMember(18, IsRequired = true)] public Vector3 deltaAmp;
        [ProtoMember(19, IsRequired = true)] public Vector3 deltaPivot;
        [ProtoMember(20, OverwriteList = true)] public Vector3[] deltaSpeed = new Vector3[3];
        [ProtoMember(21, OverwriteList = true)] public Vector3[] deltaOffset = new Vector3[3];
        [ProtoMember(22)] TextureData _tex;

        Pattern _pattern;
        Pattern3D _ref;
        TextureData _defTex;

        /// <summary>The frame shape this copy shows; null for a stored one.</summary>
        public Shape shape;

        /// <summary>
        /// The pattern of the shape's tiles: the stored one it matched, else one made from its tiles
        /// (stored by AdjustPattern or Clone).
        /// </summary>
        public Pattern pattern
        {
            get { return _pattern ?? (_pattern = shape == null ? null : Pattern.FromShape(shape)); }
            set { _pattern = value; }
        }

        public Pattern refPattern { get { return pattern; } }

        public Pattern3D refPattern3D
        {
            get { return _ref ?? this; }
            set { _ref = value; }
        }

        /// <summary>The stored pattern this copy follows, or null for a default.</summary>
        internal Pattern Stored
        {
            get { return _pattern != null && _pattern.stored ? _pattern : null; }
        }

        /// <summary>The shape's own pixels (palette indices).</summary>
        public TextureData defTex
        {
            get { return _defTex ?? (_defTex = shape?.MakeTexture()); }
        }

        /// <summary>The texture shown: the stored one's edit, else a copy of defTex.</summary>
        public TextureData tex
        {
            get
            {
                if (_tex == null)
                {
                    var src = refPattern3D != this && refPattern3D._tex != null ? refPattern3D._tex : defTex;
                    if (src != null)
                        (_tex = new TextureData()).CloneFrom(src);
                }
                return _tex;
            }
        }

        public bool HasTag(string tag)
        {
            if (string.IsNullOrEmpty(tag) || tagStr == null) return false;
            foreach (var t in tagStr.Split(','))
                if (t.Trim() == tag) return true;
            return false;
        }

        /// <summary>
        /// Writes this shape's values to its stored Pattern3D. A default shape gets stored here: its
        /// tiles become a pattern that later frames match.
        /// </summary>
        public void AdjustPattern()
        {
            lock (Engine3D.locker)
            {
                var p = pattern;
                if (p == null) return;
                var r = refPattern3D;
                if (r == this && shape != null)
                    refPattern3D = r = new Pattern3D { pattern = p };
                if (!p.list.Contains(r))
                    p.list.Add(r);
                if (r != this)
                {
                    r.CopyFrom(this);
                    if (_tex != null)
                        (r._tex = new TextureData()).CloneFrom(_tex);
                }
                Engine3D.Store(p);
            }
        }

        /// <summary>Copies every value (not the links nor the texture).</summary>
        public void CopyFrom(Pattern3D s)
        {
            layer = s.layer; sizeZ = s.sizeZ; scale = s.scale; offset = s.offset; rot = s.rot; pivot = s.pivot;
            alpha = s.alpha; tagStr = s.tagStr; fn = s.fn; enable = s.enable;
            geo = s.geo; antiShadow = s.antiShadow; flip = s.flip; solid = s.solid;
            constraintWidth = s.constraintWidth; constraintHeight = s.constraintHeight; fullWarp = s.fullWarp;
            deltaAmp = s.deltaAmp; deltaPivot = s.deltaPivot;
            deltaSpeed = (Vector3[])s.deltaSpeed.Clone();
            deltaOffset = (Vector3[])s.deltaOffset.Clone();
        }

        /// <summary>A stored copy of this one's values and texture, for pattern p.</summary>
        internal Pattern3D StoredCopy(Pattern p)
        {
            var c = new Pattern3D { pattern = p };
            c.CopyFrom(this);
            if (_tex != null)
                (c._tex = new TextureData()).CloneFrom(_tex);
            return c;
        }
    }
}
