/*
 * Exposes Nes3D.SettingManager.LayerP to Lua. It provides a no-argument constructor, read/write
 * Offset (a float) and Aligned (an Alignment), and a read-only Coef. __Register places the three
 * getters and two setters in the instance metatable and the constructor in the class table. Every
 * callback finds the translator for its Lua state and reads the object from stack slot 1. Setters
 * take the new value from slot 2, and C# exceptions are turned into Lua errors.
 */
using System;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

namespace XLua.CSObjectWrap
{
    public class Nes3DSettingManagerLayerPWrap
    {
        public Nes3DSettingManagerLayerPWrap()
        {
        }

        public static void __Register(IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(Nes3D.SettingManager.LayerP);
			// There are three getters but only two setters, because Coef has no setter.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 3, 2, -1);
            
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "Offset", _g_get_Offset);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "Aligned", _g_get_Aligned);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "Coef", _g_get_Coef);
			
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "Offset", _s_set_Offset);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "Aligned", _s_set_Aligned);
            
			
			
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
            
                // One stack slot means the constructor was called with no arguments. Any other
                // count falls through to the invalid-arguments error.
                if(gen_param_count == 1)
                {
                    
                    Nes3D.SettingManager.LayerP gen_ret = new Nes3D.SettingManager.LayerP();
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            
            return LuaAPI.luaL_error(L, "invalid arguments to Nes3D.SettingManager.LayerP constructor!");
        }
        
        
        
        
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_Offset(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LayerP gen_to_be_invoked = (Nes3D.SettingManager.LayerP)translator.FastGetCSObj(L, 1);
                // Offset is widened to a Lua number, which is a double, when pushed.
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.Offset);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_Aligned(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LayerP gen_to_be_invoked = (Nes3D.SettingManager.LayerP)translator.FastGetCSObj(L, 1);
                // Aligned goes through the translator's typed Alignment push, and the matching
                // setter reads it back with translator.Get.
                translator.PushNes3DEngine3DAlignment(L, gen_to_be_invoked.Aligned);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_Coef(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LayerP gen_to_be_invoked = (Nes3D.SettingManager.LayerP)translator.FastGetCSObj(L, 1);
                // Coef has this getter and no setter, so Lua can read it but not assign it.
                LuaAPI.lua_pushnumber(L, gen_to_be_invoked.Coef);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_Offset(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LayerP gen_to_be_invoked = (Nes3D.SettingManager.LayerP)translator.FastGetCSObj(L, 1);
                // Lua numbers are doubles, so the cast to float narrows them. Assigning 0.1 stores
                // the nearest float, which reads back through the getter as about
                // 0.100000001490116.
                gen_to_be_invoked.Offset = (float)LuaAPI.lua_tonumber(L, 2);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_Aligned(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LayerP gen_to_be_invoked = (Nes3D.SettingManager.LayerP)translator.FastGetCSObj(L, 1);
                // Slot 2 is converted to an Alignment through the translator before being stored.
                Nes3D.Engine3D.Alignment gen_value;translator.Get(L, 2, out gen_value);
                gen_to_be_invoked.Aligned = gen_value;
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
		
		
		
		
    }
}
