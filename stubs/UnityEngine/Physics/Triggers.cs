// Stand-in for the Unity engine (UnityEngine): trigger messages, shared by 2D and 3D physics. After
// each fixed step the overlapping pairs found are compared with the last step's: a new pair gets
// the enter message, a kept one stay, a lost one (apart, disabled, inactive or destroyed) exit.
// As in Unity, a trigger collider's message goes to its own object and its rigidbody's object, the
// other side's to its rigidbody's object (or its own when it has none); disabled scripts get them too.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    sealed class TriggerPair
    {
        internal Behaviour a, b;
        internal Component bodyA, bodyB;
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

        // One fixed step: the pairs of enabled colliders with a trigger on one side, a rigidbody on
        // either side (not the same one on both) and overlapping shapes.
        internal void Step<C, S>(List<C> colliders, Func<C, S> shape, Func<S, S, bool> overlap, Func<C, bool> isTrigger, Func<C, Component> body) where C : Behaviour
        {
            colliders.RemoveAll(c => c.destroyed);
            List<C> live = colliders.FindAll(c => c.isActiveAndEnabled);
            Component[] bodies = live.ConvertAll(c => body(c)).ToArray();
            S[] shapes = live.ConvertAll(c => shape(c)).ToArray();
            List<TriggerPair> now = new List<TriggerPair>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    C a = live[i], b = live[j];
                    if (!isTrigger(a) && !isTrigger(b) || bodies[i] == null && bodies[j] == null) continue;
                    if (ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (!overlap(shapes[i], shapes[j])) continue;
                    now.Add(new TriggerPair { a = a, b = b, bodyA = bodies[i], bodyB = bodies[j], triggerA = isTrigger(a), triggerB = isTrigger(b) });
                }
            Update(now);
        }

        // A pair whose collider a message sent earlier in this step switched off is dropped.
        void Update(List<TriggerPair> now)
        {
            HashSet<(Component, Component)> was = new HashSet<(Component, Component)>();
            foreach (TriggerPair p in last) was.Add((p.a, p.b));
            HashSet<(Component, Component)> kept = new HashSet<(Component, Component)>();
            List<TriggerPair> next = new List<TriggerPair>();
            foreach (TriggerPair p in now)
            {
                if (!p.a.isActiveAndEnabled || !p.b.isActiveAndEnabled) continue;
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
            if (go.activeInHierarchy) go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}
