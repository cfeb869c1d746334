using UnityEngine;

namespace Nes3D.Utils
{
    /// <summary>
    /// A Vector3 held by reference, so a camera can hand out its rotation or target and let the
    /// receiver change one axis in place (Rot.y += ...).
    /// </summary>
    public class PVector3
    {
        public Vector3 content;

        public float x
        {
            get { return content.x; }
            set { content.x = value; }
        }

        public float y
        {
            get { return content.y; }
            set { content.y = value; }
        }

        public float z
        {
            get { return content.z; }
            set { content.z = value; }
        }

        public static implicit operator Vector3(PVector3 v)
        {
            return v.content;
        }
    }
}
