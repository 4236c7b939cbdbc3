/*
 * When its object is destroyed, spawns the prefabName prefab from path at the same position under
 * the same parent, unless canceled is set.
 */
using UnityEngine;

public class PvpFlotageDestroyCreateEffect : MonoBehaviour
{
    public string path; 
    public string prefabName;
    /// <summary>
    /// Set this to true before destroying the object to skip the spawn.
    /// </summary>
    public bool canceled;
    void OnDestroy()
    {
        if (canceled)
        {
            return;
        }

        GameObject o = LoadTools.LoadGameObject(path, prefabName, transform.parent.gameObject);
        o.transform.position = transform.position;
    }
}
