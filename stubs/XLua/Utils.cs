// Stand-in for the XLua runtime's registration helpers (XLua.Utils) that the generated wraps call:
// Begin*Register pushes four tables, RegisterFunc/RegisterObject fill them by stack index, and
// End*Register turns them into a type's instance metatable or class table.
using System;
using KLua = KeraLua.Lua;

namespace XLua
{
    public static class Utils
    {
        // Between Begin/EndObjectRegister: metatable, methods, getters, setters.
        public const int OBJ_META_IDX = -4;
        public const int METHOD_IDX = -3;
        public const int GETTER_IDX = -2;
        public const int SETTER_IDX = -1;

        // Between Begin/EndClassRegister: class table, its metatable, static getters, static setters.
        public const int CLS_IDX = -4;
        public const int CLS_META_IDX = -3;
        public const int CLS_GETTER_IDX = -2;
        public const int CLS_SETTER_IDX = -1;

        public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int meta_count,
            int method_count, int getter_count, int setter_count, int type_id = -1)
        {
            var s = KLua.FromIntPtr(L);
            s.CreateTable(0, meta_count + 4);
            s.CreateTable(0, method_count);
            s.CreateTable(0, getter_count);
            s.CreateTable(0, setter_count);
        }

        public static void RegisterFunc(IntPtr L, int idx, string name, LuaDLL.lua_CSFunction func)
        {
            var s = KLua.FromIntPtr(L);
            s.PushString(name);
            ObjectTranslatorPool.Instance.Find(L).PushFunction(L, func);
            s.RawSet(idx - 2);
        }

        public static void RegisterObject(IntPtr L, ObjectTranslator translator, int idx, string name, object obj)
        {
            var s = KLua.FromIntPtr(L);
            s.PushString(name);
            translator.Push(L, obj);
            s.RawSet(idx - 2);
        }

        public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator,
            LuaDLL.lua_CSFunction csIndexer, LuaDLL.lua_CSFunction csNewIndexer, Type base_type,
            LuaDLL.lua_CSFunction arrayIndexer, LuaDLL.lua_CSFunction arrayNewIndexer)
        {
            translator.EndRegister(L, type, false, csIndexer, csNewIndexer);
        }

        public static void BeginClassRegister(Type type, IntPtr L, LuaDLL.lua_CSFunction creator, int class_field_count,
            int static_getter_count, int static_setter_count)
        {
            var s = KLua.FromIntPtr(L);
            s.CreateTable(0, class_field_count);
            s.CreateTable(0, 4);
            s.CreateTable(0, static_getter_count);
            s.CreateTable(0, static_setter_count);
            if (creator != null)
            {
                // Calling the class table calls the creator with the class table first.
                s.PushString("__call");
                ObjectTranslatorPool.Instance.Find(L).PushFunction(L, creator);
                s.RawSet(CLS_META_IDX - 2);
            }
        }

        public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
        {
            translator.EndRegister(L, type, true, null, null);
        }
    }
}
