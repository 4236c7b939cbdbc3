// Stand-in for the SLua library (the Lua binding), handing the Lua work on to KeraLua: LuaObject,
// the helpers the generated wrappers (Lua_*) and LuaDelegation inherit, and the metamethods
// through which Lua reaches C# objects and class tables.
using System;
using System.Collections.Generic;
using System.Reflection;
using KeraLua;
using KLua = KeraLua.Lua;

namespace SLua
{
    // One member seen from Lua: a method (a wrapper-style function) or a getter/setter pair.
    internal class LuaMember
    {
        public LuaCSFunction call, get, set;
        public KeraLua.LuaFunction native;
        public int fnRef;
    }

    internal class LuaClassInfo
    {
        public Type type;
        public string name;
        public int id;
        public LuaCSFunction ctor;
        public Dictionary<string, LuaMember> instance = new Dictionary<string, LuaMember>();
        public Dictionary<string, LuaMember> statics = new Dictionary<string, LuaMember>();

        public Dictionary<string, LuaMember> members(bool inst)
        {
            return inst ? instance : statics;
        }
    }

    public class LuaObject
    {
        internal const string ObjectMeta = "SLuaObject";
        internal static readonly KeraLua.LuaFunction objIndexFn = objIndex, objNewIndexFn = objNewIndex,
            objToStringFn = objToString, objGcFn = objGc, staticIndexFn = staticIndex,
            staticNewIndexFn = staticNewIndex, constructFn = construct, logFn = log, loadFn = load;

        static LuaClassInfo pending;

        // ---- registration, as the wrappers' reg calls it ----

        public static void getTypeTable(IntPtr l, string name)
        {
            // Unlike SLua, which builds the class tables on the Lua stack at once, nothing reaches
            // Lua here. This call only starts a record that addMember fills and
            // createTypeMetatable registers, so those calls must come after this one and before
            // the next class's getTypeTable.
            pending = new LuaClassInfo { name = name };
        }

        // The method's own name is the Lua name; a "_s" suffix marks a static.
        public static void addMember(IntPtr l, LuaCSFunction f)
        {
            string name = f.Method.Name;
            bool isStatic = name.EndsWith("_s");
            if (isStatic) name = name.Substring(0, name.Length - 2);
            pending.members(!isStatic)[name] = new LuaMember { call = f };
        }

        public static void addMember(IntPtr l, string name, LuaCSFunction get, LuaCSFunction set, bool instance)
        {
            pending.members(instance)[name] = new LuaMember { get = get, set = set };
        }

        public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self)
        {
            createTypeMetatable(l, con, self, null);
        }

        // Lookups go up the C# base types, so the parent needs no table of its own.
        public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self, Type parent)
        {
            pending.type = self;
            pending.ctor = con;
            LuaState.get(KLua.FromIntPtr(l)).register(pending);
            pending = null;
        }

        // ---- values, as the wrappers read and write them ----

        public static object checkSelf(IntPtr l)
        {
            KLua lua = KLua.FromIntPtr(l);
            object o = LuaState.get(lua).objectAt(lua, 1);
            if (o == null) throw new Exception("expect self, but get null");
            return o;
        }

        public static bool checkType<T>(IntPtr l, int p, out T v)
        {
            v = (T)toObject(KLua.FromIntPtr(l), p, typeof(T));
            return true;
        }

        public static bool checkArray<T>(IntPtr l, int p, out T[] v)
        {
            v = (T[])toObject(KLua.FromIntPtr(l), p, typeof(T[]));
            return true;
        }

        public static void pushValue(IntPtr l, object o)
        {
            push(KLua.FromIntPtr(l), o);
        }

        public static bool matchType(IntPtr l, int total, int from, params Type[] t)
        {
            if (total - from + 1 != t.Length) return false;
            KLua lua = KLua.FromIntPtr(l);
            for (int i = 0; i < t.Length; i++)
                if (!match(lua, from + i, t[i])) return false;
            return true;
        }

        // Pushes the error handler for a following pcall and returns its stack index.
        public static int pushTry(IntPtr l)
        {
            KLua lua = KLua.FromIntPtr(l);
            lua.RawGetInteger(LuaRegistry.Index, LuaState.get(lua).errorRef);
            return lua.GetTop();
        }

        public static int error(IntPtr l, Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            KLua lua = KLua.FromIntPtr(l);
            lua.PushBoolean(false);
            lua.PushString(e.ToString());
            return 2;
        }

        internal static void push(KLua lua, object o)
        {
            if (o == null || (o is UnityEngine.Object && (UnityEngine.Object)o == null))
            {
                lua.PushNil();
                return;
            }
            if (o is Enum)
            {
                lua.PushInteger(Convert.ToInt64(o));
                return;
            }
            switch (Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.Boolean: lua.PushBoolean((bool)o); return;
                case TypeCode.String: lua.PushString((string)o); return;
                case TypeCode.Char: lua.PushInteger((char)o); return;
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                    lua.PushInteger(Convert.ToInt64(o)); return;
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    lua.PushNumber(Convert.ToDouble(o)); return;
            }
            if (o is LuaVar) ((LuaVar)o).push(lua);
            else LuaState.get(lua).pushObject(lua, o);
        }

        static bool isNumeric(Type t)
        {
            if (t.IsEnum) return true;
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: case TypeCode.Char:
                    return true;
            }
            return false;
        }

        // Whether the Lua value at index can become a t (overloads and matchType).
        internal static bool match(KLua lua, int index, Type t)
        {
            if (t.IsByRef) t = t.GetElementType();
            if (t == typeof(object)) return true;
            Type under = Nullable.GetUnderlyingType(t);
            switch (lua.Type(index))
            {
                case LuaType.None:
                case LuaType.Nil: return !t.IsValueType || under != null;
                case LuaType.Boolean: return (under ?? t) == typeof(bool);
                case LuaType.Number: return isNumeric(under ?? t);
                case LuaType.String: return t == typeof(string);
                case LuaType.Table: return t == typeof(LuaTable) || t == typeof(LuaVar) || t.IsArray;
                case LuaType.Function:
                    return t == typeof(LuaFunction) || t == typeof(LuaVar) || typeof(Delegate).IsAssignableFrom(t);
                case LuaType.UserData:
                    object o = LuaState.get(lua).objectAt(lua, index);
                    return o == null ? !t.IsValueType : t.IsInstanceOfType(o);
            }
            return false;
        }

        // The Lua value at index as a t: numbers, strings, bools, nil to null, userdata to its
        // object, tables to LuaTable or arrays, functions to LuaFunction or delegates.
        internal static object toObject(KLua lua, int index, Type t)
        {
            index = lua.AbsIndex(index);
            if (t.IsByRef) t = t.GetElementType();
            Type under = Nullable.GetUnderlyingType(t) ?? t;
            LuaState st = LuaState.get(lua);
            LuaType lt = lua.Type(index);
            switch (lt)
            {
                case LuaType.None:
                case LuaType.Nil:
                    if (t.IsValueType && t == under) break;
                    return null;
                case LuaType.Boolean:
                    if (t != typeof(object) && under != typeof(bool)) break;
                    return lua.ToBoolean(index);
                case LuaType.Number:
                    if (t == typeof(object)) return lua.ToNumber(index);
                    if (t == typeof(string))
                    {
                        lua.PushCopy(index);
                        string s = lua.ToString(-1, false);
                        lua.Pop(1);
                        return s;
                    }
                    if (!isNumeric(under)) break;
                    if (under.IsEnum) return Enum.ToObject(under, lua.ToInteger(index));
                    if (under == typeof(float) || under == typeof(double) || under == typeof(decimal))
                        return Convert.ChangeType(lua.ToNumber(index), under);
                    long n = lua.IsInteger(index) ? lua.ToInteger(index) : (long)lua.ToNumber(index);
                    return Convert.ChangeType(n, under);
                case LuaType.String:
                    if (t != typeof(object) && t != typeof(string)) break;
                    return lua.ToString(index, false);
                case LuaType.Table:
                    if (t.IsArray) return toArray(lua, index, t.GetElementType());
                    if (t != typeof(object) && t != typeof(LuaTable) && t != typeof(LuaVar)) break;
                    lua.PushCopy(index);
                    return new LuaTable(st, st.newRef(lua));
                case LuaType.Function:
                    if (t != typeof(object) && t != typeof(LuaFunction) && t != typeof(LuaVar) && !typeof(Delegate).IsAssignableFrom(t)) break;
                    lua.PushCopy(index);
                    LuaFunction f = new LuaFunction(st, st.newRef(lua));
                    return typeof(Delegate).IsAssignableFrom(t) ? LuaReflect.toDelegate(t, f) : f;
                case LuaType.UserData:
                    object o = st.objectAt(lua, index);
                    if (o == null || t.IsInstanceOfType(o)) return o;
                    break;
            }
            throw new Exception("expect " + t.Name + ", got " + lua.TypeName(lt));
        }

        static Array toArray(KLua lua, int index, Type elem)
        {
            Array a = Array.CreateInstance(elem, lua.RawLen(index));
            for (int i = 0; i < a.Length; i++)
            {
                lua.RawGetInteger(index, i + 1);
                a.SetValue(toObject(lua, -1, elem), i);
                lua.Pop(1);
            }
            return a;
        }

        // ---- metamethods: each answers true + results or false + message, as wrappers do ----

        static int objIndex(IntPtr l)
        {
            try
            {
                KLua lua = KLua.FromIntPtr(l);
                LuaState st = LuaState.get(lua);
                object o = st.objectAt(lua, 1);
                if (lua.Type(2) == LuaType.String)
                {
                    LuaMember m = st.findMember(o.GetType(), lua.ToString(2, false), true);
                    if (m != null && m.call != null)
                    {
                        lua.PushBoolean(true);
                        st.pushMethod(lua, m);
                        return 2;
                    }
                    if (m != null && m.get != null) return m.get(l);
                }
                lua.PushBoolean(true);
                lua.PushNil();
                return 2;
            }
            catch (Exception e)
            {
                return error(l, e);
            }
        }

        static int objNewIndex(IntPtr l)
        {
            try
            {
                KLua lua = KLua.FromIntPtr(l);
                LuaState st = LuaState.get(lua);
                object o = st.objectAt(lua, 1);
                string key = lua.Type(2) == LuaType.String ? lua.ToString(2, false) : null;
                LuaMember m = key != null ? st.findMember(o.GetType(), key, true) : null;
                if (m == null || m.set == null) throw new Exception("can't set " + key + " of " + o.GetType().Name);
                lua.Remove(2);
                return m.set(l);
            }
            catch (Exception e)
            {
                return error(l, e);
            }
        }

        static int objToString(IntPtr l)
        {
            try
            {
                KLua lua = KLua.FromIntPtr(l);
                object o = LuaState.get(lua).objectAt(lua, 1);
                lua.PushBoolean(true);
                lua.PushString(o != null ? o.ToString() : "null");
                return 2;
            }
            catch (Exception e)
            {
                return error(l, e);
            }
        }

        static int objGc(IntPtr l)
        {
            try
            {
                KLua lua = KLua.FromIntPtr(l);
                LuaState.get(lua).freeObject(lua, 1);
            }
            catch (Exception)
            {
            }
            return 0;
        }

        static LuaClassInfo classOf(KLua lua)
        {
            return LuaState.get(lua).classList[(int)lua.ToInteger(KLua.UpValueIndex(1))];
        }

        // Class table lookups (statics). A method found is also stored in the class table itself.
        static int staticIndex(IntPtr l)
        {
            try
            {
                KLua lua = KLua.FromIntPtr(l);
                LuaState st = LuaState.get(lua);
                LuaClassInfo ci = classOf(lua);
                LuaMember m = lua.Type(2) == LuaType.String ? st.findMember(ci.type, lua.ToString(2, false), false) : null;
                if (m != null && m.call != null)
                {
                    lua.PushBoolean(true);
                    st.pushMethod(lua, m);
                    lua.PushCopy(2);
                    lua.PushCopy(-2);
                    lua.RawSet(1);
                    return 2;
                }
                if (m != null && m.get != null) return m.get(l);
                lua.PushBoolean(true);
                lua.PushNil();
                return 2;
            }
            catch (Exception e)
            {
                return error(l, e);
            }
        }

        static int staticNewIndex(IntPtr l)
        {
            try
            {
                KLua lua = KLua.FromIntPtr(l);
                LuaClassInfo ci = classOf(lua);
                string key = lua.ToString(2, false);
                LuaMember m = key != null ? LuaState.get(lua).findMember(ci.type, key, false) : null;
                if (m == null || m.set == null) throw new Exception("can't set " + key + " of " + ci.name);
                lua.Remove(2);
                return m.set(l);
            }
            catch (Exception e)
            {
                return error(l, e);
            }
        }

        // Class(...): the class table is argument 1, so constructor arguments start at 2.
        static int construct(IntPtr l)
        {
            try
            {
                LuaClassInfo ci = classOf(KLua.FromIntPtr(l));
                if (ci.ctor == null) throw new Exception(ci.name + " has no constructor");
                return ci.ctor(l);
            }
            catch (Exception e)
            {
                return error(l, e);
            }
        }

        static int log(IntPtr l)
        {
            try
            {
                UnityEngine.Debug.Log(KLua.FromIntPtr(l).ToString(1, false));
            }
            catch (Exception)
            {
            }
            return 0;
        }

        // require's searcher: the chunk from loaderDelegate, or nil when it has none.
        static int load(IntPtr l)
        {
            try
            {
                KLua lua = KLua.FromIntPtr(l);
                LuaState st = LuaState.get(lua);
                string name = lua.ToString(1, false);
                byte[] bytes = st.loaderDelegate != null ? st.loaderDelegate(name) : null;
                if (bytes == null)
                {
                    lua.PushBoolean(true);
                    lua.PushNil();
                    return 2;
                }
                bool ok = lua.LoadBuffer(bytes, "@" + name) == LuaStatus.OK;
                lua.PushBoolean(ok);
                lua.Insert(-2);
                return 2;
            }
            catch (Exception e)
            {
                return error(l, e);
            }
        }
    }
}
