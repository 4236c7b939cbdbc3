// Stand-in for the Unity engine (UnityEngine): what Instantiate copies. As Unity's serializer, it
// copies a component's serialized fields (public or [SerializeField], of serializable types; every
// field of the engine's own types), deep for lists, arrays and [Serializable] classes, with
// references into the cloned hierarchy pointing at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))) continue;
                    f.SetValue(target, Copy(f.GetValue(source), map));
                }
            }
        }

        static bool IsEngineType(Type t)
        {
            string ns = t.Namespace ?? "";
            return ns.StartsWith("UnityEngine") || ns.StartsWith("Spine") || ns.StartsWith("DG.");
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && IsEngineType(t)) || (t.IsSerializable && !t.IsGenericType && !t.IsInterface);
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is Delegate) return value;
            object mapped;
            if (map.TryGetValue(value, out mapped)) return mapped;
            if (value is Object || value.GetType().IsValueType) return value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                map[value] = copy;
                foreach (object item in (IList)value) copy.Add(Copy(item, map));
                return copy;
            }
            if (!value.GetType().IsSerializable) return value;
            object clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
            // The clone is recorded in map before its fields are filled, so shared references and
            // cycles stay shared within one Instantiate. Unity's serializer copies plain
            // [Serializable] objects by value, so two fields sharing one object there get separate
            // copies.
            map[value] = clone;
            for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized) f.SetValue(clone, Copy(f.GetValue(value), map));
            return clone;
        }
    }
}
