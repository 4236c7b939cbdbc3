/*
 * Tweens a Slider's value linearly with DOTween from its current value to a target over the given
 * time. It kills any running tween first, so only one tween writes the value.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class TweenSlider : MonoBehaviour
{
    private float _value;
    Tweener _tweener;
    private Slider _slider;
    private void Awake()
    {
        _slider = this.gameObject.GetComponent<Slider>();
    }

    public void Tween(float v,float time)
    {
        _value = v;
        if (_tweener != null)
        {
            _tweener.Kill();
        }
        _tweener = DOTween.To(()=> {
            return _slider.value;
        }, (x) => {
            _slider.value = x;
        },_value, time);
        _tweener.SetEase(Ease.Linear);
    }
}
