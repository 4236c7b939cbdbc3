// Stand-in for the SLua library (the Lua binding), handing the Lua work on to KeraLua: Lua values
// held from C# (LuaVar, LuaTable, LuaFunction), each a reference in the Lua registry.
using System;
using KeraLua;
using KLua = KeraLua.Lua;

namespace SLua
{
    public class LuaVar : IDisposable
    {
        internal LuaState state;
        internal int valueref;

        internal LuaVar(LuaState state, int valueref)
        {
            this.state = state;
            this.valueref = valueref;
        }

        // Not on the game's thread: the reference is freed at the state's next new reference.
        ~LuaVar()
        {
            if (valueref != 0) state.deadRefs.Enqueue(valueref);
        }

        public void Dispose()
        {
            if (valueref != 0) state.lua.Unref(LuaRegistry.Index, valueref);
            valueref = 0;
            GC.SuppressFinalize(this);
        }

        public IntPtr L
        {
            get { return state.L; }
        }

        internal void push(KLua lua)
        {
            lua.RawGetInteger(LuaRegistry.Index, valueref);
        }
    }

    public class LuaTable : LuaVar
    {
        internal LuaTable(LuaState state, int valueref) : base(state, valueref)
        {
        }

        internal object this[string key]
        {
            get { return state.protectedGet(state.getFieldRef, this, key); }
        }

        // Calls table[fn](args...) without self.
        public object invoke(string func, params object[] args)
        {
            LuaFunction f = this[func] as LuaFunction;
            if (f == null) throw new Exception("Can't find " + func + " function");
            try { return f.call(args); }
            finally { f.Dispose(); }
        }
    }

    public class LuaFunction : LuaVar
    {
        internal LuaFunction(LuaState state, int valueref) : base(state, valueref)
        {
        }

        // A Lua error is logged and gives null; several results come back as object[].
        public object call(params object[] args)
        {
            KLua lua = state.lua;
            int top = LuaObject.pushTry(L);
            int n = args != null ? args.Length : 0;
            for (int i = 0; i < n; i++) LuaObject.push(lua, args[i]);
            object ret = null;
            if (pcall(n, top))
            {
                int count = lua.GetTop() - top;
                if (count == 1) ret = LuaObject.toObject(lua, top + 1, typeof(object));
                else if (count > 1)
                {
                    object[] all = new object[count];
                    for (int i = 0; i < count; i++) all[i] = LuaObject.toObject(lua, top + 1 + i, typeof(object));
                    ret = all;
                }
            }
            lua.SetTop(top - 1);
            return ret;
        }

        // Calls with the nArgs values on top of the stack, leaving all results there.
        public bool pcall(int nArgs, int errFunc)
        {
            KLua lua = state.lua;
            push(lua);
            lua.Insert(-(nArgs + 1));
            if (lua.PCall(nArgs, -1, errFunc) != LuaStatus.OK)
            {
                UnityEngine.Debug.LogError(lua.ToString(-1, false));
                lua.Pop(1);
                return false;
            }
            return true;
        }
    }
}
