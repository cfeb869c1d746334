// Stand-in for the XLua runtime's LuaEnv, LuaFunction and LuaException: a Lua 5.4 state (KeraLua's
// native Lua) with the standard libraries and the CS table, running chunks. One lock guards the
// state, since a delegate made from a Lua function may be called on another thread.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using KeraLua;
using KLua = KeraLua.Lua;

namespace XLua
{
    public class LuaException : Exception
    {
        public LuaException(string message) : base(message)
        {
        }
    }

    public class LuaEnv : IDisposable
    {
        readonly object luaLock = new object();
        KLua lua;
        internal readonly ObjectTranslator translator;

        public LuaEnv()
        {
            lua = new KLua();
            lua.Encoding = Encoding.UTF8;
            translator = new ObjectTranslator(this, lua);
        }

        /// <summary>
        /// Runs a chunk and returns its results; a Lua error (or a wrap's luaL_error) is thrown as a
        /// LuaException with the message and the Lua stack.
        /// </summary>
        public object[] DoString(string chunk, string chunkName = "chunk")
        {
            lock (luaLock)
            {
                if (lua == null)
                    throw new ObjectDisposedException(nameof(LuaEnv));
                IntPtr L = lua.Handle;
                int top = lua.GetTop();
                translator.PushHelper(L, "traceback");
                if (lua.LoadString(chunk, chunkName) != LuaStatus.OK || lua.PCall(0, -1, top + 1) != LuaStatus.OK)
                    Throw(top);
                var results = new object[lua.GetTop() - top - 1];
                for (int i = 0; i < results.Length; ++i)
                    results[i] = translator.GetObject(L, top + 2 + i, typeof(object));
                lua.SetTop(top);
                return results;
            }
        }

        /// <summary>Calls the function kept at reference; its first result as ret. Once disposed, does nothing.</summary>
        internal object Call(int reference, object[] args, Type ret)
        {
            object none = ret.IsValueType && ret != typeof(void) ? Activator.CreateInstance(ret) : null;
            lock (luaLock)
            {
                if (lua == null)
                    return none;
                IntPtr L = lua.Handle;
                int top = lua.GetTop();
                translator.PushHelper(L, "traceback");
                lua.RawGetInteger(LuaRegistry.Index, reference);
                foreach (var a in args)
                    translator.Push(L, a);
                if (lua.PCall(args.Length, 1, top + 1) != LuaStatus.OK)
                    Throw(top);
                object r = ret == typeof(void) ? null : translator.GetObject(L, -1, ret) ?? none;
                lua.SetTop(top);
                return r;
            }
        }

        void Throw(int top)
        {
            string message = lua.ToString(-1, false) ?? "error object is a " + lua.Type(-1);
            lua.SetTop(top);
            throw new LuaException(message);
        }

        public void Dispose()
        {
            lock (luaLock)
            {
                if (lua == null)
                    return;
                IntPtr L = lua.Handle;
                // Closing runs the __gc of every userdata, which needs the translator.
                lua.Dispose();
                lua = null;
                ObjectTranslatorPool.Instance.Remove(L);
            }
        }
    }

    /// <summary>A Lua function kept in the registry, callable from C# as a delegate.</summary>
    public class LuaFunction
    {
        readonly LuaEnv env;
        readonly int reference;

        internal LuaFunction(LuaEnv env, int reference)
        {
            this.env = env;
            this.reference = reference;
        }

        public object Call(object[] args, Type ret)
        {
            return env.Call(reference, args, ret);
        }

        /// <summary>A delegate of type whose parameters become the function's arguments.</summary>
        internal Delegate Cast(Type type)
        {
            var invoke = type.GetMethod("Invoke");
            var ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression body = Expression.Call(Expression.Constant(this), typeof(LuaFunction).GetMethod(nameof(Call)),
                Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))),
                Expression.Constant(invoke.ReturnType));
            if (invoke.ReturnType != typeof(void))
                body = Expression.Convert(body, invoke.ReturnType);
            return Expression.Lambda(type, body, ps).Compile();
        }
    }
}
