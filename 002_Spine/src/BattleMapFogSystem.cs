/*
 * Starts the FOWSystem singleton and tracks the FOWRender on objFOWRender. Each frame it enables
 * or disables every tracked render to match the system's enableRender flag. Dispose, which
 * OnDestroy also calls, destroys each render's GameObject and then the singleton, so Init has to
 * run again before the renders are used.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleMapFogSystem : MonoBehaviour
{
    public GameObject objFOWRender;
    public List<GameObject> listRevealers;

    List<FOWRender> m_renders = new List<FOWRender>();

    void Start()
    {
        Init();
    }

    public void Init()
    {
        // Clearing first means a repeated Init does not add the same render twice.
        m_renders.Clear();
        MonoSingleton<FOWSystem>.instance.Startup();
        m_renders.Add(objFOWRender.GetComponent<FOWRender>());
    }

    void OnDestroy()
    {
        Dispose();
    }

    public void Dispose()
    {
        for (int i = 0; i < m_renders.Count; i++)
        {
            FOWRender render = m_renders[i];
            if (render != null)
            {
                render.enabled = false;
                GameObject.Destroy(render.gameObject);
            }
        }
        m_renders.Clear();
        //脚本执行顺序会影响第一次迷雾范围，导致一次BUG
        MonoSingleton<FOWSystem>.instance.DestroySelf();

    }

    void ActivateRender(FOWRender render, bool active)
    {
        if (render != null)
        {
            render.Activate(active);
        }
    }
    public void Update()
    {
        // Truncated to whole milliseconds, so a frame of 0.0167 s counts as 16.
        int deltaMS = (int)(Time.deltaTime * 1000);

        UpdateRenders();
        UpdateRevealers(deltaMS);
    }

    protected void UpdateRenders()
    {
        for (int i = 0; i < m_renders.Count; i++)
        {
            ActivateRender(m_renders[i], MonoSingleton<FOWSystem>.instance.enableRender);
        }
    }

    protected void UpdateRevealers(int deltaMS)
    {
    }

    public void AddTempRevealer(Vector3 position, float radius, int leftMS)
    {
    }

}
