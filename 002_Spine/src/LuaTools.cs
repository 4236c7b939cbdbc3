using Spine;
using UnityEngine;

/// <summary>
/// Helpers that Lua and the fight view share: loading a UI panel, and dressing a sailor's
/// skeleton from a dress code.
/// </summary>
public static class LuaTools
{
    /// <summary>
    /// The slots a dress code dresses, one character each, as the fight's sailors are dressed.
    /// </summary>
    static readonly string[] DressName = new string[] { "Phiz", "Hairstyle", "Coat", "Pants" };

    public static GameObject LoadUI(string module, string name, Transform parent)
    {
        GameObject obj = LoadTools.LoadGameObject(module, name, parent == null ? null : parent.gameObject);
        if (obj != null && obj.GetComponent<LuaUIComponent>() == null)
            obj.AddComponent<LuaUIComponent>();
        return obj;
    }

    public static void SkeletonChangeDress(Skeleton skeleton, string dress)
    {
        for (int i = 0; i < DressName.Length && i < dress.Length; i++)
            skeleton.SetAttachment(DressName[i], DressName[i] + "_" + dress[i]);
    }

    /// <summary>
    /// A hurt sailor wears the hurt face until SkeletonChangeDress dresses him again.
    /// </summary>
    public static void SkeletonChangeDressHuty(Skeleton skeleton)
    {
        skeleton.SetAttachment(DressName[0], DressName[0] + "_huty");
    }
}
