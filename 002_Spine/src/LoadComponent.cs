/*
 * On Start, asks LoadTools.LoadGameObject to load assetName from path for this object.
 */
using UnityEngine;

public class LoadComponent : MonoBehaviour
{
    public string path;
    public string assetName;

    void Start()
    {
        LoadTools.LoadGameObject(path, assetName, gameObject);
    }
}
