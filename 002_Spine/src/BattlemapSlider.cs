/*
 * Lua-exposed progress bar: SetData sets the fill, then each frame the fill grows by increase per
 * second; Image.fillAmount is clamped to 0–1.
 */
using SLua;
using UnityEngine;
using UnityEngine.UI;

[CustomLuaClass]
public class BattlemapSlider : MonoBehaviour {
    public Image imgSlider;

    float _increase;

    void Update () {
        imgSlider.fillAmount += Time.deltaTime * _increase;
    }

    public void SetData (float prograss, float increase) {
        imgSlider.fillAmount = prograss;
        _increase = increase;
    }
}
