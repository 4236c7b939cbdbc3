/*
 * Keeps a list of OceanCurrent components parented under one root transform and finds them by
 * string ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class OceanCurrentMgr {

    public Transform root;
    public List<OceanCurrent> allOceanCurrent;

    public OceanCurrentMgr(Transform root) {
        this.root = root;
        this.allOceanCurrent = new List<OceanCurrent>();
    }

    /// <summary>
    /// mode must carry an OceanCurrent; its fields are set before Init, and the name gets the new
    /// list count appended, e.g. the third added gets "3".
    /// </summary>
    public void AddOceanCurrent(GameObject mode, string pathID, Vector3[] path, float r, float g, float b, float a, bool hide) {
        mode.transform.parent = root;
        mode.transform.localPosition = Vector3.zero;

        var oc = mode.GetComponent<OceanCurrent>();
        oc.hide = hide;
        oc.path = path;
        oc.ID = pathID;
        oc.r = r; oc.g = g; oc.b = b; oc.a = a;
        oc.Init();
        allOceanCurrent.Add(oc);
        mode.name = mode.name + allOceanCurrent.Count;
    }

    /// <summary>
    /// Linear search returning the first match, or null; duplicate IDs resolve to the earliest
    /// added.
    /// </summary>
    public OceanCurrent GetOceanCurrentFromId(string id) {
        for (int i = 0; i < allOceanCurrent.Count; i++) {
            if (allOceanCurrent[i].ID == id) {
                return allOceanCurrent[i];
            }
        }

        return null;
    }
}
