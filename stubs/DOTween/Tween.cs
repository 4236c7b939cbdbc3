// Stand-in for DOTween (DG.Tweening): the tween core. A tween drives a value through getter/setter
// closures; every engine frame (Host.BeforeUpdate: in the Update phase, before coroutines resume, as
// DOTween's own component does) advances each playing tween by the frame's (or the unscaled) delta
// time, through its delay, ease and loops, then completes and kills it.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack, InOutBack }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, delayElapsed, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool independent, autoKill = true, active = true, playing = true, started, complete;
        internal TweenCallback onComplete;

        // Reads the start value when the tween first plays (after its delay).
        internal abstract void Startup();

        internal abstract void Render(float progress);

        internal void Update(float dt)
        {
            if (target is UnityEngine.Object && !(UnityEngine.Object)target)
            {
                DoKill(false);
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            Goto(position + dt);
        }

        // Moves to a time inside the current loop (later times roll over into the next loops).
        internal void Goto(float to)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            position = to;
            bool done = false;
            while (position >= duration)
            {
                if (loops >= 0 && completedLoops + 1 >= loops)
                {
                    position = duration;
                    done = true;
                    break;
                }
                if (duration <= 0f)
                {
                    position = 0f;
                    break;
                }
                position -= duration;
                completedLoops++;
            }
            float p = duration <= 0f ? 1f : position / duration;
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) p = 1f - p;
            Render(p);
            if (!done) return;
            complete = true;
            playing = false;
            if (onComplete != null) onComplete();
            if (autoKill) DoKill(false);
        }

        internal void DoKill(bool completeFirst)
        {
            if (!active) return;
            if (completeFirst && !complete)
            {
                if (loops > 0) completedLoops = loops - 1;
                Goto(duration);
            }
            active = false;
            DOTween.tweens.Remove(this);
        }

        internal void DoRestart(bool includeDelay)
        {
            if (!active) return;
            position = 0f;
            completedLoops = 0;
            complete = false;
            playing = true;
            if (includeDelay) delayElapsed = 0f;
            if (started) Render(0f);
        }

        internal static float Evaluate(Ease ease, float p)
        {
            const float s = 1.70158f, s2 = s * 1.525f;
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(p * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * p) - 1f);
                case Ease.InQuad: return p * p;
                case Ease.OutQuad: return -p * (p - 2f);
                case Ease.InOutQuad: return p < 0.5f ? 2f * p * p : -1f + (4f - 2f * p) * p;
                case Ease.InCubic: return p * p * p;
                case Ease.OutCubic: p -= 1f; return p * p * p + 1f;
                case Ease.InOutCubic: return p < 0.5f ? 4f * p * p * p : (p - 1f) * (2f * p - 2f) * (2f * p - 2f) + 1f;
                case Ease.InBack: return p * p * ((s + 1f) * p - s);
                case Ease.OutBack: p -= 1f; return p * p * ((s + 1f) * p + s) + 1f;
                case Ease.InOutBack:
                    p *= 2f;
                    if (p < 1f) return 0.5f * p * p * ((s2 + 1f) * p - s2);
                    p -= 2f;
                    return 0.5f * (p * p * ((s2 + 1f) * p + s2) + 2f);
                default: return p;
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float>(getter, setter, endValue, (a, b, t) => a + (b - a) * t), duration);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(new TweenerCore<Vector2>(getter, setter, endValue, (a, b, t) => a + (b - a) * t), duration);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3>(getter, setter, endValue, (a, b, t) => a + (b - a) * t), duration);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Add(new TweenerCore<Color>(getter, setter, endValue, (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t)), duration);
        }

        internal static Tweener Add(Tweener t, float duration)
        {
            if (!hooked)
            {
                hooked = true;
                Host.BeforeUpdate += Update;
                Host.Resetting += () =>
                {
                    foreach (Tween old in tweens) old.active = false;
                    tweens.Clear();
                };
            }
            t.duration = duration;
            tweens.Add(t);
            return t;
        }

        // Tweens made during this frame's callbacks start moving next frame.
        static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || !t.playing) continue;
                try { t.Update(t.independent ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.DoKill(false);
                }
            }
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target))
                {
                    t.DoKill(complete);
                    count++;
                }
            return count;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        internal T startValue, endValue;
        internal VectorOptions options;
        // Set for shakes: the value by eased progress, as offsets from the start value.
        internal Func<T, float, T> path;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        internal override void Startup() { startValue = getter(); }

        internal override void Render(float progress)
        {
            float e = Evaluate(ease, progress);
            T value = path != null ? path(startValue, e) : e == 1f ? endValue : lerp(startValue, endValue, e);
            if (options.snapping) value = Snap(value);
            setter(value);
        }

        static T Snap(T value)
        {
            object v = value;
            if (v is float) v = (float)Math.Round((float)v);
            else if (v is Vector2) v = new Vector2((float)Math.Round(((Vector2)v).x), (float)Math.Round(((Vector2)v).y));
            else if (v is Vector3) v = new Vector3((float)Math.Round(((Vector3)v).x), (float)Math.Round(((Vector3)v).y), (float)Math.Round(((Vector3)v).z));
            return (T)v;
        }
    }
}

// The namespace the files import; here it holds a tween's snapping option.
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
        public bool snapping;
    }
}
