// Stand-in for DOTween (DG.Tweening): the chained settings (SetEase, SetDelay, SetUpdate,
// OnComplete), the controls on a tween (Kill, Pause, Play, IsComplete; a null tween is ignored) and the DO* shortcuts on Transform, RectTransform and Image, each a tween with
// its object as target so DOKill(target) finds it.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = delay;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.independent = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.DoKill(complete);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.complete) t.playing = true;
            return t;
        }

        // A killed tween answers false.
        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.complete;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener On(Tweener t, object target)
        {
            t.target = target;
            return t;
        }

        /// <summary>
        /// The snapping argument is ignored in this stub, so the position is never rounded; in
        /// DOTween, true snaps the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return On(DOTween.To(() => target.position, x => target.position = x, endValue, duration), target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration), target);
        }

        // Blendable: adds each frame's share of the rotation, so other tweens on the rotation still apply.
        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 done = Vector3.zero;
            Tweener t = DOTween.To(() => done, x =>
            {
                target.localRotation = target.localRotation * Quaternion.Euler(x - done);
                done = x;
            }, byValue, duration);
            return On(t, target);
        }

        /// <summary>
        /// The snapping argument is ignored here as well, so the shaken position is never rounded
        /// to whole numbers as DOTween does when snapping is true.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Tweener t = Shake(duration, new Vector3(strength, strength, strength), true, vibrato, randomness, fadeOut,
                () => target.localPosition, x => target.localPosition = x);
            return On(t, target);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Tweener t = Shake(duration, strength, false, vibrato, randomness, fadeOut,
                () => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x));
            return On(t, target);
        }

        // A shake runs through random offsets from the start value, each roughly opposite the last,
        // shrinking towards the end when fadeOut, and ends exactly on the start value.
        static Tweener Shake(float duration, Vector3 strength, bool uniform, int vibrato, float randomness, bool fadeOut, DOGetter<Vector3> getter, DOSetter<Vector3> setter)
        {
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            Vector3[] offsets = new Vector3[n + 1];
            Vector3 dir = Quaternion.Euler(Random.Range(0f, 360f), Random.Range(0f, 360f), 0f) * Vector3.forward;
            for (int i = 1; i < n; i++)
            {
                float scale = fadeOut ? 1f - (float)i / n : 1f;
                if (uniform)
                {
                    dir = Quaternion.Euler(Random.Range(-randomness, randomness), Random.Range(-randomness, randomness), 0f) * -dir;
                    offsets[i] = dir * strength.x * scale;
                }
                else
                {
                    // In this per-axis branch, which DOShakeRotation takes, randomness goes unused
                    // and each offset only flips sign; in DOTween, randomness changes the
                    // direction of every shake.
                    Vector3 r = new Vector3(Random.Range(0.5f, 1f), Random.Range(0.5f, 1f), Random.Range(0.5f, 1f));
                    offsets[i] = Vector3.Scale(strength, r) * (i % 2 == 0 ? -scale : scale);
                }
            }
            Tweener t = DOTween.To(getter, setter, Vector3.zero, duration);
            ((TweenerCore<Vector3>)t).path = (start, e) =>
            {
                float s = Mathf.Clamp(e, 0f, 1f) * n;
                int i = Math.Min((int)s, n - 1);
                return start + offsets[i] + (offsets[i + 1] - offsets[i]) * (s - i);
            };
            return t;
        }

        /// <summary>
        /// The snapping argument is ignored in this stub, so the anchored position is never
        /// rounded; in DOTween, true snaps it to whole numbers.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return On(DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration), target);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.fillAmount, x => target.fillAmount = x, endValue, duration), target);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return On(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
