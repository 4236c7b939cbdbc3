/*
 * Loads NPC objects under one root, gives each a PortNpcIdle with speed and wander bounds, places
 * it, and tracks it by name for lookup and deletion. The idle component is set up right after
 * loading, before its Start runs, so the first walk already uses these bounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class PortNpcMgr
{
    private Transform _tfRoot;
    private Dictionary<string, GameObject> _dicNpc;

    public PortNpcMgr(Transform root)
    {
        _tfRoot = root;
        _dicNpc = new Dictionary<string, GameObject>();
    }

    public GameObject AddNpc(string path, string name, float speed, Vector3 miniPos, Vector3 maxPos, Vector3 position)
    {
        GameObject go = LoadTools.LoadGameObject(path, name, _tfRoot.gameObject);
        PortNpcIdle portNpcIdle = go.GetComponent<PortNpcIdle>();
        if (portNpcIdle == null)
        {
            portNpcIdle = go.AddComponent<PortNpcIdle>();
        }
        portNpcIdle.speed = speed;
        portNpcIdle.miniPos = miniPos;
        portNpcIdle.maxPos = maxPos;

        go.transform.position = position;

        // With a duplicate name the first object stays registered; the new one is still placed and
        // returned but cannot be found or deleted by name.
        if (!_dicNpc.ContainsKey(name))
        {
            _dicNpc.Add(name, go);
        }

        return go;
    }

    public GameObject GetNpc(string name)
    {
        if (_dicNpc.ContainsKey(name))
        {
            return _dicNpc[name];
        }
        return null;
    }

    public bool DelNpc(string name)
    {
        if (_dicNpc.ContainsKey(name))
        {
            GameObject.Destroy(_dicNpc[name]);
            _dicNpc.Remove(name);
            return true;
        }
        return false;
    }

    public static Vector3 GetRandomVector3(Vector3 min, Vector3 max)
    {
        float x = Random.Range(min.x, max.x);
        float y = Random.Range(min.y, max.y);
        float z = Random.Range(min.z, max.z);
        return new Vector3(x, y, z);
    }
}
