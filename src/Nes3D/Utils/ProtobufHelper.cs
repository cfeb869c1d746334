using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;

namespace Nes3D.Utils
{
    /// <summary>
    /// Teaches protobuf-net the engine's value types used in saved classes (settings, 3DN files):
    /// each is written through a small contract surrogate. Its fields are required: a value is
    /// read by merging into the member's current value, so a zero left unwritten would keep a
    /// non-zero default.
    /// </summary>
    public static class ProtobufHelper
    {
        private static readonly object locker = new object();
        private static bool ready;

        /// <summary>
        /// Safe to call more than once: the default model takes each surrogate only once, and only
        /// before it first serializes a type that uses it.
        /// </summary>
        public static void Init()
        {
            lock (locker)
            {
                if (ready)
                    return;
                ready = true;
                var model = RuntimeTypeModel.Default;
                model.Add(typeof(Vector3), false).SetSurrogate(typeof(Vector3Surrogate));
                model.Add(typeof(Color), false).SetSurrogate(typeof(ColorSurrogate));
                model.Add(typeof(Color32), false).SetSurrogate(typeof(Color32Surrogate));
            }
        }

        [ProtoContract]
        internal class Vector3Surrogate
        {
            [ProtoMember(1, IsRequired = true)] public float x;
            [ProtoMember(2, IsRequired = true)] public float y;
            [ProtoMember(3, IsRequired = true)] public float z;

            public static implicit operator Vector3Surrogate(Vector3 v)
            {
                return new Vector3Surrogate { x = v.x, y = v.y, z = v.z };
            }

            public static implicit operator Vector3(Vector3Surrogate s)
            {
                return s == null ? Vector3.zero : new Vector3(s.x, s.y, s.z);
            }
        }

        [ProtoContract]
        internal class ColorSurrogate
        {
            [ProtoMember(1, IsRequired = true)] public float r;
            [ProtoMember(2, IsRequired = true)] public float g;
            [ProtoMember(3, IsRequired = true)] public float b;
            [ProtoMember(4, IsRequired = true)] public float a;

            public static implicit operator ColorSurrogate(Color c)
            {
                return new ColorSurrogate { r = c.r, g = c.g, b = c.b, a = c.a };
            }

            public static implicit operator Color(ColorSurrogate s)
            {
                return s == null ? new Color(0, 0, 0, 0) : new Color(s.r, s.g, s.b, s.a);
            }
        }

        [ProtoContract]
        internal class Color32Surrogate
        {
            // r, g, b, a packed as 0xRRGGBBAA.
            [ProtoMember(1, IsRequired = true)] public uint rgba;

            public static implicit operator Color32Surrogate(Color32 c)
            {
                return new Color32Surrogate { rgba = (uint)(c.r << 24 | c.g << 16 | c.b << 8 | c.a) };
            }

            public static implicit operator Color32(Color32Surrogate s)
            {
                uint v = s == null ? 0 : s.rgba;
                return new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            }
        }
    }
}
