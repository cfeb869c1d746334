using System;
using UnityEngine;

namespace XLua
{
    /// <summary>
    /// Pushers generated for the value types the wraps hand to Lua: each value goes as a boxed
    /// copy, so changing it in Lua does not change the C# member until it is assigned back.
    /// </summary>
    public partial class ObjectTranslator
    {
        public void PushNes3DEngine3DZLayer(IntPtr L, Nes3D.Engine3D.ZLayer val)
        {
            Push(L, val);
        }

        public void PushNes3DEngine3DAlignment(IntPtr L, Nes3D.Engine3D.Alignment val)
        {
            Push(L, val);
        }

        public void PushUnityEngineVector3(IntPtr L, Vector3 val)
        {
            Push(L, val);
        }

        public void PushUnityEngineColor(IntPtr L, Color val)
        {
            Push(L, val);
        }
    }
}
