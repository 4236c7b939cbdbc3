// Stand-in for the fog-of-war library (FOWSystem, FOWRender, MonoSingleton<T>, IFOWRevealer),
// global namespace: the system keeps the revealers and answers IsVisible from their positions
// and radii; the fog itself is not drawn (FOWRender only records whether it is active).
using System.Collections.Generic;
using UnityEngine;

public interface IFOWRevealer
{
    bool IsValid();
    Vector3 GetPosition();
    float GetRadius();
}

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    static T current;

    // Created on demand on a new GameObject, and again after DestroySelf.
    public static T instance
    {
        get
        {
            if (current == null) current = new GameObject(typeof(T).Name).AddComponent<T>();
            return current;
        }
    }

    public void DestroySelf()
    {
        if (current == this) current = null;
        Destroy(gameObject);
    }
}

public class FOWSystem : MonoSingleton<FOWSystem>
{
    public bool enableSystem;
    public bool enableRender;
    public bool enableFog;
    public bool enableFog2;
    public int worldSize;

    [System.NonSerialized]
    public List<IFOWRevealer> revealers = new List<IFOWRevealer>();

    public static void AddRevealer(IFOWRevealer revealer)
    {
        instance.revealers.Add(revealer);
    }

    // Nothing to prepare: IsVisible reads the revealers as they are.
    public void Startup() { }

    public void SetSize(int size) { worldSize = size; }

    // Positions are on the x/z plane, as the revealers give theirs. With the system off nothing is hidden.
    public bool IsVisible(Vector3 pos)
    {
        if (!enableSystem) return true;
        foreach (IFOWRevealer r in revealers)
        {
            if (r == null || (r is Object && !(Object)r) || !r.IsValid()) continue;
            Vector3 p = r.GetPosition();
            float dx = pos.x - p.x, dz = pos.z - p.z, radius = r.GetRadius();
            if (dx * dx + dz * dz <= radius * radius) return true;
        }
        return false;
    }
}

public class FOWRender : MonoBehaviour
{
    public bool isActive;

    public void Activate(bool active) { isActive = active; }
}
