/*
 * Every loader joins module and name with a slash into a Resources path and loads synchronously.
 * LoadGameObject gets the prefab through LoadPrefab and instantiates a copy. The atlas and
 * role-skeleton loaders forward to the plain sprite and skeleton loaders. ChangeLayer walks a
 * whole hierarchy.
 */
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Loads the game's assets. The first argument is the bundle (folder) and the second the asset's
/// name; prefabs come back instantiated, under the parent when one is given.
/// </summary>
public static class LoadTools
{
    public static GameObject LoadPrefab(string module, string name)
    {
        return Resources.Load<GameObject>(module + "/" + name);
    }

    public static GameObject LoadGameObject(string module, string name)
    {
        return LoadGameObject(module, name, null);
    }

    public static GameObject LoadGameObject(string module, string name, GameObject parent)
    {
        GameObject prefab = LoadPrefab(module, name);
        // A missing asset logs a warning and returns null rather than throwing, so callers must
        // check the result.
        if (prefab == null)
        {
            Debug.LogWarning("not find " + module + "/" + name);
            return null;
        }
        // Without a parent the copy lands at the scene root; with one it goes under parent's
        // transform, keeping the prefab's local position.
        return parent == null ? Object.Instantiate(prefab) : Object.Instantiate(prefab, parent.transform);
    }

    public static Sprite LoadAtlasSprite(string atlasName, string spriteName)
    {
        return LoadSprite(atlasName, spriteName);
    }

    public static Sprite LoadSprite(string module, string name)
    {
        return Resources.Load<Sprite>(module + "/" + name);
    }

    public static AudioClip LoadAudioClip(string module, string name)
    {
        return Resources.Load<AudioClip>(module + "/" + name);
    }

    public static TextAsset LoadTextAsset(string module, string name)
    {
        return Resources.Load<TextAsset>(module + "/" + name);
    }

    public static SkeletonDataAsset LoadSkeletonDataAsset(string module, string name)
    {
        return Resources.Load<SkeletonDataAsset>(module + "/" + name);
    }

    public static SkeletonDataAsset LoadRoleSkeletonData(string module, string name)
    {
        return LoadSkeletonDataAsset(module, name);
    }

    public static void ChangeLayer(GameObject obj, int layer)
    {
        obj.layer = layer;
        // Recursion sets the layer on every descendant, not only the direct children.
        foreach (Transform child in obj.transform)
            ChangeLayer(child.gameObject, layer);
    }
}
