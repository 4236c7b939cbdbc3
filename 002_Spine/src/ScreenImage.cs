/*
 * On Awake, scales its RectTransform uniformly so that a 1136×640 design covers the screen, then
 * divides by the x scale of the Canvas on AppBoot.instance.RootUI. For example, at 2048×1536 the
 * scale is max(1.80, 2.4) = 2.4, and a canvas scale of 2 gives 1.2.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ScreenImage : MonoBehaviour {

    void Awake()
    {
        RectTransform rt = transform as RectTransform;

        float widthScale = 1.0f;

        int designWidth = 1136;
        int designHeight = 640;

        if (designWidth > Screen.width) {
            widthScale = Mathf.Max( Screen.width / (float) designWidth, Screen.height / (float) designHeight );
        } else {
            widthScale = Mathf.Max( Screen.width / (float) designWidth, Screen.height / (float) designHeight );
        }


        Canvas tempCanvas = AppBoot.instance.RootUI.GetComponent<Canvas>();
        float canvasScale = tempCanvas.transform.localScale.x;
        widthScale = widthScale / canvasScale; 

        rt.localScale = new Vector3(widthScale, widthScale, 1f);
    }
}
