// Stand-in for the Unity engine (UnityEngine): trigger messages, shared by 2D and 3D physics. After
// each fixed step the overlapping pairs found are compared with the last step's: a new pair gets
// the enter message, a kept one stay, a lost one (apart, disabled, inactive or destroyed) exit.
// As in Unity, a trigger collider's message goes to its own object and its rigidbody's object, the
// other side's to its rigidbody's object (or its own when it has none); disabled scripts get them too.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    sealed class TriggerPair
    {
        internal Component a, b, bodyA, bodyB;
        internal bool triggerA, triggerB;
    }

    sealed class TriggerTracker
    {
        readonly string enter, stay, exit;
        List<TriggerPair> last = new List<TriggerPair>();

        internal TriggerTracker(string enter, string stay, string exit)
        {
            this.enter = enter;
            this.stay = stay;
            this.exit = exit;
        }

        internal void Reset() { last.Clear(); }

        // live tells whether a collider still takes part (a message sent earlier in this step may
        // have switched it off).
        internal void Update(List<TriggerPair> now, System.Predicate<Component> live)
        {
            HashSet<(Component, Component)> was = new HashSet<(Component, Component)>();
            foreach (TriggerPair p in last) was.Add((p.a, p.b));
            HashSet<(Component, Component)> kept = new HashSet<(Component, Component)>();
            List<TriggerPair> next = new List<TriggerPair>();
            foreach (TriggerPair p in now)
            {
                if (!live(p.a) || !live(p.b)) continue;
                kept.Add((p.a, p.b));
                next.Add(p);
                Send(p, was.Contains((p.a, p.b)) ? stay : enter);
            }
            foreach (TriggerPair p in last)
                if (!kept.Contains((p.a, p.b))) Send(p, exit);
            last = next;
        }

        static void Send(TriggerPair p, string message)
        {
            Deliver(p.a, p.bodyA, p.triggerA, message, p.b);
            Deliver(p.b, p.bodyB, p.triggerB, message, p.a);
        }

        static void Deliver(Component self, Component body, bool trigger, string message, Component other)
        {
            GameObject first = trigger || body == null ? self.gameObject : body.gameObject;
            SendTo(first, message, other);
            if (trigger && body != null && body.gameObject != first) SendTo(body.gameObject, message, other);
        }

        static void SendTo(GameObject go, string message, Component other)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                MethodInfo m = Host.FindMethod(mb.GetType(), message);
                if (m != null) Host.Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { other });
            }
        }
    }
}
