// Stand-in for DOTween (DG.Tweening): the tween core. A tween drives a value through getter/setter
// closures; every engine frame (Host.BeforeUpdate: in the Update phase, before coroutines resume, as
// DOTween's own component does) advances each playing tween by the frame's (or the unscaled) delta
// time, through its delay and ease, then completes and kills it.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only these five eases and treats any other value as Linear; DOTween's Ease
    /// defines many more curves and applies each one.
    /// </summary>
    public enum Ease { Linear, InSine, OutQuad, InCubic, OutCubic }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, delayElapsed, position;
        internal Ease ease = Ease.OutQuad;
        internal bool independent, active = true, playing = true, started, complete;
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

        // Moves to a time, stopping at the end: there the tween completes and is killed.
        internal void Goto(float to)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            bool done = to >= duration;
            position = done ? duration : to;
            Render(duration <= 0f ? 1f : position / duration);
            if (!done) return;
            complete = true;
            playing = false;
            if (onComplete != null) onComplete();
            DoKill(false);
        }

        internal void DoKill(bool completeFirst)
        {
            if (!active) return;
            if (completeFirst && !complete) Goto(duration);
            active = false;
            DOTween.tweens.Remove(this);
        }

        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(p * Math.PI / 2);
                case Ease.OutQuad: return -p * (p - 2f);
                case Ease.InCubic: return p * p * p;
                case Ease.OutCubic: p -= 1f; return p * p * p + 1f;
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

        static DOTween()
        {
            Host.BeforeUpdate += Update;
            Host.Resetting += () =>
            {
                foreach (Tween old in tweens) old.active = false;
                tweens.Clear();
            };
        }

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
            setter(value);
        }
    }
}

// The namespace the files import.
namespace DG.Tweening.Plugins.Options
{
}
