// Stand-in for DOTween (DG.Tweening): DOTweenAnimation, the component that builds one tween from
// its fields (on Start when autoPlay, or when DORestart finds none alive) on its target, or on its
// own transform / Graphic / SpriteRenderer when no target is set.
using System;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade }

    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public Component target;
        public float duration = 1f, delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isRelative, isIndependentUpdate, autoKill = true, autoPlay = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = Color.white;
        [NonSerialized] public Tween tween;

        void Start()
        {
            if (autoPlay) CreateTween();
        }

        void OnDestroy()
        {
            tween.Kill();
        }

        public void CreateTween()
        {
            Transform tr = target == null ? transform : target.transform;
            Vector3 by = isRelative ? endValueV3 : Vector3.zero;
            Tweener t;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    t = tr.DOMove(isRelative ? tr.position + by : endValueV3, duration);
                    break;
                case DOTweenAnimationType.LocalMove:
                    t = tr.DOLocalMove(isRelative ? tr.localPosition + by : endValueV3, duration);
                    break;
                case DOTweenAnimationType.Rotate:
                    t = DOTween.To(() => tr.eulerAngles, x => tr.eulerAngles = x, isRelative ? tr.eulerAngles + by : endValueV3, duration);
                    break;
                case DOTweenAnimationType.LocalRotate:
                    t = DOTween.To(() => tr.localEulerAngles, x => tr.localEulerAngles = x, isRelative ? tr.localEulerAngles + by : endValueV3, duration);
                    break;
                case DOTweenAnimationType.Scale:
                    t = DOTween.To(() => tr.localScale, x => tr.localScale = x, isRelative ? tr.localScale + by : endValueV3, duration);
                    break;
                case DOTweenAnimationType.Color:
                case DOTweenAnimationType.Fade:
                    Graphic graphic = target as Graphic ?? tr.GetComponent<Graphic>();
                    SpriteRenderer sprite = target as SpriteRenderer ?? tr.GetComponent<SpriteRenderer>();
                    if (graphic == null && sprite == null) return;
                    DOGetter<Color> get = () => graphic != null ? graphic.color : sprite.color;
                    DOSetter<Color> set = c => { if (graphic != null) graphic.color = c; else sprite.color = c; };
                    if (animationType == DOTweenAnimationType.Color) t = DOTween.To(get, set, endValueColor, duration);
                    else t = DOTween.To(() => get().a, a => { Color c = get(); c.a = a; set(c); }, endValueFloat, duration);
                    t.target = graphic != null ? (object)graphic : sprite;
                    break;
                default:
                    return;
            }
            if (t.target == null) t.target = tr;
            tween = t.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetUpdate(isIndependentUpdate).SetAutoKill(autoKill);
        }

        public void DORestart()
        {
            if (tween == null || !tween.active) CreateTween();
            else tween.Restart();
        }
    }
}
