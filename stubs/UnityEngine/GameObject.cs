// Stand-in for the Unity engine (UnityEngine): GameObject, the holder of components. Active state,
// component lookup, tags, Find and SendMessage work as in Unity; lifecycle calls go through Host.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal readonly bool isAsset;
        [NonSerialized] bool active = true;
        [NonSerialized] Transform trans;

        public int layer;
        /// <summary>
        /// Any string can be assigned as a tag in this stub, whereas Unity throws when the assigned
        /// tag is not defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Host.building > 0;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            trans = rect ? new RectTransform() : new Transform();
            Attach(trans);
            Host.AddObject(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public Transform transform { get { return trans; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Host.ActiveChanged(this, !was);
        }

        internal void SetActiveQuiet(bool value) { active = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (type == typeof(RectTransform))
                return trans as RectTransform ?? ReplaceTransform(new RectTransform());
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Host.ComponentAdded(c);
            return c;
        }

        Component ReplaceTransform(Transform t)
        {
            trans.MoveTo(t);
            components[components.IndexOf(trans)] = t;
            t.go = this;
            trans.destroyed = true;
            trans = t;
            return t;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(trans, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = trans; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null && !found.Equals(null)) return found;
            }
            return default(T);
        }

        public bool CompareTag(string value) { return tag == value; }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                MethodInfo m = Host.FindMethod(mb.GetType(), methodName);
                if (m == null) continue;
                received = true;
                Host.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Host.SceneObjects())
            {
                if (go.name != parts[0] || (rooted && go.trans.parent != null)) continue;
                Transform t = parts.Length == 1 ? go.trans : go.trans.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }
}
