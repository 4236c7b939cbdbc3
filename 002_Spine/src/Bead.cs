/*
 * Holds one bead's color index, id and placement flag and tints its Image; Init must run before
 * SetColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bead : MonoBehaviour
{
    // 珠子颜色索引
    public int index;
    // 珠子ID
    public int id;
    // 珠子颜色的背景图
    private Image bg;
    // 是否在上面
    public bool up;

    // 初始化珠子
    public void Init()
    {
        bg = gameObject.GetComponent<Image>();
        up = false;
    }

    // 设置珠子颜色
    public void SetColor(Color color)
    {
        bg.color = color;
    }
}
