/*
 * Exposes Nes3D.Gamepad to Lua scripts through xLua. __Register fills the tables that map Lua
 * names to the static callbacks below, and each callback moves values between the Lua stack and
 * one Gamepad member. A callback looks up the ObjectTranslator for the Lua state and takes the
 * Gamepad from stack slot 1. It reads any arguments from slot 2 onward, calls the C# member and
 * pushes the result back. Every callback catches C# exceptions and reports them to the script as
 * Lua errors. Only Move, actions and postProcess can be assigned from Lua; every other property
 * has a getter alone.
 */
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Every callback here is static and reads its target object from the Lua stack, so an instance
    /// of this wrapper holds no state and its constructor does nothing.
    /// </summary>
    public class Nes3DGamepadWrap
    {
        public Nes3DGamepadWrap()
        {
        }
        /// <summary>
        /// Registers the instance members and the constructor of Nes3D.Gamepad for the Lua state L.
        /// Each RegisterFunc call binds a Lua-visible name to a callback in the method, getter or
        /// setter table chosen by its index constant. All of them run between BeginObjectRegister
        /// and EndObjectRegister, and the class-level registration follows after that.
        /// </summary>
        public static void __Register(System.IntPtr L)
        {
            // The translator is looked up per Lua state, so the same code serves any state the
            // pool knows about.
            ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(Nes3D.Gamepad);
            // The counts 6, 19 and 3 match the registrations that follow: 6 METHOD_IDX calls, 19
            // GETTER_IDX calls and 3 SETTER_IDX calls. Keep them in step whenever a RegisterFunc
            // line is added or removed.
            Utils.BeginObjectRegister(type, L, scriptEnv, 0, 6, 19, 3, -1);
            // Methods are called from Lua with colon syntax, such as gp:LoadConfig(), which places
            // the Gamepad in stack slot 1 where every callback expects it.
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "LoadConfig", (XLua.LuaDLL.lua_CSFunction)_m_LoadConfig);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SaveConfig", (XLua.LuaDLL.lua_CSFunction)_m_SaveConfig);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "CreateKeyboardBindings", (XLua.LuaDLL.lua_CSFunction)_m_CreateKeyboardBindings);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "CreateJoystickBindings", (XLua.LuaDLL.lua_CSFunction)_m_CreateJoystickBindings);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ClearBinding", (XLua.LuaDLL.lua_CSFunction)_m_ClearBinding);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetBindingTexts", (XLua.LuaDLL.lua_CSFunction)_m_GetBindingTexts);
            // Reading obj.Name in Lua for a registered name runs the matching _g_get_ callback,
            // with the object in slot 1.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "RawState", (XLua.LuaDLL.lua_CSFunction)_g_get_RawState);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "State", (XLua.LuaDLL.lua_CSFunction)_g_get_State);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "UpPressed", (XLua.LuaDLL.lua_CSFunction)_g_get_UpPressed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "DownPressed", (XLua.LuaDLL.lua_CSFunction)_g_get_DownPressed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "LeftPressed", (XLua.LuaDLL.lua_CSFunction)_g_get_LeftPressed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "RightPressed", (XLua.LuaDLL.lua_CSFunction)_g_get_RightPressed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "SelectPressed", (XLua.LuaDLL.lua_CSFunction)_g_get_SelectPressed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "StartPressed", (XLua.LuaDLL.lua_CSFunction)_g_get_StartPressed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "APressed", (XLua.LuaDLL.lua_CSFunction)_g_get_APressed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "BPressed", (XLua.LuaDLL.lua_CSFunction)_g_get_BPressed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "RotLeftPressed", (XLua.LuaDLL.lua_CSFunction)_g_get_RotLeftPressed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "RotRightPressed", (XLua.LuaDLL.lua_CSFunction)_g_get_RotRightPressed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "RotUpPressed", (XLua.LuaDLL.lua_CSFunction)_g_get_RotUpPressed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "RotDownPressed", (XLua.LuaDLL.lua_CSFunction)_g_get_RotDownPressed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "ZoomInPressed", (XLua.LuaDLL.lua_CSFunction)_g_get_ZoomInPressed);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "ZoomOutPressed", (XLua.LuaDLL.lua_CSFunction)_g_get_ZoomOutPressed);
            // Move, actions and postProcess are the only names that also receive setters below;
            // the sixteen getters above them stay read-only from Lua.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "Move", (XLua.LuaDLL.lua_CSFunction)_g_get_Move);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "actions", (XLua.LuaDLL.lua_CSFunction)_g_get_actions);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "postProcess", (XLua.LuaDLL.lua_CSFunction)_g_get_postProcess);
            // An assignment obj.Name = v in Lua runs the _s_set_ callback, with the object in slot
            // 1 and v in slot 2.
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "Move", (XLua.LuaDLL.lua_CSFunction)_s_set_Move);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "actions", (XLua.LuaDLL.lua_CSFunction)_s_set_actions);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "postProcess", (XLua.LuaDLL.lua_CSFunction)_s_set_postProcess);
            Utils.EndObjectRegister(type, L, scriptEnv, null, null, null, null, null);
            // Registers __CreateInstance as the way Lua builds a Gamepad; no static getters or
            // setters are added before EndClassRegister.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
            Utils.EndClassRegister(type, L, scriptEnv);
        }
        /// <summary>
        /// Constructor callback. It accepts exactly one shape: two values on the stack with a
        /// number in slot 2, which becomes playerProfile; slot 1 is not read. A call with one
        /// integer gives a top of 2 and builds new Nes3D.Gamepad(n). A call with no argument, a
        /// string or two numbers falls through to the invalid-arguments error. The attribute lets
        /// this static method be passed to the native Lua library as a callback under ahead-of-time
        /// compilation.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int __CreateInstance(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                if (LuaAPI.lua_gettop(L) == 2 && LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TNUMBER)
                {
                    // The type check above only requires a Lua number, not an integer. Conversion
                    // of a non-integral value is left to xlua_tointeger.
                    int _playerProfile = LuaAPI.xlua_tointeger(L, 2);
                    Nes3D.Gamepad gen_ret = new Nes3D.Gamepad(_playerProfile);
                    // The translator pushes the new Gamepad as one Lua value, and returning 1
                    // tells Lua there is one result.
                    scriptEnv.Push(L, gen_ret);
                    return 1;
                }
            }
            catch (System.Exception gen_e)
            {
                // Any exception from reading the argument or from the Gamepad constructor becomes
                // a Lua error. Its message is "c# exception:" followed by the exception's ToString
                // text, so the C# stack trace reaches the script.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached only when the argument count or type did not match; no object has been
            // created.
            return LuaAPI.luaL_error(L, "invalid arguments to Nes3D.Gamepad constructor!");
        }
        /// <summary>
        /// Calls LoadConfig on the Gamepad in slot 1 and returns 0, so the Lua call yields no
        /// values.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_LoadConfig(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                // FastGetCSObj fetches the C# object behind slot 1. If that object is not a
                // Gamepad the cast throws, and if it is null the call below throws. Either way the
                // catch turns the failure into a Lua error.
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                gen_to_be_invoked.LoadConfig();
                return 0;
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        /// <summary>
        /// Same shape as _m_LoadConfig, but it calls SaveConfig; the 0 means nothing is pushed back
        /// to Lua.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_SaveConfig(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                gen_to_be_invoked.SaveConfig();
                return 0;
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        /// <summary>
        /// Calls CreateKeyboardBindings and pushes the Gamepad it returns as the single Lua result.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_CreateKeyboardBindings(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                Nes3D.Gamepad gen_ret = gen_to_be_invoked.CreateKeyboardBindings();
                scriptEnv.Push(L, gen_ret);
                return 1;
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        /// <summary>
        /// Mirrors _m_CreateKeyboardBindings for CreateJoystickBindings. The returned Gamepad goes
        /// through the translator and counts as one result.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_CreateJoystickBindings(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                Nes3D.Gamepad gen_ret = gen_to_be_invoked.CreateJoystickBindings();
                scriptEnv.Push(L, gen_ret);
                return 1;
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        /// <summary>
        /// Reads row from slot 2 and column from slot 3 and passes them to ClearBinding. Unlike the
        /// constructor, neither the argument count nor the argument types are checked here. A call
        /// such as gp:ClearBinding(2, 1) passes row 2 and column 1 as read, and any range handling
        /// rests with ClearBinding.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_ClearBinding(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                int _row = LuaAPI.xlua_tointeger(L, 2);
                int _column = LuaAPI.xlua_tointeger(L, 3);
                gen_to_be_invoked.ClearBinding(_row, _column);
                return 0;
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        /// <summary>
        /// Reads the player number from slot 2 and asks the Gamepad for its binding texts. The
        /// string array is pushed through the translator as one Lua value, so its form in Lua
        /// depends on how Push treats arrays.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_GetBindingTexts(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                int _player = LuaAPI.xlua_tointeger(L, 2);
                string[] gen_ret = gen_to_be_invoked.GetBindingTexts(_player);
                scriptEnv.Push(L, gen_ret);
                return 1;
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        /// <summary>
        /// Getter for RawState, pushed with xlua_pushinteger so Lua receives an integer. Unlike the
        /// methods, the success return of 1 sits after the try block, and the catch returns early
        /// with the Lua error instead.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_RawState(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.xlua_pushinteger(L, gen_to_be_invoked.RawState);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Same pattern as _g_get_RawState, applied to State. The property is read on every access,
        /// and nothing is cached in this wrapper.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_State(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.xlua_pushinteger(L, gen_to_be_invoked.State);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// The boolean getters from here through ZoomOutPressed share one pattern: read the
        /// property on the Gamepad in slot 1, push it with lua_pushboolean, return 1. A script that
        /// polls one of them sees whatever the property returns at the moment of that read.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_UpPressed(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.UpPressed);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Reports DownPressed to Lua as a boolean.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_DownPressed(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.DownPressed);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Reports LeftPressed to Lua as a boolean.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_LeftPressed(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.LeftPressed);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Reports RightPressed to Lua as a boolean.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_RightPressed(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.RightPressed);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Reports SelectPressed to Lua as a boolean.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_SelectPressed(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.SelectPressed);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Reports StartPressed to Lua as a boolean.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_StartPressed(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.StartPressed);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Reports APressed to Lua as a boolean.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_APressed(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.APressed);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Reports BPressed to Lua as a boolean.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_BPressed(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.BPressed);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Reports RotLeftPressed; it has the same one-value, read-only shape as the other pressed
        /// getters.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_RotLeftPressed(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.RotLeftPressed);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Reports RotRightPressed to Lua as a boolean.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_RotRightPressed(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.RotRightPressed);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Reports RotUpPressed to Lua as a boolean.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_RotUpPressed(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.RotUpPressed);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Reports RotDownPressed to Lua as a boolean.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_RotDownPressed(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.RotDownPressed);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Reports ZoomInPressed to Lua as a boolean.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_ZoomInPressed(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.ZoomInPressed);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Reports ZoomOutPressed; it is the last of the read-only boolean getters.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_ZoomOutPressed(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.ZoomOutPressed);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Getter for Move. The value is an object, so it goes through the translator's Push rather
        /// than a primitive push, and Lua receives the InControl.PlayerTwoAxisAction in whatever
        /// form the translator gives it.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_Move(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                scriptEnv.Push(L, gen_to_be_invoked.Move);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Pushes the actions field through the translator as one Lua value.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_actions(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                scriptEnv.Push(L, gen_to_be_invoked.actions);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Pushes the postProcess delegate through the translator as one Lua value.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _g_get_postProcess(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                scriptEnv.Push(L, gen_to_be_invoked.postProcess);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        /// <summary>
        /// Setter for Move. It converts the value in slot 2 to InControl.PlayerTwoAxisAction
        /// through the translator and assigns it; a conversion that throws is reported as a Lua
        /// error.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _s_set_Move(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                gen_to_be_invoked.Move = (InControl.PlayerTwoAxisAction)scriptEnv.GetObject(L, 2, typeof(InControl.PlayerTwoAxisAction));
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // A setter pushes nothing, so it reports 0 results.
            return 0;
        }
        /// <summary>
        /// Setter for actions. GetObject converts slot 2 to an InControl.PlayerAction array of that
        /// exact type, and the result replaces the whole field; existing elements are not merged
        /// here.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _s_set_actions(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                gen_to_be_invoked.actions = (InControl.PlayerAction[])scriptEnv.GetObject(L, 2, typeof(InControl.PlayerAction[]));
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        /// <summary>
        /// Setter for postProcess. GetDelegate turns the Lua value in slot 2 into a
        /// Nes3D.Gamepads.PostProcess delegate, so a Lua function can be assigned as this field.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _s_set_postProcess(System.IntPtr L)
        {
            try
            {
                ObjectTranslator scriptEnv = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepad gen_to_be_invoked = (Nes3D.Gamepad)scriptEnv.FastGetCSObj(L, 1);
                gen_to_be_invoked.postProcess = scriptEnv.GetDelegate<Nes3D.Gamepads.PostProcess>(L, 2);
            }
            catch (System.Exception gen_e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // As with the other setters, nothing is returned to Lua after the assignment.
            return 0;
        }
    }
}
