/*
 * Animates a LayoutElement's preferred size toward a target at a fixed speed. Tween records the
 * start size, target and end time, then enables the component. Update interpolates by the elapsed
 * fraction and disables itself once the end time passes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class TweenLayout : MonoBehaviour
{
    private LayoutElement _element;
    private float _endTime,_dua;
    private Vector2 _size,_sizeStart;

    private void Awake()
    {
        _element = GetComponent<LayoutElement>();
        // Idle until Tween: an Update before any Tween would set the size to zero.
        enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 size = new Vector2(_element.flexibleWidth, _element.flexibleHeight);
        // Lerp clamps the fraction, so the last frame lands exactly on the target size.
        size = Vector3.Lerp(_sizeStart, _size, 1 - (_endTime - Time.time) / _dua);
        _element.preferredWidth = size.x;
        _element.preferredHeight = size.y;
        if(Time.time > _endTime)
        {
            enabled = false;
        }
    }

    public void Tween(float speed,float width,float height)
    {
        // The duration is the larger axis distance divided by speed. For example, 100x50 to 300x50
        // at speed 200 takes max(1, 0) = 1 second.
        float d_w = (Mathf.Abs(width - _element.preferredWidth)) / speed;
        float d_h = (Mathf.Abs(height - _element.preferredHeight)) / speed;

        _dua = d_w > d_h ? d_w : d_h;

        _endTime = Time.time + _dua;

        _sizeStart = new Vector2(_element.preferredWidth, _element.preferredHeight);
        _size = new Vector2(width, height);
        enabled = true;
    }
}
