// Stand-in for the Unity engine (UnityEngine): Animator — a holder of integer parameters and of the
// current state's name and time, with no poses. Play switches state at the Animator's next update (before
// LateUpdate), calling OnStateExit/OnStateEnter of the StateMachineBehaviours the host attached to
// the states of its RuntimeAnimatorController (Host.AddAnimatorState); a state with a length and a
// next state moves on when the length has passed. Names no controller lists are states of their own.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal class State
        {
            public string name, next;
            public float length = 1f;
            public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        }

        [NonSerialized] internal readonly List<State> states = new List<State>();

        internal State Find(string name) { return states.Find(s => s.name == name); }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string name;

        public bool IsName(string name) { return this.name == name; }
    }

    public sealed class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        // Every Animator made since the last Host.Reset; destroyed ones are dropped each frame.
        static readonly List<Animator> all = new List<Animator>();

        [NonSerialized] readonly Dictionary<string, int> parameters = new Dictionary<string, int>();
        [NonSerialized] RuntimeAnimatorController.State current, pending;
        [NonSerialized] float time;

        static Animator()
        {
            Host.BeforeLateUpdate += UpdateAll;
            Host.Resetting += all.Clear;
        }

        public Animator() { all.Add(this); }

        static void UpdateAll()
        {
            all.RemoveAll(a => a.destroyed);
            foreach (Animator a in all.ToArray())
                if (a.isActiveAndEnabled) a.Tick(Time.deltaTime);
        }

        void Tick(float dt)
        {
            if (pending != null)
            {
                RuntimeAnimatorController.State s = pending;
                pending = null;
                Enter(s, time);
            }
            else if (current == null)
            {
                if (runtimeAnimatorController != null && runtimeAnimatorController.states.Count > 0)
                    Enter(runtimeAnimatorController.states[0], 0f);
            }
            else
            {
                time += dt;
                if (current.next != null && time >= current.length) Enter(StateNamed(current.next), 0f);
            }
        }

        void Enter(RuntimeAnimatorController.State state, float startTime)
        {
            if (current != null)
                foreach (StateMachineBehaviour b in current.behaviours) Run(() => b.OnStateExit(this, Info(), 0));
            current = state;
            time = startTime;
            foreach (StateMachineBehaviour b in state.behaviours) Run(() => b.OnStateEnter(this, Info(), 0));
        }

        static void Run(Action call)
        {
            try { call(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        RuntimeAnimatorController.State StateNamed(string name)
        {
            RuntimeAnimatorController.State s = runtimeAnimatorController != null ? runtimeAnimatorController.Find(name) : null;
            return s ?? new RuntimeAnimatorController.State { name = name };
        }

        AnimatorStateInfo Info()
        {
            return current == null ? new AnimatorStateInfo() : new AnimatorStateInfo { name = current.name };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(); }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        // A normalizedTime of -Infinity keeps the state running if it is already the current one.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime) && pending == null && current != null && current.name == stateName) return;
            pending = StateNamed(stateName);
            time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * pending.length;
        }

        public void SetInteger(string name, int value) { parameters[name] = value; }

        public int GetInteger(string name)
        {
            int v;
            return parameters.TryGetValue(name, out v) ? v : 0;
        }
    }

    public static partial class Host
    {
        // Gives a controller a state: its length in seconds, the state it moves on to after that
        // (null: it stays) and the behaviours whose OnStateEnter/OnStateExit run on entering and
        // leaving it. The first state added is the one an Animator starts in.
        public static void AddAnimatorState(RuntimeAnimatorController controller, string state, float length, string next, params StateMachineBehaviour[] behaviours)
        {
            controller.states.RemoveAll(s => s.name == state);
            controller.states.Add(new RuntimeAnimatorController.State { name = state, length = length, next = next, behaviours = behaviours });
        }
    }
}
