// Stand-in for the XLua runtime's native layer (XLua.LuaDLL): the C calls the generated wraps make,
// here over KeraLua's native Lua 5.4. luaL_error does not jump out of the C# callback (a longjmp
// across managed frames is not allowed); it records the message, the wrap returns, and the
// callback's trampoline hands the error to a Lua-side wrapper that raises it (see ObjectTranslator).
using System;
using KLua = KeraLua.Lua;

namespace XLua
{
    public enum LuaTypes
    {
        LUA_TNONE = -1,
        LUA_TNIL = 0,
        LUA_TBOOLEAN = 1,
        LUA_TLIGHTUSERDATA = 2,
        LUA_TNUMBER = 3,
        LUA_TSTRING = 4,
        LUA_TTABLE = 5,
        LUA_TFUNCTION = 6,
        LUA_TUSERDATA = 7,
        LUA_TTHREAD = 8,
    }

    /// <summary>Marks the C# functions handed to native Lua.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}

namespace XLua.LuaDLL
{
    public delegate int lua_CSFunction(IntPtr L);

    public static class Lua
    {
        /// <summary>The message of the luaL_error the running C# function called, if any.</summary>
        [ThreadStatic] static string pendingError;

        internal static string TakeError()
        {
            string e = pendingError;
            pendingError = null;
            return e;
        }

        static KLua S(IntPtr L) { return KLua.FromIntPtr(L); }

        public static int lua_gettop(IntPtr L) { return S(L).GetTop(); }

        public static LuaTypes lua_type(IntPtr L, int idx) { return (LuaTypes)(int)S(L).Type(idx); }

        public static void lua_pushboolean(IntPtr L, bool b) { S(L).PushBoolean(b); }

        public static void lua_pushnumber(IntPtr L, double n) { S(L).PushNumber(n); }

        public static void lua_pushstring(IntPtr L, string s)
        {
            if (s == null)
                S(L).PushNil();
            else
                S(L).PushString(s);
        }

        public static bool lua_toboolean(IntPtr L, int idx) { return S(L).ToBoolean(idx); }

        public static double lua_tonumber(IntPtr L, int idx) { return S(L).ToNumber(idx); }

        /// <summary>A string, or a number as text; null for anything else (no __tostring).</summary>
        public static string lua_tostring(IntPtr L, int idx) { return S(L).ToString(idx, false); }

        public static int xlua_tointeger(IntPtr L, int idx)
        {
            var s = S(L);
            return s.IsInteger(idx) ? (int)s.ToInteger(idx) : (int)s.ToNumber(idx);
        }

        public static void xlua_pushinteger(IntPtr L, int n) { S(L).PushInteger(n); }

        public static bool xlua_is_eq_str(IntPtr L, int idx, string str)
        {
            var s = S(L);
            return s.Type(idx) == KeraLua.LuaType.String && s.ToString(idx, false) == str;
        }

        /// <summary>
        /// Records the error for the trampoline of the running C# function, which raises it in Lua
        /// once the function has returned. Callers return its result at once.
        /// </summary>
        public static int luaL_error(IntPtr L, string message)
        {
            pendingError = message;
            return 0;
        }
    }
}
