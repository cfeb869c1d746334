/*
 * Exposes Nes3D.SettingManager.LightConfig to Lua with a no-argument constructor and read/write
 * Direction (a Vector3), Color and Intensity (a float). __Register fills the instance metatable
 * with three getters and three setters and registers the constructor on the class table. Each
 * callback resolves the translator for its Lua state and takes the object from stack slot 1.
 * Setters take the new value from slot 2, and any C# exception is reported as a Lua error.
 */
using System;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

namespace XLua.CSObjectWrap
{
    public class Nes3DSettingManagerLightConfigWrap
    {
        public Nes3DSettingManagerLightConfigWrap()
        {
        }

        public static void __Register(IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(Nes3D.SettingManager.LightConfig);
			// The getter and setter counts, 3 and 3, match the RegisterFunc calls below.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 3, 3, -1);
            
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "Direction", _g_get_Direction);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "Color", _g_get_Color);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "Intensity", _g_get_Intensity);
			
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "Direction", _s_set_Direction);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "Color", _s_set_Color);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "Intensity", _s_set_Intensity);
            
			
			
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

			Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            
			
            Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Only the class table is on the stack, so no arguments were given. Any other
                // count reaches the invalid-arguments error below.
                if(gen_param_count == 1)
                {
                    
                    Nes3D.SettingManager.LightConfig gen_ret = new Nes3D.SettingManager.LightConfig();
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            
            return LuaAPI.luaL_error(L, "invalid arguments to Nes3D.SettingManager.LightConfig constructor!");
        }
        
        
        
        
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_Direction(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LightConfig gen_to_be_invoked = (Nes3D.SettingManager.LightConfig)translator.FastGetCSObj(L, 1);
                // Vector3 is a struct, so Lua receives a copy. Changing its components in Lua
                // leaves Direction unchanged until the whole value is assigned back through the
                // setter.
                translator.PushUnityEngineVector3(L, gen_to_be_invoked.Direction);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_Color(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LightConfig gen_to_be_invoked = (Nes3D.SettingManager.LightConfig)translator.FastGetCSObj(L, 1);
                // Color is also a struct and reaches Lua as a copy, so edits made in Lua apply
                // only after assigning it back.
                translator.PushUnityEngineColor(L, gen_to_be_invoked.Color);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_Intensity(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LightConfig gen_to_be_invoked = (Nes3D.SettingManager.LightConfig)translator.FastGetCSObj(L, 1);
                // Intensity is pushed as a Lua number (a double).
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.Intensity);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_Direction(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LightConfig gen_to_be_invoked = (Nes3D.SettingManager.LightConfig)translator.FastGetCSObj(L, 1);
                // Slot 2 is converted into a Vector3 by the translator, and then the whole value
                // replaces Direction.
                UnityEngine.Vector3 gen_value;translator.Get(L, 2, out gen_value);
                gen_to_be_invoked.Direction = gen_value;
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_Color(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LightConfig gen_to_be_invoked = (Nes3D.SettingManager.LightConfig)translator.FastGetCSObj(L, 1);
                // Color is read from slot 2 the same way and stored as one whole value.
                UnityEngine.Color gen_value;translator.Get(L, 2, out gen_value);
                gen_to_be_invoked.Color = gen_value;
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_Intensity(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LightConfig gen_to_be_invoked = (Nes3D.SettingManager.LightConfig)translator.FastGetCSObj(L, 1);
                // The double from Lua is cast down to float, so values are stored only to single
                // precision. For example, 0.1 reads back as about 0.100000001490116.
                gen_to_be_invoked.Intensity = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
		
		
		
		
    }
}
