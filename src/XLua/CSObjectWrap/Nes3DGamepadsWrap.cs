/*
 * Exposes the Nes3D.Gamepads type to Lua through xLua. __Register fills the instance tables with
 * four methods, fifteen read-only properties and an integer indexer, then fills the class table
 * with a constructor, the DefKeys value, the Ins getter and a readable and writable ActionNames.
 * Every callback follows the Lua C-function contract: it finds the ObjectTranslator for the
 * calling state, reads arguments from fixed stack slots, pushes its results and returns how many
 * it pushed. Instance callbacks take the receiver at slot 1 and arguments from slot 2 on, so Lua
 * calls them with colon syntax. A C# exception becomes a Lua error carrying the exception text.
 */
using System;
using XLua;
using LuaAPI = XLua.LuaDLL.Lua;
namespace XLua.CSObjectWrap
{
    public class Nes3DGamepadsWrap
    {
		private static XLua.LuaDLL.lua_CSFunction cachedFunction1 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction2 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction3 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction4 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction5 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction6 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction7 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction8 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction9 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction10 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction11 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction12 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction13 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction14 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction15 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction16 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction17 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction18 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction19 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction20 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction21 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction22 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction23 = null;
		private static XLua.LuaDLL.lua_CSFunction cachedFunction24 = null;
        

		public Nes3DGamepadsWrap()
		{
		}

		/// <summary>
		/// Must run for a Lua state before scripts touch Gamepads. The object side is set up first
		/// and the class side second, each inside its own Begin/End pair that leaves working tables
		/// on the Lua stack, which is why every registration addresses its target table by a
		/// negative stack index.
		/// </summary>
		public static void __Register(System.IntPtr L)
		{
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(Nes3D.Gamepads);
			// The counts 0, 4, 15, 0 are the metamethod, method, getter and setter totals
			// registered below: 4 methods, 15 getters, no setters. Keep them in step when members
			// are added or removed. While the pair is open, the metatable sits at -4, methods at
			// -3, getters at -2 and setters at -1.
			Utils.BeginObjectRegister(type, L, translator, 0, 4, 15, 0, -1);
			Utils.RegisterFunc(L, -3, "SaveConfig", _m_SaveConfig);
			Utils.RegisterFunc(L, -3, "StopListen", _m_StopListen);
			Utils.RegisterFunc(L, -3, "Listen", _m_Listen);
			Utils.RegisterFunc(L, -3, "GetInput", _m_GetInput);
			// Only getter entries are made for these properties and the setter count above is 0,
			// so none of them can be assigned from Lua.
			Utils.RegisterFunc(L, -2, "RotLeftPressed", _g_get_RotLeftPressed);
			Utils.RegisterFunc(L, -2, "RotRightPressed", _g_get_RotRightPressed);
			Utils.RegisterFunc(L, -2, "RotUpPressed", _g_get_RotUpPressed);
			Utils.RegisterFunc(L, -2, "RotDownPressed", _g_get_RotDownPressed);
			Utils.RegisterFunc(L, -2, "ZoomInPressed", _g_get_ZoomInPressed);
			Utils.RegisterFunc(L, -2, "ZoomOutPressed", _g_get_ZoomOutPressed);
			Utils.RegisterFunc(L, -2, "UpPressed", _g_get_UpPressed);
			Utils.RegisterFunc(L, -2, "DownPressed", _g_get_DownPressed);
			Utils.RegisterFunc(L, -2, "LeftPressed", _g_get_LeftPressed);
			Utils.RegisterFunc(L, -2, "RightPressed", _g_get_RightPressed);
			Utils.RegisterFunc(L, -2, "SelectPressed", _g_get_SelectPressed);
			Utils.RegisterFunc(L, -2, "StartPressed", _g_get_StartPressed);
			Utils.RegisterFunc(L, -2, "APressed", _g_get_APressed);
			Utils.RegisterFunc(L, -2, "BPressed", _g_get_BPressed);
			// State is the one instance getter that yields a number instead of a boolean; see
			// _g_get_State.
			Utils.RegisterFunc(L, -2, "State", _g_get_State);
			// __CSIndexer is the fallback for numeric keys such as gp[0]; the null slots leave the
			// other optional hooks unset.
			Utils.EndObjectRegister(type, L, translator, __CSIndexer, null, null, null, null);

			// Class side: __CreateInstance is the creator, followed by the class-field, static
			// getter and static setter counts. The two static getters are Ins and ActionNames, and
			// the one setter is ActionNames. Here the class table sits at -4, its metatable at -3,
			// getters at -2 and setters at -1.
			Utils.BeginClassRegister(type, L, __CreateInstance, 2, 2, 1);
			// DefKeys goes straight into the class table as a value with no getter, so Lua keeps
			// what was pushed at this point; reassigning the static member later does not update
			// the table.
			Utils.RegisterObject(L, translator, -4, "DefKeys", Nes3D.Gamepads.DefKeys);
			Utils.RegisterFunc(L, -2, "Ins", _g_get_Ins);
			Utils.RegisterFunc(L, -2, "ActionNames", _g_get_ActionNames);
			// ActionNames appears in both the getter (-2) and setter (-1) tables, which makes it
			// the only static member Lua can assign.
			Utils.RegisterFunc(L, -1, "ActionNames", _s_set_ActionNames);
			Utils.EndClassRegister(type, L, translator);
		}

		/// <summary>
		/// MonoPInvokeCallback lets native Lua call these static methods under ahead-of-time
		/// compilation such as IL2CPP. __CreateInstance runs when Lua calls the class table as a
		/// function.
		/// </summary>
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
		static int __CreateInstance(System.IntPtr L)
		{
		
			try {
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// One stack value means no constructor arguments, because the single slot holds
				// the class table passed to the call. This matches the parameterless constructor;
				// any argument makes the count 2 or more and leads to the error below.
				if(LuaDLL.Lua.lua_gettop(L) == 1)
				{
					
					Nes3D.Gamepads gen_ret = new Nes3D.Gamepads();
					translator.Push(L, gen_ret);
                    
					return 1;
				}
				
			}
			catch(System.Exception gen_e) {
				// luaL_error raises a Lua error and does not return normally; the return only
				// satisfies the C# signature. The same holds in every catch block below.
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
			}
            
			// Reached only when the argument count check fails, e.g. Gamepads(1) leaves 2 values
			// on the stack.
			return LuaDLL.Lua.luaL_error(L, "invalid arguments to Nes3D.Gamepads constructor!");
            
		}
		
		
		/// <summary>
		/// Integer indexer fallback for gp[n]. Results follow a two-part protocol: a leading true
		/// plus the element means the key was handled, while a lone false reports that this indexer
		/// did not apply.
		/// </summary>
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
		public static int __CSIndexer(System.IntPtr L)
		{
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                // lua_type must report a number, so string keys, including numeric strings like
                // "1", never reach the integer conversion and fall through to false.
                if(translator.Assignable<Nes3D.Gamepads>(L, 1) && LuaTypes.LUA_TNUMBER == LuaDLL.Lua.lua_type(L, 2))
                {
                    Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    int key = LuaAPI.xlua_tointeger(L, 2);
                        
					// The flag is pushed before the element, and the return of 2 tells the caller
					// both values are present.
					LuaDLL.Lua.lua_pushboolean(L, true);
					translator.Push(L, gen_to_be_invoked[key]);
					return 2;
                }
                
                
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
			// Reached when slot 1 is not a Gamepads or the key is not a number.
			LuaDLL.Lua.lua_pushboolean(L, false);
			return 1;
		}

		
		
		
		
		
		/// <summary>
		/// Reads the receiver from slot 1 and no further arguments, so extra Lua arguments are
		/// ignored. The return of 0 means the Lua call yields nothing.
		/// </summary>
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_SaveConfig(System.IntPtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
            
                    
                    gen_to_be_invoked.SaveConfig(  );
                    

                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Same shape as _m_SaveConfig: receiver only, no arguments, no results.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_StopListen(System.IntPtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
            
                    
                    gen_to_be_invoked.StopListen(  );
                    

                
                
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_Listen(System.IntPtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                // Arguments are positional: slots 2, 3 and 4 become type, device and location in
                // that order, so gp:Listen(t, d, loc) maps one to one. Each is read with
                // xlua_tointeger and no type check is made first.
                int type = LuaAPI.xlua_tointeger(L, 2);
                int device = LuaAPI.xlua_tointeger(L, 3);
                int location = LuaAPI.xlua_tointeger(L, 4);
                    
                    gen_to_be_invoked.Listen( type, device, location );
                    

                
                
                
                // Listen's effect stays on the C# side; nothing is pushed back to Lua.
                return 0;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_GetInput(System.IntPtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                // For example, gp:GetInput(3) puts the receiver at slot 1 and 3 at slot 2, so inp
                // becomes 3.
                int inp = LuaAPI.xlua_tointeger(L, 2);
                
                    int gen_ret = gen_to_be_invoked.GetInput( inp );
                    // The int from GetInput is pushed as a Lua integer, and the return of 1
                    // reports that single value.
                    LuaAPI.xlua_pushinteger(L, gen_ret);
				
                
                
                
                return 1;
            } catch (System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        
        /// <summary>
        /// Static getter: no receiver is read, so it serves Nes3D.Gamepads.Ins directly. The
        /// translator pushes the instance as an object that the instance callbacks above read back
        /// from slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_Ins(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                    translator.Push(L, Nes3D.Gamepads.Ins);
			            
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            // The return of 1 sits after the try, so it is reached only when the push succeeded.
            return 1;
        }
        
        /// <summary>
        /// Instance getter: the receiver is at slot 1 and the property is pushed as a Lua boolean.
        /// The fourteen *Pressed getters that follow all have this shape, each reading one property
        /// and returning one value.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_RotLeftPressed(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.RotLeftPressed);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_RotRightPressed(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.RotRightPressed);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_RotUpPressed(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.RotUpPressed);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_RotDownPressed(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.RotDownPressed);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Zoom pair, read the same way as the rotation getters above.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_ZoomInPressed(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.ZoomInPressed);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_ZoomOutPressed(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.ZoomOutPressed);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// The four direction getters follow, each pushing a single boolean.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_UpPressed(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.UpPressed);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_DownPressed(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.DownPressed);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_LeftPressed(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.LeftPressed);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_RightPressed(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.RightPressed);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Select and Start getters, same single-boolean result.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_SelectPressed(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.SelectPressed);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_StartPressed(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.StartPressed);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// A and B button getters close the boolean group.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_APressed(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.APressed);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_BPressed(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                    LuaDLL.Lua.lua_pushboolean(L, gen_to_be_invoked.BPressed);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// State is pushed with xlua_pushinteger, so Lua receives a number rather than a boolean
        /// like the getters above.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_State(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads gen_to_be_invoked = (Nes3D.Gamepads)translator.FastGetCSObj(L, 1);
                LuaAPI.xlua_pushinteger(L, gen_to_be_invoked.State);
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// ActionNames is static, so no receiver is read. The string array is pushed through the
        /// translator as an object rather than as a primitive value.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_ActionNames(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                    translator.Push(L, Nes3D.Gamepads.ActionNames);
			            
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// For a static setter the new value sits at slot 1, since no receiver comes before it. The
        /// translator converts it to string[], the result is assigned to the static member, and 0
        /// results are returned.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_ActionNames(System.IntPtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Gamepads.ActionNames = (string[])translator.GetObject(L, 1, typeof(string[]));
            } catch(System.Exception gen_e) {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        
		
		
	}
}
