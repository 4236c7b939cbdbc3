/*
 * Scene-level entry point exposed to Lua through SLua, with its scene fields hidden from Lua.
 * Awake publishes the singleton and creates the NPC manager that the name-based methods forward
 * to. Added NPCs get the root's layer and a camera-facing component. LookAtNpc pauses an NPC,
 * tweens the camera to a fixed offset and locks dragging, and LookAtNpcReset undoes this. NpcTalk
 * spawns a timed bubble that follows the NPC.
 */
using UnityEngine;
using DG.Tweening;
using SLua;

[CustomLuaClass]
public class PortSpace : MonoBehaviour
{
    [DoNotToLua]
    public static PortSpace instance;

    [DoNotToLua]
    public Transform tfRootNpc;
    [DoNotToLua]
    public Camera cameraPort;
    [DoNotToLua]
    public Transform tfRootUI;
    [DoNotToLua]
    public Transform tfRootPeople;
    [DoNotToLua]
    public PortCameraDrag camerDrag;

    private PortNpcMgr _npcMgr;
    private Vector3 _lastCameraPosition;

    // Use this for initialization

    void Awake()
    {
        // PortNpcTalk reads cameraPort through this static, so a PortSpace must be awake before
        // any bubble starts.
        instance = this;
        _npcMgr = new PortNpcMgr(tfRootNpc);
    }

    void OnDestroy()
    {
        _npcMgr = null;
    }

    public GameObject AddNpc(string path, string name, float speed, Vector3 miniPos, Vector3 maxPos, Vector3 position)
    {
        GameObject go = _npcMgr.AddNpc(path, name, speed, miniPos, maxPos, position);
        // Only the root object's layer is set; children keep their own.
        go.layer = tfRootNpc.gameObject.layer;
        PortNpcTowardCamera cameraFace = go.GetComponent<PortNpcTowardCamera>();
        if (cameraFace == null)
        {
            cameraFace = go.AddComponent<PortNpcTowardCamera>();
        }
        // Set right after AddComponent, before that component's Start reads the camera.
        cameraFace.SetCamera(cameraPort);
        return go;
    }

    public GameObject GetNpc(string name)
    {
        GameObject go = _npcMgr.GetNpc(name);
        if (go != null)
        {
            return go;
        }
        // Fallback for objects the manager does not track: scans only direct children of
        // tfRootPeople and returns the first name match. The pause, play and camera methods skip
        // this fallback.
        for (int i = 0; i < tfRootPeople.childCount; i++)
        {
            Transform t = tfRootPeople.GetChild(i);
            if (t.name == name)
            {
                return t.gameObject;
            }
        }
        return null;
    }

    public void DelNpc(string name)
    {
        _npcMgr.DelNpc(name);
    }

    public void PauseNpc(string name)
    {
        GameObject go = _npcMgr.GetNpc(name);
        if (go == null)
        {
            return;
        }
        PortNpcIdle portNpcIdle = go.GetComponent<PortNpcIdle>();
        portNpcIdle.PauseNpc();
    }

    public void LookAtNpc(string name)
    {
        GameObject go = _npcMgr.GetNpc(name);
        if (go == null)
        {
            return;
        }
        PortNpcIdle portNpcIdle = go.GetComponent<PortNpcIdle>();
        portNpcIdle.PauseNpc();
        // Fixed offset: an NPC at (10, 0, 0) puts the camera at (6.5, 7, -13), reached in 0.5 s.
        Vector3 cameraPosition = portNpcIdle.transform.position + new Vector3(-3.5f, 7, -13);
        // Overwritten on every call, so LookAtNpcReset returns to the position from before the
        // latest LookAtNpc.
        _lastCameraPosition = cameraPort.transform.position;
        cameraPort.transform.DOMove(cameraPosition, 0.5f);
        camerDrag.enabled = false;
    }
    public void LookAtNpcReset(string name)
    {
        GameObject go = _npcMgr.GetNpc(name);
        if (go == null)
        {
            return;
        }
        PortNpcIdle portNpcIdle = go.GetComponent<PortNpcIdle>();
        portNpcIdle.PlayNpc();
        cameraPort.transform.DOMove(_lastCameraPosition, 0.5f);
        camerDrag.enabled = true;
    }

    public void PlayNpc(string name)
    {
        GameObject go = _npcMgr.GetNpc(name);
        if (go == null)
        {
            return;
        }
        PortNpcIdle portNpcIdle = go.GetComponent<PortNpcIdle>();
        portNpcIdle.PlayNpc();
    }

    public GameObject NpcTalk(string name, string msg, float time, Vector3 offset)
    {
        GameObject npcTarget = GetNpc(name);
        if (npcTarget == null || !npcTarget.activeSelf)
        {
            return null;
        }
        GameObject _npc_talk = LoadTools.LoadGameObject("Port3D", "PortNpcTalk", tfRootUI.gameObject);
        PortNpcTalk npcTalk = _npc_talk.GetComponent<PortNpcTalk>();
        npcTalk.SetData(npcTarget, msg, time, offset);
        return _npc_talk;
    }
}
