// Stand-in for the Unity engine (UnityEngine): the bridge to Android's Java side. A Java class is a
// C# object the host registers under the class name (Host.RegisterJavaClass; a System.Type stands
// for a static class); AndroidJavaClass and AndroidJavaObject reach the public fields, properties
// and methods of the C# object they wrap by name, through reflection. Arguments that are
// AndroidJavaObjects are handed on as the C# objects they wrap, an AndroidJavaRunnable as the
// delegate the method takes. new AndroidJavaObject(className, args) is made by the factory the host
// registered for the class (Host.RegisterJavaFactory), or else stands for its single argument
// (java.lang.String("x") is the string "x").
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject
    {
        const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

        object target;

        private protected AndroidJavaObject() { }

        public AndroidJavaObject(string className, params object[] args)
        {
            Func<object[], object> create = JavaRegistry.Factory(className);
            if (create != null) target = create(Unwrap(args));
            else if (args.Length == 1) target = Unwrap(args)[0];
            else throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        private protected void Bind(object target) { this.target = target; }

        Type TargetType { get { return target as Type ?? target.GetType(); } }

        static object[] Unwrap(object[] args)
        {
            object[] plain = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
                plain[i] = args[i] is AndroidJavaObject ? ((AndroidJavaObject)args[i]).target : args[i];
            return plain;
        }

        static T Wrap<T>(object value)
        {
            if (value == null) return default(T);
            if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject))
            {
                AndroidJavaObject o = new AndroidJavaObject();
                o.target = value;
                return (T)(object)o;
            }
            return value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T));
        }

        static bool Fits(ParameterInfo[] ps, object[] args, out object[] converted)
        {
            converted = new object[args.Length];
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < args.Length; i++)
            {
                Type p = ps[i].ParameterType;
                object a = args[i];
                if (a == null) { if (p.IsValueType) return false; continue; }
                if (p.IsInstanceOfType(a)) converted[i] = a;
                else if (a is Delegate && typeof(Delegate).IsAssignableFrom(p))
                    converted[i] = Delegate.CreateDelegate(p, ((Delegate)a).Target, ((Delegate)a).Method, false);
                else if (a.GetType().IsPrimitive && p.IsPrimitive)
                    converted[i] = Convert.ChangeType(a, p);
                if (converted[i] == null) return false;
            }
            return true;
        }

        object Invoke(string methodName, object[] args)
        {
            object[] plain = Unwrap(args), converted;
            foreach (MethodInfo m in TargetType.GetMethods(Members))
            {
                if (m.Name != methodName || !Fits(m.GetParameters(), plain, out converted)) continue;
                try { return m.Invoke(m.IsStatic ? null : target, converted); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, args)); }

        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, args)); }

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo f = TargetType.GetField(fieldName, Members);
            if (f != null) return Wrap<T>(f.GetValue(f.IsStatic ? null : target));
            PropertyInfo p = TargetType.GetProperty(fieldName, Members);
            if (p != null) return Wrap<T>(p.GetValue(p.GetGetMethod().IsStatic ? null : target));
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { Bind(JavaRegistry.Class(className)); }
    }

    static class JavaRegistry
    {
        static readonly Dictionary<string, object> classes = new Dictionary<string, object>();
        static readonly Dictionary<string, Func<object[], object>> factories = new Dictionary<string, Func<object[], object>>();

        static JavaRegistry()
        {
            Host.Resetting += () => { classes.Clear(); factories.Clear(); };
        }

        internal static void AddClass(string className, object staticSide) { classes[className] = staticSide; }

        internal static void AddFactory(string className, Func<object[], object> create) { factories[className] = create; }

        internal static object Class(string className)
        {
            object found;
            if (!classes.TryGetValue(className, out found)) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return found;
        }

        internal static Func<object[], object> Factory(string className)
        {
            Func<object[], object> found;
            return factories.TryGetValue(className, out found) ? found : null;
        }
    }

    public static partial class Host
    {
        // The C# object that stands for a Java class: its public members are the class's static
        // fields and methods (pass a System.Type for a static C# class).
        public static void RegisterJavaClass(string className, object staticSide) { JavaRegistry.AddClass(className, staticSide); }

        // Makes the object that new AndroidJavaObject(className, args) stands for.
        public static void RegisterJavaFactory(string className, Func<object[], object> create) { JavaRegistry.AddFactory(className, create); }
    }
}
