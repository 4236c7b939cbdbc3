// Stand-in for the SLua library (the Lua binding), handing the Lua work on to KeraLua: the Lua
// state (loader, globals, the cache that gives each C# object one userdata) and LuaSvr, which
// binds the classes and runs the main script.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using KeraLua;
using KLua = KeraLua.Lua;

namespace SLua
{
    public class LuaState
    {
        public delegate byte[] LoaderDelegate(string fn);

        public static LuaState main;
        // Every state made stays here, so no finalizer closes one while C# still holds its values.
        static Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();

        public LoaderDelegate loaderDelegate;
        internal KLua lua;

        // C# objects handed to Lua: a userdata holds an index into objs; cache (a weak Lua table,
        // index -> userdata) hands the same userdata back while Lua still holds it.
        List<object> objs = new List<object> { null };
        Stack<int> freeSlots = new Stack<int>();
        Dictionary<object, int> slotOf = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        int cacheRef;

        internal Dictionary<Type, LuaClassInfo> classes = new Dictionary<Type, LuaClassInfo>();
        internal Dictionary<Type, LuaClassInfo> reflected = new Dictionary<Type, LuaClassInfo>();
        internal List<LuaClassInfo> classList = new List<LuaClassInfo>();
        internal int wrapRef, errorRef, getFieldRef, getPathRef;
        internal ConcurrentQueue<int> deadRefs = new ConcurrentQueue<int>();

        // Every function C# hands to Lua follows the wrappers' rule (true + results, or false +
        // message); wrap() turns a false into a Lua error, so no error unwinds through C# frames.
        const string Boot = @"
local mt, index, newindex, tostr, gc, log, load = ...
local function chk(ok, ...)
    if ok then return ... end
    error((...), 2)
end
local function wrap(f) return function(...) return chk(f(...)) end end
mt.__index = wrap(index)
mt.__newindex = wrap(newindex)
mt.__tostring = wrap(tostr)
mt.__gc = gc
print = function(...)
    local t = table.pack(...)
    for i = 1, t.n do t[i] = tostring(t[i]) end
    log(table.concat(t, '\t'))
end
local loadcs = wrap(load)
table.insert(package.searchers, 2, function(name)
    local f = loadcs(name)
    if f then return f, name end
    return '\n\tno file from the loader: ' .. name
end)
return wrap,
    function(m) return debug.traceback(tostring(m), 2) end,
    function(t, k) return t[k] end,
    function(path)
        local v = _G
        for k in string.gmatch(path, '[^.]+') do
            if type(v) ~= 'table' and type(v) ~= 'userdata' then return nil end
            v = v[k]
        end
        return v
    end";

        public LuaState()
        {
            lua = new KLua(true);
            lua.Encoding = Encoding.UTF8;
            states[lua.Handle] = this;
            main = this;

            lua.NewTable();
            lua.PushString("v");
            lua.SetField(-2, "__mode");
            lua.PushCopy(-1);
            lua.SetMetaTable(-2);
            cacheRef = lua.Ref(LuaRegistry.Index);

            if (lua.LoadString(Boot, "slua") != LuaStatus.OK) throw new Exception(lua.ToString(-1, false));
            lua.NewMetaTable(LuaObject.ObjectMeta);
            lua.PushCFunction(LuaObject.objIndexFn);
            lua.PushCFunction(LuaObject.objNewIndexFn);
            lua.PushCFunction(LuaObject.objToStringFn);
            lua.PushCFunction(LuaObject.objGcFn);
            lua.PushCFunction(LuaObject.logFn);
            lua.PushCFunction(LuaObject.loadFn);
            lua.Call(7, 4);
            getPathRef = lua.Ref(LuaRegistry.Index);
            getFieldRef = lua.Ref(LuaRegistry.Index);
            errorRef = lua.Ref(LuaRegistry.Index);
            wrapRef = lua.Ref(LuaRegistry.Index);
        }

        public IntPtr L
        {
            get { return lua.Handle; }
        }

        internal static LuaState get(KLua l)
        {
            return states[l.MainThread.Handle];
        }

        public LuaTable getTable(string key)
        {
            return getObject(key) as LuaTable;
        }

        internal LuaFunction getFunction(string key)
        {
            return getObject(key) as LuaFunction;
        }

        // A global by dotted path, read inside a protected call.
        internal object getObject(string path)
        {
            return protectedGet(getPathRef, null, path);
        }

        internal object protectedGet(int helper, LuaVar table, string key)
        {
            int top = lua.GetTop();
            lua.RawGetInteger(LuaRegistry.Index, helper);
            if (table != null) table.push(lua);
            lua.PushString(key);
            object ret = null;
            if (lua.PCall(table != null ? 2 : 1, 1, 0) == LuaStatus.OK)
                ret = LuaObject.toObject(lua, -1, typeof(object));
            else
                UnityEngine.Debug.LogError(lua.ToString(-1, false));
            lua.SetTop(top);
            return ret;
        }

        public object doFile(string fn)
        {
            byte[] bytes = loaderDelegate != null ? loaderDelegate(fn) : null;
            if (bytes == null) throw new Exception("Can't find lua file " + fn);
            return doBuffer(bytes, fn);
        }

        internal object doBuffer(byte[] bytes, string fn)
        {
            int top = lua.GetTop();
            if (lua.LoadBuffer(bytes, "@" + fn) != LuaStatus.OK)
            {
                string err = lua.ToString(-1, false);
                lua.SetTop(top);
                throw new Exception(err);
            }
            LuaFunction chunk = new LuaFunction(this, newRef(lua));
            try { return chunk.call(); }
            finally { chunk.Dispose(); }
        }

        // Pops the value on top of l (this state or one of its coroutines) into the registry.
        internal int newRef(KLua l)
        {
            int dead;
            while (deadRefs.TryDequeue(out dead)) l.Unref(LuaRegistry.Index, dead);
            return l.Ref(LuaRegistry.Index);
        }

        internal void pushObject(KLua l, object o)
        {
            int slot;
            if (slotOf.TryGetValue(o, out slot))
            {
                l.RawGetInteger(LuaRegistry.Index, cacheRef);
                if (l.RawGetInteger(-1, slot) == LuaType.UserData)
                {
                    l.Remove(-2);
                    return;
                }
                l.Pop(2);
            }
            if (freeSlots.Count > 0)
            {
                slot = freeSlots.Pop();
                objs[slot] = o;
            }
            else
            {
                slot = objs.Count;
                objs.Add(o);
            }
            Marshal.WriteInt32(l.NewUserData(4), slot);
            l.SetMetaTable(LuaObject.ObjectMeta);
            slotOf[o] = slot;
            l.RawGetInteger(LuaRegistry.Index, cacheRef);
            l.PushCopy(-2);
            l.RawSetInteger(-2, slot);
            l.Pop(1);
        }

        internal object objectAt(KLua l, int index)
        {
            IntPtr p = l.TestUserData(index, LuaObject.ObjectMeta);
            return p == IntPtr.Zero ? null : objs[Marshal.ReadInt32(p)];
        }

        internal void freeObject(KLua l, int index)
        {
            int slot = Marshal.ReadInt32(l.ToUserData(index));
            object o = objs[slot];
            objs[slot] = null;
            freeSlots.Push(slot);
            int now;
            if (o != null && slotOf.TryGetValue(o, out now) && now == slot) slotOf.Remove(o);
        }

        // Pushes wrap(f), f being a C function with the given upvalues already on the stack.
        internal void pushWrapped(KLua l, KeraLua.LuaFunction f, int upvalues)
        {
            l.PushCClosure(f, upvalues);
            l.RawGetInteger(LuaRegistry.Index, wrapRef);
            l.Insert(-2);
            l.Call(1, 1);
        }

        internal void pushMethod(KLua l, LuaMember m)
        {
            if (m.fnRef == 0)
            {
                m.native = new KeraLua.LuaFunction(m.call);
                pushWrapped(l, m.native, 0);
                m.fnRef = newRef(l);
            }
            l.RawGetInteger(LuaRegistry.Index, m.fnRef);
        }

        // A class's members by name: the registered classes from the object's own type upward,
        // then reflection on the type itself.
        internal LuaMember findMember(Type t, string name, bool instance)
        {
            LuaMember m;
            LuaClassInfo ci;
            for (Type b = t; b != null; b = b.BaseType)
                if (classes.TryGetValue(b, out ci) && ci.members(instance).TryGetValue(name, out m)) return m;
            return reflect(t).members(instance).TryGetValue(name, out m) ? m : null;
        }

        internal LuaClassInfo reflect(Type t)
        {
            LuaClassInfo ci;
            if (!reflected.TryGetValue(t, out ci)) reflected[t] = ci = LuaReflect.build(t);
            return ci;
        }

        // The class table: a global (nested tables for namespaces) whose metatable reaches the
        // static members and, when called, the constructor.
        internal void register(LuaClassInfo ci)
        {
            ci.id = classList.Count;
            classList.Add(ci);
            classes[ci.type] = ci;
            lua.NewTable();
            lua.NewTable();
            lua.PushInteger(ci.id);
            pushWrapped(lua, LuaObject.staticIndexFn, 1);
            lua.SetField(-2, "__index");
            lua.PushInteger(ci.id);
            pushWrapped(lua, LuaObject.staticNewIndexFn, 1);
            lua.SetField(-2, "__newindex");
            lua.PushInteger(ci.id);
            pushWrapped(lua, LuaObject.constructFn, 1);
            lua.SetField(-2, "__call");
            lua.SetMetaTable(-2);

            string[] parts = ci.name.Split('.');
            lua.PushGlobalTable();
            for (int i = 0; i < parts.Length - 1; i++)
            {
                lua.PushString(parts[i]);
                if (lua.RawGet(-2) != LuaType.Table)
                {
                    lua.Pop(1);
                    lua.NewTable();
                    lua.PushString(parts[i]);
                    lua.PushCopy(-2);
                    lua.RawSet(-4);
                }
                lua.Remove(-2);
            }
            lua.PushString(parts[parts.Length - 1]);
            lua.PushCopy(-3);
            lua.RawSet(-3);
            lua.Pop(2);
        }

        // The generated wrappers (LuaObject subclasses with a static reg) first, then every other
        // [CustomLuaClass] type, and Vector2, Vector3 and Color, by reflection.
        internal void bindAll()
        {
            List<MethodInfo> regs = new List<MethodInfo>();
            List<Type> custom = new List<Type>();
            Assembly self = typeof(LuaObject).Assembly;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a != self && Array.Find(a.GetReferencedAssemblies(), n => n.FullName == self.FullName) == null) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t == null || t.IsGenericTypeDefinition) continue;
                    MethodInfo reg = typeof(LuaObject).IsAssignableFrom(t)
                        ? t.GetMethod("reg", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(IntPtr) }, null) : null;
                    if (reg != null) regs.Add(reg);
                    else if (t.IsDefined(typeof(CustomLuaClassAttribute), false)) custom.Add(t);
                }
            }
            foreach (MethodInfo reg in regs) reg.Invoke(null, new object[] { L });
            // The engine's value types that the game's Lua-facing calls take, as SLua binds them.
            custom.AddRange(new[] { typeof(UnityEngine.Vector2), typeof(UnityEngine.Vector3), typeof(UnityEngine.Color) });
            foreach (Type t in custom)
                if (!classes.ContainsKey(t)) register(reflect(t));
        }
    }

    public class LuaSvr
    {
        public static LuaState mainState
        {
            get { return LuaState.main; }
        }

        public LuaSvr()
        {
            new LuaState();
        }

        // Binds at once; as SLua does while the game plays, tick and complete come from a
        // coroutine on a later frame, after the caller has set mainState.loaderDelegate.
        public void init(Action<int> tick, Action complete, LuaSvrFlag flag)
        {
            mainState.bindAll();
            UnityEngine.GameObject go = new UnityEngine.GameObject("LuaSvrProxy");
            go.AddComponent<LuaSvrGameObject>().StartCoroutine(finish(tick, complete));
        }

        IEnumerator finish(Action<int> tick, Action complete)
        {
            yield return null;
            if (tick != null) tick(100);
            if (complete != null) complete();
        }

        public object start(string main)
        {
            mainState.doFile(main);
            LuaFunction f = mainState.getFunction("main");
            return f != null ? f.call() : null;
        }
    }

    public class LuaSvrGameObject : UnityEngine.MonoBehaviour
    {
    }
}
