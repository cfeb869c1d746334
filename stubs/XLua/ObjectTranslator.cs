// Stand-in for the XLua runtime's ObjectTranslator and ObjectTranslatorPool: moves values between
// C# and Lua. A C# object is a full userdata holding an id, with its type's metatable: built from
// the type's generated wrap (registered lazily, on first use) or, for a type without a wrap, by
// reflection (fields, properties, methods, 0-based list items). Every C# function reaches Lua
// through a trampoline returning (true, results...) or (false, message); a small Lua wrapper turns
// the latter into error(), so no Lua error ever unwinds through managed frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using KeraLua;
using KLua = KeraLua.Lua;

namespace XLua
{
    public partial class ObjectTranslator
    {
        const string Bootstrap = @"
local C = ...
local error, pairs, rawset, setmetatable, tostring, type = error, pairs, rawset, setmetatable, tostring, type
local function ret(ok, ...)
    if not ok then error((...), 0) end
    return ...
end
local function wrap(f)
    return function(...) return ret(f(...)) end
end
local function wrapall(t)
    for k, v in pairs(t) do
        if type(v) == 'function' then t[k] = wrap(v) end
    end
end
wrapall(C)
local H = { traceback = debug.traceback, cache = setmetatable({}, { __mode = 'v' }) }
local function common(meta)
    meta.__gc, meta.__tostring, meta.__eq, meta.__cs = C.gc, C.tostring, C.eq, true
    return meta
end
function H.makeobj(meta, methods, getters, setters, indexer, newindexer)
    wrapall(meta) wrapall(methods) wrapall(getters) wrapall(setters)
    indexer = indexer and wrap(indexer)
    newindexer = newindexer and wrap(newindexer)
    meta.__index = function(o, k)
        local m = methods[k]
        if m ~= nil then return m end
        local g = getters[k]
        if g then return g(o) end
        if indexer then
            local found, v = indexer(o, k)
            if found then return v end
        end
    end
    meta.__newindex = function(o, k, v)
        local s = setters[k]
        if s then return s(o, v) end
        if not (newindexer and newindexer(o, k, v)) then
            error('cannot set ' .. tostring(k) .. ', no such field', 2)
        end
    end
    return common(meta)
end
function H.reflectobj()
    local methods = {}
    return common({
        __index = function(o, k)
            local m = methods[k]
            if m then return m end
            local kind, v = C.objindex(o, k)
            if kind == 2 then
                m = function(self, ...) return C.callmethod(self, k, ...) end
                methods[k] = m
                return m
            end
            return v
        end,
        __newindex = C.objnewindex,
        __call = function(o, ...) return C.callmethod(o, 'Invoke', ...) end,
    })
end
function H.makecls(cls, meta, getters, setters, id, reflective)
    wrapall(cls) wrapall(meta) wrapall(getters) wrapall(setters)
    meta.__index = function(t, k)
        local g = getters[k]
        if g then return g() end
        local kind, v = C.clsindex(id, k)
        if kind == 2 then
            v = function(...) return C.callstatic(id, k, ...) end
            rawset(t, k, v)
        end
        return v
    end
    meta.__newindex = function(t, k, v)
        local s = setters[k]
        if s then return s(v) end
        C.clsnewindex(id, k, v)
    end
    if reflective then
        meta.__call = function(c, ...) return C.newobj(id, ...) end
    end
    return setmetatable(cls, meta)
end
function H.reflectcls(id)
    return H.makecls({}, {}, {}, {}, id, true)
end
local function namespace(path)
    return setmetatable({}, { __index = function(t, k)
        if type(k) ~= 'string' then return nil end
        local full = path and path .. '.' .. k or k
        local v = C.findtype(full)
        if v == nil then v = namespace(full) end
        rawset(t, k, v)
        return v
    end })
end
CS = namespace(nil)
return H
";

        readonly LuaEnv env;
        readonly Dictionary<int, object> objects = new Dictionary<int, object>();
        readonly Dictionary<object, int> ids = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        int nextId = 1;
        readonly Dictionary<Type, Action<IntPtr>> wraps = new Dictionary<Type, Action<IntPtr>>();
        readonly HashSet<Type> loaded = new HashSet<Type>();
        readonly Dictionary<Type, int> metas = new Dictionary<Type, int>();
        readonly Dictionary<Type, int> classes = new Dictionary<Type, int>();
        readonly List<Type> types = new List<Type>();
        // Native Lua holds only pointers to these: kept here while the state lives.
        readonly List<KeraLua.LuaFunction> trampolines = new List<KeraLua.LuaFunction>();
        readonly Dictionary<(IntPtr, Type), Delegate> delegates = new Dictionary<(IntPtr, Type), Delegate>();
        readonly int helpers, cache;

        /// <summary>Hands every generated wrap to DelayWrapLoader (src/XLua/Gen).</summary>
        partial void AddGeneratedWraps();

        internal ObjectTranslator(LuaEnv env, KLua lua)
        {
            this.env = env;
            AddGeneratedWraps();
            IntPtr L = lua.Handle;
            ObjectTranslatorPool.Instance.Add(L, this);
            var functions = new (string, XLua.LuaDLL.lua_CSFunction)[]
            {
                ("findtype", FindType), ("clsindex", ClsIndex), ("clsnewindex", ClsNewIndex), ("newobj", NewObj),
                ("callstatic", CallStatic), ("objindex", ObjIndex), ("objnewindex", ObjNewIndex),
                ("callmethod", CallMethod), ("gc", Gc), ("tostring", ToStr), ("eq", Eq),
            };
            if (lua.LoadString(Bootstrap, "xlua") != LuaStatus.OK)
                throw new LuaException(lua.ToString(-1, false));
            lua.CreateTable(0, functions.Length);
            foreach (var (name, f) in functions)
            {
                lua.PushString(name);
                PushFunction(L, f);
                lua.RawSet(-3);
            }
            if (lua.PCall(1, 1, 0) != LuaStatus.OK)
                throw new LuaException(lua.ToString(-1, false));
            lua.PushString("cache");
            lua.RawGet(-2);
            cache = lua.Ref(LuaRegistry.Index);
            helpers = lua.Ref(LuaRegistry.Index);
        }

        /// <summary>The wrap's __Register runs when Lua first meets the type.</summary>
        public void DelayWrapLoader(Type type, Action<IntPtr> loader)
        {
            wraps[type] = loader;
        }

        static KLua S(IntPtr L) { return KLua.FromIntPtr(L); }

        static ObjectTranslator T(IntPtr L) { return ObjectTranslatorPool.Instance.Find(L); }

        internal void PushFunction(IntPtr L, XLua.LuaDLL.lua_CSFunction f)
        {
            KeraLua.LuaFunction trampoline = l => Call(f, l);
            trampolines.Add(trampoline);
            S(L).PushCFunction(trampoline);
        }

        static int Call(XLua.LuaDLL.lua_CSFunction f, IntPtr L)
        {
            int n;
            try
            {
                n = f(L);
            }
            catch (Exception e)
            {
                n = 0;
                XLua.LuaDLL.Lua.luaL_error(L, "c# exception:" + (e is TargetInvocationException ? e.InnerException : e));
            }
            var s = S(L);
            string error = XLua.LuaDLL.Lua.TakeError();
            if (error != null)
            {
                s.PushBoolean(false);
                s.PushString(error);
                return 2;
            }
            s.PushBoolean(true);
            s.Insert(-n - 1);
            return n + 1;
        }

        internal void PushHelper(IntPtr L, string name)
        {
            var s = S(L);
            s.RawGetInteger(LuaRegistry.Index, helpers);
            s.PushString(name);
            s.RawGet(-2);
            s.Remove(-2);
        }

        /// <summary>Calls a bootstrap helper on the nargs values at the top; leaves its result.</summary>
        void CallHelper(IntPtr L, string name, int nargs)
        {
            var s = S(L);
            PushHelper(L, name);
            s.Insert(-nargs - 1);
            if (s.PCall(nargs, 1, 0) != LuaStatus.OK)
            {
                string e = s.ToString(-1, false);
                s.Pop(1);
                throw new LuaException(e);
            }
        }

        /// <summary>Ends Utils' object or class registration: the four tables on the stack.</summary>
        internal void EndRegister(IntPtr L, Type type, bool isClass, XLua.LuaDLL.lua_CSFunction indexer,
            XLua.LuaDLL.lua_CSFunction newIndexer)
        {
            var s = S(L);
            for (int i = 0; i < 4; ++i)
                s.PushCopy(-4);
            if (isClass)
            {
                s.PushInteger(TypeId(type));
                s.PushBoolean(false);
                CallHelper(L, "makecls", 6);
                classes[type] = s.Ref(LuaRegistry.Index);
            }
            else
            {
                if (indexer == null) s.PushNil(); else PushFunction(L, indexer);
                if (newIndexer == null) s.PushNil(); else PushFunction(L, newIndexer);
                CallHelper(L, "makeobj", 6);
                metas[type] = s.Ref(LuaRegistry.Index);
            }
            s.Pop(4);
        }

        int TypeId(Type type)
        {
            int id = types.IndexOf(type);
            if (id < 0)
            {
                types.Add(type);
                id = types.Count - 1;
            }
            return id;
        }

        void Load(IntPtr L, Type type)
        {
            if (wraps.TryGetValue(type, out var register) && loaded.Add(type))
                register(L);
        }

        void PushClass(IntPtr L, Type type)
        {
            var s = S(L);
            Load(L, type);
            if (!classes.TryGetValue(type, out int r))
            {
                s.PushInteger(TypeId(type));
                CallHelper(L, "reflectcls", 1);
                classes[type] = r = s.Ref(LuaRegistry.Index);
            }
            s.RawGetInteger(LuaRegistry.Index, r);
        }

        void PushMeta(IntPtr L, Type type)
        {
            var s = S(L);
            Load(L, type);
            if (!metas.TryGetValue(type, out int r))
            {
                CallHelper(L, "reflectobj", 0);
                metas[type] = r = s.Ref(LuaRegistry.Index);
            }
            s.RawGetInteger(LuaRegistry.Index, r);
        }

        /// <summary>
        /// nil, booleans, strings and numbers as Lua values; anything else (enums and structs as
        /// boxed copies) as userdata. A C# object pushed again is the same userdata while it lives.
        /// </summary>
        public void Push(IntPtr L, object o)
        {
            // This differs from XLua for three kinds of value. A byte[] becomes userdata here,
            // where XLua pushes a Lua string. An IntPtr becomes userdata, where XLua pushes light
            // userdata. A LuaTable or LuaFunction becomes a userdata for the C# object, where XLua
            // pushes the Lua value it refers to.
            var s = S(L);
            switch (o)
            {
                case null: s.PushNil(); return;
                case bool b: s.PushBoolean(b); return;
                case string str: s.PushString(str); return;
                case double d: s.PushNumber(d); return;
                case float f: s.PushNumber(f); return;
                case decimal m: s.PushNumber((double)m); return;
            }
            var type = o.GetType();
            if (type.IsPrimitive && type != typeof(IntPtr) && type != typeof(UIntPtr))
            {
                s.PushInteger(Convert.ToInt64(o));
                return;
            }
            bool byRef = !type.IsValueType;
            if (byRef && ids.TryGetValue(o, out int old))
            {
                s.RawGetInteger(LuaRegistry.Index, cache);
                if (s.RawGetInteger(-1, old) == LuaType.UserData)
                {
                    s.Remove(-2);
                    return;
                }
                s.Pop(2);
            }
            int id = nextId++;
            objects[id] = o;
            if (byRef)
                ids[o] = id;
            Marshal.WriteInt32(s.NewUserData(4), id);
            PushMeta(L, type);
            s.SetMetaTable(-2);
            if (byRef)
            {
                s.RawGetInteger(LuaRegistry.Index, cache);
                s.PushCopy(-2);
                s.RawSetInteger(-2, id);
                s.Pop(1);
            }
        }

        /// <summary>The C# object of a userdata made by Push; null for anything else.</summary>
        public object FastGetCSObj(IntPtr L, int index)
        {
            var s = S(L);
            index = s.AbsIndex(index);
            if (s.Type(index) != LuaType.UserData || !s.GetMetaTable(index))
                return null;
            s.PushString("__cs");
            s.RawGet(-2);
            bool ours = s.ToBoolean(-1);
            s.Pop(2);
            return ours && objects.TryGetValue(Marshal.ReadInt32(s.ToUserData(index)), out var o) ? o : null;
        }

        public bool Assignable<T>(IntPtr L, int index)
        {
            return Assignable(L, index, typeof(T));
        }

        bool Assignable(IntPtr L, int index, Type type)
        {
            var s = S(L);
            var t = s.Type(index);
            if (t == LuaType.None || t == LuaType.Nil)
                return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            switch (t)
            {
                case LuaType.Boolean:
                    return type == typeof(bool) || type == typeof(object);
                case LuaType.Number:
                    return type.IsPrimitive && type != typeof(bool) || type.IsEnum || type == typeof(decimal) || type == typeof(object);
                case LuaType.String:
                    return type == typeof(string) || type.IsEnum || type == typeof(object);
                case LuaType.UserData:
                    return type.IsInstanceOfType(FastGetCSObj(L, index));
                case LuaType.Table:
                    // In this stub only structs accept a table. XLua also maps a table to classes,
                    // interfaces, arrays, List, Dictionary and LuaTable.
                    return type.IsValueType && !type.IsPrimitive && !type.IsEnum;
                case LuaType.Function:
                    return typeof(Delegate).IsAssignableFrom(type);
            }
            return false;
        }

        /// <summary>
        /// The Lua value as the given type: numbers to numeric types and enums, strings to enums by
        /// name, a table to a struct by its fields (e.g. {x=1, y=2, z=3}), a function to a delegate.
        /// </summary>
        public object GetObject(IntPtr L, int index, Type type)
        {
            var s = S(L);
            type = Nullable.GetUnderlyingType(type) ?? type;
            switch (s.Type(index))
            {
                case LuaType.Boolean:
                    return s.ToBoolean(index);
                case LuaType.Number:
                    if (type == typeof(object))
                        return s.IsInteger(index) ? (object)s.ToInteger(index) : s.ToNumber(index);
                    double d = s.ToNumber(index);
                    if (type.IsEnum)
                        return Enum.ToObject(type, (long)d);
                    if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                        return Convert.ChangeType(d, type);
                    return Convert.ChangeType(Math.Truncate(d), type);
                // A Lua string given for a byte[] stays a string here. XLua converts such a string
                // to bytes.
                case LuaType.String:
                    string str = s.ToString(index, false);
                    return type.IsEnum ? Enum.Parse(type, str) : str;
                case LuaType.UserData:
                    return FastGetCSObj(L, index);
                // When the target type is object, a table or a function gives null here. XLua
                // returns a LuaTable or a LuaFunction instead.
                case LuaType.Table:
                    return type.IsValueType ? TableToStruct(L, s.AbsIndex(index), type) : null;
                case LuaType.Function:
                    return typeof(Delegate).IsAssignableFrom(type) ? GetDelegate(L, index, type) : null;
            }
            return null;
        }

        object TableToStruct(IntPtr L, int index, Type type)
        {
            var s = S(L);
            object v = Activator.CreateInstance(type);
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                s.PushString(f.Name);
                if (s.RawGet(index) != LuaType.Nil)
                    f.SetValue(v, Value(L, -1, f.FieldType));
                s.Pop(1);
            }
            return v;
        }

        /// <summary>GetObject, with nil as the type's default value.</summary>
        object Value(IntPtr L, int index, Type type)
        {
            return GetObject(L, index, type) ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
        }

        public void Get<T>(IntPtr L, int index, out T v)
        {
            v = (T)Value(L, index, typeof(T));
        }

        public T GetDelegate<T>(IntPtr L, int index) where T : class
        {
            return (T)(object)GetDelegate(L, index, typeof(T));
        }

        /// <summary>
        /// A delegate calling the Lua function at index; the same function gives the same delegate,
        /// so a handler added with "+" is removed with "-".
        /// </summary>
        Delegate GetDelegate(IntPtr L, int index, Type type)
        {
            var s = S(L);
            if (s.Type(index) == LuaType.UserData)
                return FastGetCSObj(L, index) as Delegate;
            if (s.Type(index) != LuaType.Function)
                return null;
            var key = (s.ToPointer(index), type);
            if (!delegates.TryGetValue(key, out var d))
            {
                s.PushCopy(index);
                delegates[key] = d = new XLua.LuaFunction(env, s.Ref(LuaRegistry.Index)).Cast(type);
            }
            return d;
        }

        // ---- C# functions of the bootstrap (reflection for types without a wrap) ----

        static int FindType(IntPtr L)
        {
            string name = S(L).ToString(1, false);
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
            if (type == null)
                S(L).PushNil();
            else
                T(L).PushClass(L, type);
            return 1;
        }

        /// <summary>Pushes 1 and a field's or property's value, or 2 for a method, or 0.</summary>
        int PushMember(IntPtr L, Type type, object target, string name)
        {
            var s = S(L);
            var flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            var f = type.GetField(name, flags);
            var p = type.GetProperties(flags).FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
            if (f != null || p != null)
            {
                s.PushInteger(1);
                Push(L, f != null ? f.GetValue(target) : p.GetValue(target));
                return 2;
            }
            s.PushInteger(type.GetMethods(flags).Any(m => m.Name == name) ? 2 : 0);
            return 1;
        }

        bool SetMember(IntPtr L, Type type, object target, string name, int index)
        {
            var flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            var f = type.GetField(name, flags);
            if (f != null)
                f.SetValue(target, Value(L, index, f.FieldType));
            var p = f == null ? type.GetProperties(flags).FirstOrDefault(x => x.Name == name && x.CanWrite) : null;
            if (p != null)
                p.SetValue(target, Value(L, index, p.PropertyType));
            return f != null || p != null;
        }

        /// <summary>Calls the first candidate whose parameters take the arguments from first on.</summary>
        int Invoke(IntPtr L, IEnumerable<MethodBase> candidates, object target, int first, string what)
        {
            int n = S(L).GetTop() - first + 1;
            foreach (var m in candidates)
            {
                var ps = m.GetParameters();
                // Only an exact parameter count matches here, and the first overload that fits
                // wins. XLua's reflection calls also accept omitted optional parameters and params
                // arrays.
                if (ps.Length != n || !ps.Select((p, i) => Assignable(L, first + i, p.ParameterType)).All(ok => ok))
                    continue;
                var args = ps.Select((p, i) => Value(L, first + i, p.ParameterType)).ToArray();
                object r = m is ConstructorInfo c ? c.Invoke(args) : m.Invoke(target, args);
                if (m is MethodInfo mi && mi.ReturnType == typeof(void))
                    return 0;
                Push(L, r);
                return 1;
            }
            return XLua.LuaDLL.Lua.luaL_error(L, "invalid arguments to " + what + "!");
        }

        static int ClsIndex(IntPtr L)
        {
            var t = T(L);
            var s = S(L);
            var type = t.types[(int)s.ToInteger(1)];
            string name = s.ToString(2, false);
            var nested = name == null ? null : type.GetNestedType(name);
            if (nested != null)
            {
                s.PushInteger(1);
                t.PushClass(L, nested);
                return 2;
            }
            if (name != null && !t.wraps.ContainsKey(type))
                return t.PushMember(L, type, null, name);
            s.PushInteger(0);
            return 1;
        }

        static int ClsNewIndex(IntPtr L)
        {
            var t = T(L);
            var type = t.types[(int)S(L).ToInteger(1)];
            string name = S(L).ToString(2, false);
            if (name == null || t.wraps.ContainsKey(type) || !t.SetMember(L, type, null, name, 3))
                return XLua.LuaDLL.Lua.luaL_error(L, "cannot set " + type.FullName + "." + name + ", no such static field");
            return 0;
        }

        static int NewObj(IntPtr L)
        {
            var t = T(L);
            var type = t.types[(int)S(L).ToInteger(1)];
            if (S(L).GetTop() == 1 && type.IsValueType)
            {
                t.Push(L, Activator.CreateInstance(type));
                return 1;
            }
            return t.Invoke(L, type.GetConstructors(), null, 2, type.FullName + " constructor");
        }

        static int CallStatic(IntPtr L)
        {
            var t = T(L);
            var type = t.types[(int)S(L).ToInteger(1)];
            string name = S(L).ToString(2, false);
            var methods = type.GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.Name == name);
            return t.Invoke(L, methods, null, 3, type.FullName + "." + name);
        }

        static int ObjIndex(IntPtr L)
        {
            var t = T(L);
            var s = S(L);
            object o = t.FastGetCSObj(L, 1);
            if (o is IList list && s.Type(2) == LuaType.Number)
            {
                s.PushInteger(1);
                t.Push(L, list[XLua.LuaDLL.Lua.xlua_tointeger(L, 2)]);
                return 2;
            }
            if (o == null || s.Type(2) != LuaType.String)
            {
                s.PushInteger(0);
                return 1;
            }
            return t.PushMember(L, o.GetType(), o, s.ToString(2, false));
        }

        static int ObjNewIndex(IntPtr L)
        {
            var t = T(L);
            var s = S(L);
            object o = t.FastGetCSObj(L, 1);
            if (o is IList list && s.Type(2) == LuaType.Number)
            {
                var lt = list.GetType();
                var item = lt.IsArray ? lt.GetElementType() : lt.IsGenericType ? lt.GetGenericArguments()[0] : typeof(object);
                list[XLua.LuaDLL.Lua.xlua_tointeger(L, 2)] = t.Value(L, 3, item);
                return 0;
            }
            string name = s.ToString(2, false);
            if (o == null || name == null || !t.SetMember(L, o.GetType(), o, name, 3))
                return XLua.LuaDLL.Lua.luaL_error(L, "cannot set " + name + ", no such field");
            return 0;
        }

        static int CallMethod(IntPtr L)
        {
            var t = T(L);
            object o = t.FastGetCSObj(L, 1);
            string name = S(L).ToString(2, false);
            if (o == null)
                return XLua.LuaDLL.Lua.luaL_error(L, "call " + name + " on a C# object, with ':'");
            var methods = o.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == name);
            return t.Invoke(L, methods, o, 3, o.GetType().FullName + "." + name);
        }

        static int Gc(IntPtr L)
        {
            var t = T(L);
            int id = Marshal.ReadInt32(S(L).ToUserData(1));
            if (t.objects.Remove(id, out var o) && t.ids.TryGetValue(o, out int current) && current == id)
                t.ids.Remove(o);
            return 0;
        }

        static int ToStr(IntPtr L)
        {
            S(L).PushString(T(L).FastGetCSObj(L, 1)?.ToString() ?? "null");
            return 1;
        }

        static int Eq(IntPtr L)
        {
            var t = T(L);
            S(L).PushBoolean(Equals(t.FastGetCSObj(L, 1), t.FastGetCSObj(L, 2)));
            return 1;
        }
    }

    public class ObjectTranslatorPool
    {
        public static ObjectTranslatorPool Instance { get; } = new ObjectTranslatorPool();

        readonly Dictionary<IntPtr, ObjectTranslator> translators = new Dictionary<IntPtr, ObjectTranslator>();

        internal void Add(IntPtr L, ObjectTranslator translator)
        {
            lock (translators)
                translators[L] = translator;
        }

        internal void Remove(IntPtr L)
        {
            lock (translators)
                translators.Remove(L);
        }

        /// <summary>The translator of the state L, or of the main state of the coroutine L.</summary>
        public ObjectTranslator Find(IntPtr L)
        {
            lock (translators)
            {
                if (translators.TryGetValue(L, out var translator))
                    return translator;
                translators.TryGetValue(KLua.FromIntPtr(L).MainThread.Handle, out translator);
                return translator;
            }
        }
    }
}
