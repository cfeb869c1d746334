/*
 * Exposes the FrameManager type from Nes3D.Engine3D to Lua through xLua: __Register fills the
 * object's method, getter and setter tables and the class table with static callbacks that Lua
 * invokes with a raw state pointer. Each callback finds the ObjectTranslator for that state, takes
 * the FrameManager from stack slot 1 for instance members, converts further arguments from slots 2
 * and 3, calls the C# member and pushes any result, returning how many values it pushed. A C#
 * exception raised inside a callback becomes a Lua error carrying the exception text. Lua cannot
 * construct the type; it reaches an instance through the static Ins getter, next to the static
 * Init.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;

using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;

namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    /// <summary>
    /// Holds only static callbacks and keeps no state of its own between calls; each callback looks
    /// up its translator again from the state pointer it is given.
    /// </summary>
    public class Nes3DEngine3DFrameManagerWrap 
    {
        /// <summary>
        /// Installs every binding into one Lua state. The object part, from BeginObjectRegister to
        /// EndObjectRegister, is completed before BeginClassRegister starts the class part, so each
        /// Begin/End pair works on its own set of tables.
        /// </summary>
        public static void __Register(RealStatePtr L)
        {
            // The translator is per Lua state, so it is fetched from the pool by L rather than
            // held in a field.
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(Nes3D.Engine3D.FrameManager);
            // The counts 15, 10 and 3 equal the method, getter and setter registrations below, and
            // the leading 0 matches no metamethods being registered; adding or removing a member
            // here means changing the matching count as well.
            Utils.BeginObjectRegister(type, L, translator, 0, 15, 10, 3, -1);
			
            
            // Entries under METHOD_IDX are called from Lua with colon syntax, for example
            // fm:Reset(), which places fm in stack slot 1 where every instance callback looks for
            // it.
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "Reset", _m_Reset);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "TakeNewOnlineFrame", _m_TakeNewOnlineFrame);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ReleaseOnlineFrame", _m_ReleaseOnlineFrame);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "TakeNewOfflineFrame", _m_TakeNewOfflineFrame);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ReleaseOfflineFrame", _m_ReleaseOfflineFrame);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "InteractWithTile", _m_InteractWithTile);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "IsSelected", _m_IsSelected);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "SomethingIsSelected", _m_SomethingIsSelected);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "ClearSelection", _m_ClearSelection);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "MoveNext", _m_MoveNext);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "MoveBack", _m_MoveBack);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetShapesWithTag", _m_GetShapesWithTag);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetShapeWithTag", _m_GetShapeWithTag);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetShape", _m_GetShape);
            // The event is registered as a method, not a field: Lua adds or removes a handler by
            // calling fm:onNewPatternTracked("+", fn) or fm:onNewPatternTracked("-", fn).
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "onNewPatternTracked", _e_onNewPatternTracked);
            // Entries under GETTER_IDX run when Lua reads a field, for example fm.Mode, with fm in
            // slot 1 and the callback pushing exactly one value.
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "OnlineFrame", _g_get_OnlineFrame);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "OfflineFrame", _g_get_OfflineFrame);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "Mode", _g_get_Mode);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "SelectedShape3D", _g_get_SelectedShape3D);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "SelectedShape3Ds", _g_get_SelectedShape3Ds);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "SelectedTiles", _g_get_SelectedTiles);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "shapeCount", _g_get_shapeCount);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "frameCounter", _g_get_frameCounter);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "time", _g_get_time);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "tracker", _g_get_tracker);
            
			
			
            // Only these three names have setters, so the other getters above can be read from Lua
            // but have no registered way to be assigned.
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "Mode", _s_set_Mode);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "SelectedShape3D", _s_set_SelectedShape3D);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "tracker", _s_set_tracker);
            
			// The null arguments supply no extra index or newindex handlers, so lookups on an
			// instance use only the tables filled above.
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    // __CreateInstance is the handler used when Lua calls the class itself like a
		    // constructor; the 1 and 0 equal the single class getter (Ins) and the absence of
		    // class setters.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 3, 1, 0);
			// Functions under CLS_IDX are called with dot syntax, FrameManager.Init(info), so
			// there is no self and the first argument sits in slot 1.
			Utils.RegisterFunc(L, Utils.CLS_IDX, "Init", _m_Init_xlua_st_);
			// BUFFER_COUNT is stored as the plain value 2 in the class table, so Lua reads
			// FrameManager.BUFFER_COUNT directly without running any C# getter.
			Utils.RegisterObject(L, translator, Utils.CLS_IDX, "BUFFER_COUNT", 2);
            
            
            // Ins is a class getter rather than a stored value, so every read of FrameManager.Ins
            // runs _g_get_Ins and pushes whatever Ins holds at that moment.
            Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "Ins", _g_get_Ins);
            
			
			
            
			Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// Marks the static method as a native callback so that ahead-of-time builds such as IL2CPP
        /// can hand it to the Lua C library as a function pointer; each callback below carries it
        /// for the same reason.
        /// </summary>
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
            try {
                // Always raises a Lua error, so any Lua call of the class as a constructor fails
                // with this message instead of creating an object.
                return LuaAPI.luaL_error(L, "Nes3D.Engine3D.FrameManager does not have a constructor!");
            
            } catch (System.Exception e) {
                // Kept for the uniform error path; the Lua error raised in the try block carries
                // its own message.
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
		
		
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Init_xlua_st_(RealStatePtr L)
        {
            // Exceptions must not cross into native Lua code, so the whole body is guarded and any
            // exception is reported as a Lua error with its full text.
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
            
                {
                    // Being static, Init has no self, so the VideoInfo argument is read from slot
                    // 1 and converted by the translator through the out parameter.
                    Nes3D.VideoInfo _videoInfo;translator.Get(L, 1, out _videoInfo);
                    
                    Nes3D.Engine3D.FrameManager.Init( _videoInfo );
                    // Returning 0 tells Lua that no results were pushed.
                    return 0;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_Reset(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // FastGetCSObj fetches the object in slot 1 for the cast; if slot 1 does not hold
                // a FrameManager the cast or the call throws, and the catch turns that into a Lua
                // error.
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    
                    __cs_obj.Reset(  );
                    
                    
                    
                    // Reset produces nothing, so the callback returns a result count of 0.
                    return 0;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_TakeNewOnlineFrame(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    
                    // The returned Frame goes back to Lua as a single pushed value, hence the
                    // count of 1 below.
                    Nes3D.Engine3D.Frame __cs_ret = __cs_obj.TakeNewOnlineFrame(  );
                    
                        translator.Push(L, __cs_ret);
                    
                    
                    return 1;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ReleaseOnlineFrame(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    
                    // Takes no arguments and returns no result; only the self object in slot 1 is
                    // read.
                    __cs_obj.ReleaseOnlineFrame(  );
                    
                    
                    
                    return 0;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_TakeNewOfflineFrame(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    
                    // Offline counterpart of TakeNewOnlineFrame, wrapped the same way: the Frame
                    // result is pushed and one value is reported.
                    Nes3D.Engine3D.Frame __cs_ret = __cs_obj.TakeNewOfflineFrame(  );
                    
                        translator.Push(L, __cs_ret);
                    
                    
                    return 1;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ReleaseOfflineFrame(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    
                    // Offline counterpart of ReleaseOnlineFrame; nothing is read beyond self and
                    // nothing is pushed.
                    __cs_obj.ReleaseOfflineFrame(  );
                    
                    
                    
                    return 0;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_InteractWithTile(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
            
            
                // The argument in slot 2 is converted to a TileObject by the translator, and
                // whatever it returns is passed on to InteractWithTile without further checks
                // here.
                Nes3D.TileObject _to = (Nes3D.TileObject)translator.GetObject(L, 2, typeof(Nes3D.TileObject));
                    
                {
                    
                    
                    __cs_obj.InteractWithTile( _to );
                    
                    
                    
                    return 0;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_IsSelected(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
            
            
                Nes3D.TileObject _to = (Nes3D.TileObject)translator.GetObject(L, 2, typeof(Nes3D.TileObject));
                    
                {
                    
                    
                    // Same argument handling as InteractWithTile; the bool result is pushed below
                    // as a native Lua boolean, not as a wrapped object.
                    bool __cs_ret = __cs_obj.IsSelected( _to );
                    
                    LuaAPI.lua_pushboolean(L, __cs_ret);
                    
                    
                    return 1;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_SomethingIsSelected(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    
                    // Needs only self; the answer reaches Lua as a boolean, so Lua code can test
                    // it directly in an if.
                    bool __cs_ret = __cs_obj.SomethingIsSelected(  );
                    
                    LuaAPI.lua_pushboolean(L, __cs_ret);
                    
                    
                    return 1;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_ClearSelection(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    
                    // Clears through the C# method only; Lua receives no value back.
                    __cs_obj.ClearSelection(  );
                    
                    
                    
                    return 0;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_MoveNext(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    
                    // MoveNext and MoveBack below share one shape: self in slot 1, no other
                    // arguments, no results.
                    __cs_obj.MoveNext(  );
                    
                    
                    
                    return 0;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_MoveBack(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    
                    // Any failure inside MoveBack surfaces in Lua as an error with the exception
                    // text, like the other methods here.
                    __cs_obj.MoveBack(  );
                    
                    
                    
                    return 0;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetShapesWithTag(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                // The tag comes from slot 2 as a string; a number there is converted to its text
                // form by Lua, and a nil comes through as null.
                string _tag = LuaAPI.lua_tostring(L, 2);
                    
                {
                    
                    
                        // The whole List of Pattern3D is pushed through the translator as a single
                        // Lua value, so one result is reported.
                        List<Nes3D.Engine3D.Pattern3D> __cs_ret = __cs_obj.GetShapesWithTag( _tag );
                        translator.Push(L, __cs_ret);
                    
                    
                    
                    return 1;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetShapeWithTag(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                string _tag = LuaAPI.lua_tostring(L, 2);
                    
                {
                    
                    
                        // Same tag handling as GetShapesWithTag, but a single Pattern3D is pushed
                        // instead of a list.
                        Nes3D.Engine3D.Pattern3D __cs_ret = __cs_obj.GetShapeWithTag( _tag );
                        translator.Push(L, __cs_ret);
                    
                    
                    
                    return 1;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _m_GetShape(RealStatePtr L)
        {
            try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                // The index is read from slot 2 as an int; this wrapper applies no range check, so
                // out-of-range handling is left to GetShape.
                int _index = LuaAPI.xlua_tointeger(L, 2);
                    
                {
                    
                    
                        // Any exception GetShape throws for a bad index is caught below and
                        // reported as a Lua error.
                        Nes3D.Engine3D.Pattern3D __cs_ret = __cs_obj.GetShape( _index );
                        translator.Push(L, __cs_ret);
                    
                    
                    
                    return 1;
                }
                
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
        }
        
        
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_Ins(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Static getter, so there is no self in slot 1; the current value of Ins is pushed
                // as it stands.
                translator.Push(L, Nes3D.Engine3D.FrameManager.Ins);
            
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // The count of 1 is returned after the try block, so it is reached only when the push
            // succeeded.
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_OnlineFrame(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                // Instance getters read self from slot 1 and push one value; OfflineFrame below
                // follows the same steps.
                translator.Push(L, __cs_obj.OnlineFrame);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_OfflineFrame(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                translator.Push(L, __cs_obj.OfflineFrame);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_Mode(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                // Mode, of the SelectionMode type, is pushed through the translator, which also
                // converts it back in the matching setter.
                translator.Push(L, __cs_obj.Mode);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_SelectedShape3D(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                // Pushes the current single selection; Lua can also change it through the
                // SelectedShape3D setter.
                translator.Push(L, __cs_obj.SelectedShape3D);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_SelectedShape3Ds(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                // Pushes the collection of selected shapes as one Lua value; it has no setter
                // registered.
                translator.Push(L, __cs_obj.SelectedShape3Ds);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_SelectedTiles(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                // Read-only from Lua like SelectedShape3Ds; the value is pushed as returned by the
                // property.
                translator.Push(L, __cs_obj.SelectedTiles);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_shapeCount(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                // shapeCount and frameCounter are pushed as Lua integers, while time below is
                // pushed with lua_pushnumber as a Lua float.
                LuaAPI.xlua_pushinteger(L, __cs_obj.shapeCount);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_frameCounter(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                LuaAPI.xlua_pushinteger(L, __cs_obj.frameCounter);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_time(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                // Pushed as a floating-point Lua number.
                LuaAPI.lua_pushnumber(L, __cs_obj.time);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_tracker(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                // The tracker is pushed as a translated object; the matching setter accepts a
                // Tracker back from Lua.
                translator.Push(L, __cs_obj.tracker);
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 1;
        }
        
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_Mode(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                // An assignment such as fm.Mode = x arrives with fm in slot 1 and x in slot 2; the
                // translator converts x to SelectionMode before the property is set.
                Nes3D.Engine3D.SelectionMode __cs_value;translator.Get(L, 2, out __cs_value);
                __cs_obj.Mode = __cs_value;
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            // Setters push nothing, so they report 0 results.
            return 0;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_SelectedShape3D(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                // The new value in slot 2 is converted to Pattern3D by the translator and assigned
                // as returned, with no extra check here.
                Nes3D.Engine3D.Pattern3D __cs_value = (Nes3D.Engine3D.Pattern3D)translator.GetObject(L, 2, typeof(Nes3D.Engine3D.Pattern3D));
                __cs_obj.SelectedShape3D = __cs_value;
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_tracker(RealStatePtr L)
        {
            try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                Nes3D.Engine3D.FrameManager __cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                // Same pattern as the SelectedShape3D setter, converting slot 2 to a Tracker.
                Nes3D.Engine3D.Tracker __cs_value = (Nes3D.Engine3D.Tracker)translator.GetObject(L, 2, typeof(Nes3D.Engine3D.Tracker));
                __cs_obj.tracker = __cs_value;
            } catch(System.Exception e) {
                return LuaAPI.luaL_error(L, "c# exception:" + e);
            }
            return 0;
        }
        
        
        [MonoPInvokeCallbackAttribute(typeof(LuaDLL.lua_CSFunction))]
        static int _e_onNewPatternTracked(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // The argument count is taken first because the add/remove branch below accepts
                // exactly three values: self, the operator string and the handler.
                int __gen_param_count = LuaAPI.lua_gettop(L);
                Nes3D.Engine3D.FrameManager __gen_cs_obj = (Nes3D.Engine3D.FrameManager)translator.FastGetCSObj(L, 1);
                // The handler is taken from slot 3 and converted to System.Action by the
                // translator before the operator in slot 2 is looked at.
                System.Action __gen_delegate = translator.GetDelegate<System.Action>(L, 3);
                // Checked before the argument count, so a call with a missing or unconvertible
                // handler gets this message even when the count is also wrong.
                if (__gen_delegate == null) 
                {
                    return LuaAPI.luaL_error(L, "#3 need System.Action!");
                }
                
                // Example: fm:onNewPatternTracked("+", f) puts fm, "+" and f in slots 1 to 3,
                // giving a count of 3; any other count skips to the invalid-arguments error.
                if (__gen_param_count == 3)
                {
                    
                    // A "+" in slot 2 attaches the handler to the C# event.
                    if (LuaAPI.xlua_is_eq_str(L, 2, "+"))
                    {
                        __gen_cs_obj.onNewPatternTracked += __gen_delegate;
                        return 0;
                    }
                    
                    // A "-" detaches the handler with the C# -= operator.
                    if (LuaAPI.xlua_is_eq_str(L, 2, "-"))
                    {
                        __gen_cs_obj.onNewPatternTracked -= __gen_delegate;
                        return 0;
                    }
                    
                }
            } catch(System.Exception e) {
				return LuaAPI.luaL_error(L, "c# exception:" + e);
			}
            // Reached when the count is not 3 or slot 2 is neither "+" nor "-", for example
            // fm:onNewPatternTracked("add", f).
            return LuaAPI.luaL_error(L, "invalid arguments to Nes3D.Engine3D.FrameManager.onNewPatternTracked!");
        }
        
        
		
    }
}
