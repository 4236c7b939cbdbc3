/*
 * Publishes its GameObject in a static field while it exists, and clears it on destroy.
 */
using UnityEngine;

public class PortInstance : MonoBehaviour
{
    public static GameObject instance;

    void Awake()
    {
        instance = gameObject;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
