/*
 * Exposes Nes3D.SettingManager.LayerConfig to Lua with a no-argument constructor, read/write
 * DefLayer (a ZLayer) and Auto (a bool), and a custom indexer so scripts can write config[key].
 * __Register puts the getters, setters and __CSIndexer into the instance metatable and
 * __CreateInstance into the class table. Each callback fetches the translator for its Lua state
 * and reads the object from stack slot 1. C# exceptions become Lua errors.
 */
using System;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

namespace XLua.CSObjectWrap
{
    public class Nes3DSettingManagerLayerConfigWrap
    {
        public Nes3DSettingManagerLayerConfigWrap()
        {
        }

        public static void __Register(IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(Nes3D.SettingManager.LayerConfig);
			// The getter and setter counts, 2 and 2, match the registrations below.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 2, 2, -1);
            
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "DefLayer", _g_get_DefLayer);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "Auto", _g_get_Auto);
			
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "DefLayer", _s_set_DefLayer);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "Auto", _s_set_Auto);
            
			
			
			// __CSIndexer goes into the indexer slot, so an index on an instance can be resolved
			// through the C# indexer as well as through the named members.
			Utils.EndObjectRegister(type, L, translator, __CSIndexer, null,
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
            
                // A single stack slot means the call passed no arguments beyond the class table.
                // Any other count skips this block and ends in the invalid-arguments error below.
                if(gen_param_count == 1)
                {
                    
                    Nes3D.SettingManager.LayerConfig gen_ret = new Nes3D.SettingManager.LayerConfig();
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(Exception e)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            
            return LuaAPI.luaL_error(L, "invalid arguments to Nes3D.SettingManager.LayerConfig constructor!");
        }
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        public static int __CSIndexer(RealStatePtr L)
        {
            try {
                
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                if(translator.Assignable<Nes3D.SettingManager.LayerConfig>(L, 1) && LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TNUMBER)
                {
                    Nes3D.SettingManager.LayerConfig gen_to_be_invoked = (Nes3D.SettingManager.LayerConfig)translator.FastGetCSObj(L, 1);
                    int _index = LuaAPI.xlua_tointeger(L, 2);
                    
                    LuaAPI.lua_pushboolean(L, true);
                    translator.Push(L, gen_to_be_invoked[_index]);
                    return 2;
                }
                
                // A key that is not a Lua number but that the translator can convert to ZLayer
                // uses the ZLayer overload instead.
                if(translator.Assignable<Nes3D.SettingManager.LayerConfig>(L, 1) && translator.Assignable<Nes3D.Engine3D.ZLayer>(L, 2))
                {
                    Nes3D.SettingManager.LayerConfig gen_to_be_invoked = (Nes3D.SettingManager.LayerConfig)translator.FastGetCSObj(L, 1);
                    Nes3D.Engine3D.ZLayer _index;translator.Get(L, 2, out _index);
                    
                        LuaAPI.lua_pushboolean(L, true);
                        translator.Push(L, gen_to_be_invoked[_index]);
                    
                    return 2;
                }
                
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // Neither overload matched, so only false is returned, signalling that this indexer
            // did not handle the key.
            LuaAPI.lua_pushboolean(L, false);
            return 1;
        }

        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_DefLayer(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LayerConfig gen_to_be_invoked = (Nes3D.SettingManager.LayerConfig)translator.FastGetCSObj(L, 1);
                // DefLayer uses the translator's typed ZLayer push, and the setter below reads the
                // value back with translator.Get.
                translator.PushNes3DEngine3DZLayer(L, gen_to_be_invoked.DefLayer);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_Auto(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LayerConfig gen_to_be_invoked = (Nes3D.SettingManager.LayerConfig)translator.FastGetCSObj(L, 1);
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.Auto);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_DefLayer(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LayerConfig gen_to_be_invoked = (Nes3D.SettingManager.LayerConfig)translator.FastGetCSObj(L, 1);
                Nes3D.Engine3D.ZLayer gen_value;translator.Get(L, 2, out gen_value);
                gen_to_be_invoked.DefLayer = gen_value;
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_Auto(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    Nes3D.SettingManager.LayerConfig gen_to_be_invoked = (Nes3D.SettingManager.LayerConfig)translator.FastGetCSObj(L, 1);
                // lua_toboolean follows Lua truthiness: nil and false give false, and every other
                // value, including 0 and the empty string, gives true.
                gen_to_be_invoked.Auto = LuaAPI.lua_toboolean(L, 2);
            } catch(Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
		
		
		
		
    }
}
