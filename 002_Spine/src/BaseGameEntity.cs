using UnityEngine;

/// <summary>
/// An object with a unique id that can take messages. soleID stays empty until the
/// owner sets one, so CollisionModel.Start can make ids for objects nobody named.
/// </summary>
public class BaseGameEntity : MonoBehaviour
{
    public string soleID = string.Empty;

    public virtual bool HandleMessage(Telegram telegram)
    {
        return false;
    }
}
