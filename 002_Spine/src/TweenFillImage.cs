/*
 * Tweens an Image's fill amount with DOTween from its current value to a target over the given
 * time.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TweenFillImage : MonoBehaviour
{
    float _value;
    Tweener _tweener;
    private Image _img;
    private void Awake()
    {
        _img = this.gameObject.GetComponent<Image>();
    }

    public void Tween(float v, float time)
    {
        _value = v;
        // Killing the running tween first stops two tweens from writing fillAmount at once.
        if (_tweener != null)
        {
            _tweener.Kill();
        }
        _tweener = DOTween.To(() => {
            return _img.fillAmount;
        }, (x) => {
            _img.fillAmount = x;
        }, _value, time);
    }
}
