/*
 * Pulses a warning gradient. Each frame, the top color alpha of arrUI1 and the bottom color alpha
 * of arrUI2 swing between 0 and 0.5 on a sine of the time since the object was enabled, with time
 * as the rate.
 */
using UnityEngine;

public class UIDangerShow : MonoBehaviour {

    public UIGradient[] arrUI1;
    public UIGradient[] arrUI2;

    public float time;

    private float _time;

    private void OnEnable()
    {
        _time = Time.time;
    }

    private void Update()
    {
        float value = (Mathf.Sin((Time.time - _time) * time % 180f) * 0.5f) + 0.5f;
        for (int i = 0; i < arrUI1.Length; i++)
        {
            arrUI1[i].enabled = false;
            Color c = arrUI1[i].topColor;
            c.a = 0.5f * value;
            arrUI1[i].topColor = c;
            arrUI1[i].enabled = true;
        }
        for (int i = 0; i < arrUI2.Length; i++)
        {
            arrUI2[i].enabled = false;
            Color c = arrUI2[i].bottomColor;
            c.a = 0.5f * value;
            arrUI2[i].bottomColor = c;
            arrUI2[i].enabled = true;
        }
    }
}
