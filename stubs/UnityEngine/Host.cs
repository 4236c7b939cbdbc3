// Stand-in for the Unity engine (UnityEngine): the engine's own side. Host runs the frame loop
// (Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, end of frame, deferred Destroy),
// keeps the scene and the asset store, and is the small API through which the host program
// (stubs/Player) and the tests step frames, feed input and register prefabs. Game code never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static int building;
        static int loading;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly List<string> assetFolders = new List<string>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;

        // Other stand-ins join the frame here: physics after each fixed step, input-driven and
        // time-driven systems before Update and before LateUpdate, and their own reset.
        internal static event Action FixedStep, BeforeUpdate, BeforeLateUpdate, Resetting;

        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static readonly List<string> Logs = new List<string>();
        public static bool QuitRequested;

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        public static void Reset()
        {
            foreach (GameObject go in objects) MarkDestroyed(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            assets.Clear();
            assetFolders.Clear();
            Exceptions.Clear();
            Logs.Clear();
            QuitRequested = false;
            building = loading = 0;
            fixedTime = 0f;
            Time.Reset();
            Input.Reset();
            Screen.width = 1136;
            Screen.height = 640;
            PlayerPrefs.DeleteAll();
            Application.Reset();
            if (Resetting != null) Resetting();
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
        }

        // One frame of the engine's loop, dt seconds long.
        public static void Step(float dt)
        {
            Input.BeginFrame();
            Time.Advance(dt);
            foreach (Behaviour b in behaviours.ToArray())
                if (b.live && !b.started && !b.destroyed)
                {
                    b.started = true;
                    IEnumerator routine = Send(b, "Start") as IEnumerator;
                    if (routine != null) StartCoroutine((MonoBehaviour)b, routine, null);
                }
            float frameDelta = Time.deltaTime;
            fixedTime += frameDelta;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                if (FixedStep != null) FixedStep();
                Time.deltaTime = frameDelta;
            }
            if (BeforeUpdate != null) BeforeUpdate();
            SendAll("Update");
            RunCoroutines(false);
            RunInvokes();
            if (BeforeLateUpdate != null) BeforeLateUpdate();
            SendAll("LateUpdate");
            ProcessDestroys();
            RunCoroutines(true);
            ProcessDestroys();
        }

        // Steps frames until the total time has passed.
        public static void Run(float seconds, float dt = 1f / 30f)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += dt) Step(dt);
        }

        static void SendAll(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b.live && b.started && !b.destroyed) Send(b, message);
        }

        // Builds objects as a scene load would: Awake and OnEnable run once everything is built.
        public static void Load(Action build)
        {
            loading++;
            try { build(); }
            finally { loading--; }
            if (loading == 0) WakePending();
        }

        // Builds a prefab asset: its objects never get messages; Instantiate makes live copies.
        public static GameObject Prefab(string path, Action<GameObject> build)
        {
            building++;
            try
            {
                GameObject go = new GameObject(Path.GetFileName(path));
                if (build != null) build(go);
                assets[path] = go;
                return go;
            }
            finally { building--; }
        }

        public static void AddAsset(string path, Object asset) { assets[path] = asset; }

        public static void AddAssetFolder(string folder) { assetFolders.Add(folder); }

        internal static Object LoadAsset(string path, Type type)
        {
            Object found;
            if (assets.TryGetValue(path, out found) && found && type.IsInstanceOfType(found)) return found;
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (string folder in assetFolders)
                {
                    string file = Path.Combine(folder, path);
                    if (!File.Exists(file) && Directory.Exists(Path.GetDirectoryName(file)))
                        foreach (string f in Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*"))
                            file = f;
                    if (!File.Exists(file)) continue;
                    TextAsset text = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                    assets[path] = text;
                    return text;
                }
            if (Placeholder(type))
            {
                Object blank = (Object)Activator.CreateInstance(type, true);
                blank.name = Path.GetFileName(path);
                assets[path] = blank;
                return blank;
            }
            return null;
        }

        // Missing art: a blank asset of the asked kind stands in for it.
        static bool Placeholder(Type type)
        {
            return type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(AudioClip);
        }

        internal static void AddObject(GameObject go)
        {
            if (!go.isAsset) objects.Add(go);
        }

        internal static List<GameObject> SceneObjects()
        {
            return objects.FindAll(go => !go.destroyed);
        }

        internal static T[] FindObjects<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T) list.Add(go as T);
                foreach (Component c in go.components)
                    if (c is T && !c.destroyed) list.Add(c as T);
            }
            return list.ToArray();
        }

        internal static void ComponentAdded(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && !c.go.isAsset && loading == 0 && c.go.activeInHierarchy) Wake(b);
        }

        static void WakePending()
        {
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is Behaviour && !((Behaviour)c).awoken && go.activeInHierarchy) Wake((Behaviour)c);
        }

        static void Wake(Behaviour b)
        {
            if (b.awoken || b.destroyed) return;
            b.awoken = true;
            behaviours.Add(b);
            Send(b, "Awake");
            if (b.enabled && !b.destroyed && b.go.activeInHierarchy) Enable(b);
        }

        static void Enable(Behaviour b)
        {
            b.live = true;
            Send(b, "OnEnable");
        }

        static void Disable(Behaviour b)
        {
            b.live = false;
            Send(b, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.destroyed || !b.go.activeInHierarchy) return;
            if (b.enabled && !b.live) Enable(b);
            else if (!b.enabled && b.live) Disable(b);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset || loading > 0) return;
            Visit(go.transform, nowActive, true);
        }

        static void Visit(Transform t, bool nowActive, bool root)
        {
            GameObject go = t.gameObject;
            if (!root && !go.activeSelf) return;
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.destroyed) continue;
                if (nowActive)
                {
                    if (!b.awoken) Wake(b);
                    else if (b.enabled && !b.live) Enable(b);
                }
                else
                {
                    if (b.live) Disable(b);
                    if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, co => true);
                }
            }
            foreach (Transform child in t.children.ToArray()) Visit(child, nowActive, false);
        }

        internal static void Destroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
                if (entry.Value <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    if (entry.Key) DestroyNow(entry.Key);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            // A Transform passed here is silently left alone and its GameObject stays as it was,
            // whereas Unity logs an error when a Transform component is destroyed.
            Component comp = obj as Component;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                Flatten(go.transform, tree);
                if (go.activeInHierarchy)
                    foreach (GameObject g in tree)
                        foreach (Component c in g.components.ToArray())
                            if (c is Behaviour && ((Behaviour)c).live) Disable((Behaviour)c);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray()) Forget(c);
                go.transform.Detach();
                foreach (GameObject g in tree)
                {
                    MarkDestroyed(g);
                    objects.Remove(g);
                }
            }
            else if (comp != null && !(comp is Transform))
            {
                Behaviour b = comp as Behaviour;
                if (b != null && b.live) Disable(b);
                Forget(comp);
                comp.go.components.Remove(comp);
                comp.destroyed = true;
            }
            else if (comp == null) obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null) return;
            if (b.awoken) Send(b, "OnDestroy");
            behaviours.Remove(b);
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, co => true);
                CancelInvoke(mb);
            }
        }

        static void Flatten(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.children) Flatten(child, list);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name), out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
            methods[(type, name)] = found;
            return found;
        }

        internal static object Send(Behaviour b, string message, params object[] args)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null) return null;
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null || m.GetParameters().Length != args.Length) return null;
            return Call(mb, m, args);
        }

        internal static object Call(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                c.waiting = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds) c.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
            Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed) { Finish(c); continue; }
                object w = c.waiting;
                bool ready;
                if (endOfFrame) ready = w is WaitForEndOfFrame;
                else if (w is WaitForEndOfFrame || c.frame == Time.frameCount) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= c.resumeTime;
                else if (w is Coroutine) ready = ((Coroutine)w).done;
                else ready = true;
                if (ready) Advance(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && match(c)) Finish(c);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            invokes.RemoveAll(i => i.owner == (object)owner);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.time > Time.time || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (i.owner.destroyed || !i.owner.gameObject.activeInHierarchy) continue;
                MethodInfo m = FindMethod(i.owner.GetType(), i.method);
                if (m != null) Call(i.owner, m, null);
            }
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                Cloner.CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            loading++;
            GameObject root;
            try
            {
                root = CloneTree(source.transform, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component) Cloner.CopyFields(pair.Key, pair.Value, map);
                Transform rt = root.transform;
                root.name = source.name + "(Clone)";
                if (parent != null) rt.SetParent(parent, false);
                if (worldPositionStays || (parent == null && source.transform.parent != null))
                {
                    rt.position = source.transform.position;
                    rt.rotation = source.transform.rotation;
                }
            }
            finally { loading--; }
            if (loading == 0) WakePending();
            return (Object)map[original];
        }

        static GameObject CloneTree(Transform source, Dictionary<object, object> map)
        {
            GameObject src = source.gameObject;
            GameObject go = source is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.layer = src.layer;
            go.tag = src.tag;
            go.SetActiveQuiet(src.activeSelf);
            map[src] = go;
            map[source] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.children)
                CloneTree(child, map).transform.SetParent(go.transform, false);
            return go;
        }
    }
}
