/*
 * Exposes the Nes3D.Info type to Lua through xLua. __Register builds the instance metatable with
 * five string getters and three setters, then the class table with the static Init method and the
 * static Ins getter. Every callback looks up the ObjectTranslator for its own Lua state and reads
 * the target object from stack slot 1; setters also read the new value from slot 2. Any C#
 * exception becomes a Lua error carrying the exception text. Scripts cannot construct Info and
 * reach an instance through Info.Ins.
 */
using System;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

namespace XLua.CSObjectWrap
{
    public class Nes3DInfoWrap
    {
        public Nes3DInfoWrap()
        {
        }

        public static void __Register(IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(Nes3D.Info);
			// The getter and setter counts here, 5 and 3, match the RegisterFunc calls below, so
			// they must change together whenever a member is added or removed.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 5, 3, -1);
            
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "RomPath", _g_get_RomPath);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "RomName", _g_get_RomName);
			// PathQuickSav and Path3DN get no setter below, so from Lua they can only be read.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "PathQuickSav", _g_get_PathQuickSav);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "Path3DN", _g_get_Path3DN);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "appPath", _g_get_appPath);
			
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "RomPath", _s_set_RomPath);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "RomName", _s_set_RomName);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "appPath", _s_set_appPath);
            

			
			// No custom indexer is passed in this slot, unlike the LayerConfig wrapper, so only
			// the named members above resolve on an instance.
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

			// The static getter count of 1 corresponds to Ins, and the static setter count is 0
			// because no static setter is registered.
			Utils.BeginClassRegister(type, L, __CreateInstance, 2, 1, 0);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "Init", _m_Init_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "Ins", _g_get_Ins);
            
			
            Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            // Calling the class table as a constructor always lands here and raises this error, so
            // Lua code must use Info.Ins to reach an instance.
            return LuaAPI.luaL_error(L, "Nes3D.Info does not have a constructor!");
        }
		
        
		[MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_Init_xlua_st_(RealStatePtr L)
        {
            try {
            
                
                {
                    
                    // Init takes no arguments and returns nothing, so the callback reports zero
                    // results to Lua.
                    Nes3D.Info.Init(  );
                    
                    
                    
                    return 0;
                }
                
            } catch(Exception e) {
                // The full exception text, including its stack trace, goes into the Lua error
                // message, so the failure shows up on the Lua side instead of escaping the native
                // callback.
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_Ins(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Ins is read afresh on every access, so Lua always sees its current value rather
                // than one captured at registration.
                translator.Push(L, Nes3D.Info.Ins);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_RomPath(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // Slot 1 holds the Info userdata the field is being read on, and FastGetCSObj maps
			    // it back to the C# object.
			    Nes3D.Info gen_to_be_invoked = (Nes3D.Info)translator.FastGetCSObj(L, 1);
                // The string is pushed as a Lua string, and returning 1 tells Lua one result is on
                // the stack.
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.RomPath);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_RomName(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.Info gen_to_be_invoked = (Nes3D.Info)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.RomName);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_PathQuickSav(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.Info gen_to_be_invoked = (Nes3D.Info)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.PathQuickSav);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_Path3DN(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.Info gen_to_be_invoked = (Nes3D.Info)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.Path3DN);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_appPath(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.Info gen_to_be_invoked = (Nes3D.Info)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.appPath);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_RomPath(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.Info gen_to_be_invoked = (Nes3D.Info)translator.FastGetCSObj(L, 1);
                // Slot 2 holds the assigned value, which lua_tostring returns as a C# string. The
                // setter returns 0 because it pushes nothing.
                gen_to_be_invoked.RomPath = LuaAPI.lua_tostring(L, 2);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_RomName(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.Info gen_to_be_invoked = (Nes3D.Info)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.RomName = LuaAPI.lua_tostring(L, 2);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_appPath(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.Info gen_to_be_invoked = (Nes3D.Info)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.appPath = LuaAPI.lua_tostring(L, 2);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
		
		
		
		
    }
}
