/*
 * Makes seven Nes3D types reachable from Lua, including FrameManager and three classes nested in
 * SettingManager, by pairing each Type with its generated wrap's __Register through
 * DelayWrapLoader. A type becomes known to this method only by being listed here.
 */
using XLua.CSObjectWrap;

namespace XLua
{
    /// <summary>
    /// Generated registration: every wrap's __Register, run the first time Lua meets its type.
    /// </summary>
    public partial class ObjectTranslator
    {
        partial void AddGeneratedWraps()
        {
            DelayWrapLoader(typeof(Nes3D.Info), Nes3DInfoWrap.__Register);
            DelayWrapLoader(typeof(Nes3D.Gamepads), Nes3DGamepadsWrap.__Register);
            DelayWrapLoader(typeof(Nes3D.Gamepad), Nes3DGamepadWrap.__Register);
            DelayWrapLoader(typeof(Nes3D.Engine3D.FrameManager), Nes3DEngine3DFrameManagerWrap.__Register);
            DelayWrapLoader(typeof(Nes3D.SettingManager.LayerConfig), Nes3DSettingManagerLayerConfigWrap.__Register);
            DelayWrapLoader(typeof(Nes3D.SettingManager.LayerP), Nes3DSettingManagerLayerPWrap.__Register);
            DelayWrapLoader(typeof(Nes3D.SettingManager.LightConfig), Nes3DSettingManagerLightConfigWrap.__Register);
        }
    }
}
