using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The damage label prefabs' component: the text, and a size for a label by the own ship (near)
/// or by the enemy ship further away (far).
/// </summary>
public class FightDamageLabel : MonoBehaviour
{
    public Text text;
    public float sizeNear = 1f;
    public float sizeFar = 2f;

    public void SetText(string v)
    {
        text.text = v;
    }

    public void SizeNear()
    {
        transform.localScale = Vector3.one * sizeNear;
    }

    public void SizeFar()
    {
        transform.localScale = Vector3.one * sizeFar;
    }
}
