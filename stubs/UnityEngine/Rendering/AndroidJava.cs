// Stand-in for the Unity engine (UnityEngine): the bridge to Android's Java side. A Java class is a
// C# object the host registers under the class name (Host.RegisterJavaClass; a System.Type stands
// for a static class); AndroidJavaClass and AndroidJavaObject reach the public fields and methods
// of the C# object they wrap by name, through reflection. Arguments that are AndroidJavaObjects are
// handed on as the C# objects they wrap. new AndroidJavaObject(className, arg) stands for its single
// argument (java.lang.String("x") is the string "x").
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
            if (args.Length != 1) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            target = Unwrap(args)[0];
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
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                AndroidJavaObject o = new AndroidJavaObject();
                o.target = value;
                return (T)(object)o;
            }
            return (T)value;
        }

        static bool Fits(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < args.Length; i++)
            {
                Type p = ps[i].ParameterType;
                if (args[i] == null ? p.IsValueType : !p.IsInstanceOfType(args[i])) return false;
            }
            return true;
        }

        object Invoke(string methodName, object[] args)
        {
            object[] plain = Unwrap(args);
            foreach (MethodInfo m in TargetType.GetMethods(Members))
            {
                if (m.Name != methodName || !Fits(m.GetParameters(), plain)) continue;
                try { return m.Invoke(m.IsStatic ? null : target, plain); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, args)); }

        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, args)); }

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo f = TargetType.GetField(fieldName, Members);
            if (f == null) throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            return Wrap<T>(f.GetValue(f.IsStatic ? null : target));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            object found;
            if (!Host.javaClasses.TryGetValue(className, out found)) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            Bind(found);
        }
    }

    public static partial class Host
    {
        // Kept across Reset: the registered objects hold no state of the game's.
        internal static readonly Dictionary<string, object> javaClasses = new Dictionary<string, object>();

        // The C# object that stands for a Java class: its public members are the class's static
        // fields and methods (pass a System.Type for a static C# class).
        public static void RegisterJavaClass(string className, object staticSide) { javaClasses[className] = staticSide; }
    }
}
