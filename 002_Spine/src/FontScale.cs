/*
 * Multiplies its Text's font size once on Awake by FontScaleSize.size, rounding down: 21 × 1.5
 * gives 31.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FontScale : MonoBehaviour {

    // Use this for initialization
    void Awake () {
        Text text = GetComponent<Text>();
        text.fontSize = Mathf.FloorToInt(text.fontSize * FontScaleSize.size);
    }

}
