// Stand-in for the Unity engine (UnityEngine.UI, namespace UnityEngine.Events): UnityAction
// delegates and UnityEvent with runtime listeners. Listeners added by code are not copied by
// Instantiate, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> calls;

        List<Delegate> Calls { get { return calls ?? (calls = new List<Delegate>()); } }

        protected void Add(Delegate d) { if (d != null) Calls.Add(d); }

        protected void Remove(Delegate d) { Calls.Remove(d); }

        // A copy, so listeners may add or remove listeners while being called.
        protected Delegate[] Listeners() { return Calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }

        public void Invoke() { foreach (Delegate d in Listeners()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void Invoke(T0 arg0) { foreach (Delegate d in Listeners()) ((UnityAction<T0>)d)(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }

        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (Delegate d in Listeners()) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2); }
    }
}
