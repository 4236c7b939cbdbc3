// Stand-in for the SLua library (the Lua binding), handing the Lua work on to KeraLua: what the
// generated wrappers would be for classes that have none, built by reflection (public
// constructors, methods, fields and properties, [DoNotToLua] ones left out), and Lua functions
// turned into C# delegates through LuaDelegation's adapters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using KLua = KeraLua.Lua;

namespace SLua
{
    /// <summary>
    /// Builds a LuaClassInfo for a type by reflection, and turns a LuaFunction into a delegate of a
    /// given type. In build, methods are grouped by static or instance and name, and each overload
    /// set becomes one function through method. Fields and properties then become getter and setter
    /// pairs, added with TryAdd so that a method of the same name keeps its place. Constructors of
    /// non-abstract types become ci.ctor. Each function returns true plus its results, or false
    /// plus a message, and hands exceptions to LuaObject.error. toDelegate caches the adapter
    /// findAdapter picks for each delegate type, including a miss, in adapterOf. When no adapter
    /// fits, it compiles an expression that calls f.call and converts the result with cast.
    /// </summary>
    internal static class LuaReflect
    {
        const BindingFlags Flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
        // The adapter found for each delegate type (null: none fits).
        static readonly Dictionary<Type, MethodInfo> adapterOf = new Dictionary<Type, MethodInfo>();

        static bool hidden(MemberInfo m)
        {
            return m.IsDefined(typeof(DoNotToLuaAttribute), true);
        }

        internal static LuaClassInfo build(Type t)
        {
            LuaClassInfo ci = new LuaClassInfo { type = t, name = (t.FullName ?? t.Name).Replace('+', '.') };
            foreach (IGrouping<string, MethodInfo> g in t.GetMethods(Flags)
                .Where(m => !m.IsSpecialName && !m.ContainsGenericParameters && !hidden(m))
                .GroupBy(m => (m.IsStatic ? "s:" : "i:") + m.Name))
            {
                bool isStatic = g.Key[0] == 's';
                ci.members(!isStatic)[g.Key.Substring(2)] = new LuaMember { call = method(g.ToArray(), isStatic ? 1 : 2, isStatic) };
            }
            foreach (FieldInfo f in t.GetFields(Flags))
            {
                if (hidden(f)) continue;
                ci.members(!f.IsStatic).TryAdd(f.Name, new LuaMember
                {
                    get = getter(f.GetValue, f.IsStatic),
                    set = f.IsInitOnly || f.IsLiteral ? null : setter(f.SetValue, f.FieldType, f.IsStatic)
                });
            }
            foreach (PropertyInfo p in t.GetProperties(Flags))
            {
                MethodInfo g = p.GetGetMethod(), s = p.GetSetMethod();
                if (hidden(p) || p.GetIndexParameters().Length > 0 || (g ?? s) == null) continue;
                bool isStatic = (g ?? s).IsStatic;
                ci.members(!isStatic).TryAdd(p.Name, new LuaMember
                {
                    get = g == null ? null : getter(o => g.Invoke(o, null), isStatic),
                    set = s == null ? null : setter((o, v) => s.Invoke(o, new object[] { v }), p.PropertyType, isStatic)
                });
            }
            ConstructorInfo[] ctors = t.IsAbstract ? new ConstructorInfo[0] : t.GetConstructors().Where(c => !hidden(c)).ToArray();
            if (ctors.Length > 0) ci.ctor = method(ctors, 2, true);
            return ci;
        }

        // An overload set as one wrapper-style function: the first overload (fewest parameters
        // first) whose parameters take the Lua arguments from index `from` on.
        static LuaCSFunction method(MethodBase[] overloads, int from, bool isStatic)
        {
            MethodBase[] ms = overloads.OrderBy(m => m.GetParameters().Length).ToArray();
            ParameterInfo[][] pss = ms.Select(m => m.GetParameters()).ToArray();
            return l =>
            {
                try
                {
                    KLua lua = KLua.FromIntPtr(l);
                    object self = isStatic ? null : LuaObject.checkSelf(l);
                    int n = lua.GetTop() - from + 1;
                    for (int k = 0; k < ms.Length; k++)
                    {
                        MethodBase m = ms[k];
                        ParameterInfo[] ps = pss[k];
                        if (!fits(lua, ps, from, n)) continue;
                        object[] args = new object[ps.Length];
                        for (int i = 0; i < ps.Length; i++)
                            args[i] = i < n ? LuaObject.toObject(lua, from + i, ps[i].ParameterType) : ps[i].DefaultValue;
                        object ret = m is ConstructorInfo ? ((ConstructorInfo)m).Invoke(args) : m.Invoke(self, args);
                        lua.PushBoolean(true);
                        if (m is MethodInfo && ((MethodInfo)m).ReturnType == typeof(void)) return 1;
                        LuaObject.push(lua, ret);
                        return 2;
                    }
                    lua.PushBoolean(false);
                    lua.PushString("No matched override function " + ms[0].Name + " to call");
                    return 2;
                }
                catch (Exception e)
                {
                    return LuaObject.error(l, e);
                }
            };
        }

        static bool fits(KLua lua, ParameterInfo[] ps, int from, int n)
        {
            if (n > ps.Length) return false;
            for (int i = 0; i < ps.Length; i++)
                if (i < n ? !LuaObject.match(lua, from + i, ps[i].ParameterType) : !ps[i].IsOptional) return false;
            return true;
        }

        static LuaCSFunction getter(Func<object, object> read, bool isStatic)
        {
            return l =>
            {
                try
                {
                    object self = isStatic ? null : LuaObject.checkSelf(l);
                    KLua lua = KLua.FromIntPtr(l);
                    lua.PushBoolean(true);
                    LuaObject.push(lua, read(self));
                    return 2;
                }
                catch (Exception e)
                {
                    return LuaObject.error(l, e);
                }
            };
        }

        // As in the wrappers, the value is at index 2 (self, or the class table, at 1).
        static LuaCSFunction setter(Action<object, object> write, Type type, bool isStatic)
        {
            return l =>
            {
                try
                {
                    object self = isStatic ? null : LuaObject.checkSelf(l);
                    KLua lua = KLua.FromIntPtr(l);
                    write(self, LuaObject.toObject(lua, 2, type));
                    lua.PushBoolean(true);
                    return 1;
                }
                catch (Exception e)
                {
                    return LuaObject.error(l, e);
                }
            };
        }

        // The LuaDelegation adapter whose parameters after the LuaFunction and return type are the
        // delegate's; a shape no adapter has gets a delegate handing its arguments to f.call.
        internal static Delegate toDelegate(Type type, LuaFunction f)
        {
            MethodInfo invoke = type.GetMethod("Invoke");
            Type[] want = invoke.GetParameters().Select(p => p.ParameterType).ToArray();
            MethodInfo adapter;
            if (!adapterOf.TryGetValue(type, out adapter)) adapterOf[type] = adapter = findAdapter(invoke.ReturnType, want);
            if (adapter != null) return Delegate.CreateDelegate(type, f, adapter);
            ParameterExpression[] ps = want.Select(t => Expression.Parameter(t)).ToArray();
            Expression body = Expression.Call(Expression.Constant(f), typeof(LuaFunction).GetMethod("call"),
                Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
            if (invoke.ReturnType != typeof(void))
                body = Expression.Convert(Expression.Call(typeof(LuaReflect).GetMethod("cast", BindingFlags.Static | BindingFlags.NonPublic),
                    body, Expression.Constant(invoke.ReturnType)), invoke.ReturnType);
            return Expression.Lambda(type, body, ps).Compile();
        }

        static MethodInfo findAdapter(Type returnType, Type[] want)
        {
            foreach (MethodInfo m in typeof(LuaDelegation).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type[] have = m.GetParameters().Select(p => p.ParameterType).ToArray();
                if (m.ReturnType == returnType && have.Length == want.Length + 1 && have[0] == typeof(LuaFunction)
                    && have.Skip(1).SequenceEqual(want))
                    return m;
            }
            return null;
        }

        static object cast(object v, Type t)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            return t.IsInstanceOfType(v) ? v : Convert.ChangeType(v, t);
        }
    }
}
