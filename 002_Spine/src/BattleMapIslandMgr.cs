/*
 * Creates and registers map structures (islands, ports, camp nodes, harbours) under a shared root,
 * keeping one list per kind. Islands get a new IsLand component, while the other kinds expect
 * their component to already be on the GameObject. Each creator sets fields before calling Init,
 * and camp node sites are placed after Init. Clear only empties the lists and does not destroy the
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleMapIslandMgr
{
    public List<IsLand> allIsLand;
    public List<Haven> allHaven;
    public List<CampNode> allCampNode;
    public List<Harbour> allHarbour;
    public Transform root;
    public BattleMapIslandMgr(Transform root)
    {
        this.root = root;
        allIsLand = new List<IsLand>();
        allHaven = new List<Haven>();
        allCampNode = new List<CampNode>();
        allHarbour = new List<Harbour>();

    }
    public void Clear()
    {
        allIsLand.Clear();
        allHaven.Clear();
        allCampNode.Clear();
        allHarbour.Clear();
    }
    public void CreatIsle(GameObject land, string id, string isleName, Vector3 position, Vector3 nameSite, float width, float height, float angle, bool hideInGame)
    {
        land.transform.SetParent(root);
        IsLand island = land.AddComponent<IsLand>();
        // Setting tag on the component sets it on its GameObject, and Unity requires the Island
        // tag to exist in the project's tag list.
        island.tag = "Island";
        island.ID = id;
        island.position = position;
        island.hide = hideInGame;
        island.modelName = isleName;
        island.nameSite = nameSite;
        
        island.size = new Vector3(width, height, 1);//没有对孤岛的宽和高做固定限制
        // The angle becomes a rotation about the Z axis; for example, 90 gives (0, 0, 90).
        island.angles = Vector3.forward * angle;
        island.Init();
        allIsLand.Add(island);
    }

    public IsLand GetIsLandFromId(string id)
    {
        for (int i = 0; i < allIsLand.Count; i++)
        {
            // Linear scan that returns the first island with a matching ID, or null.
            if (id == allIsLand[i].ID)
            {
                return allIsLand[i];
            }
        }
        return null;
    }

    public CampNode GetCampNodeFromId(string id)
    {
        for (int i = 0; i < allCampNode.Count; i++)
        {
            if (id == allCampNode[i].ID)
            {
                return allCampNode[i];
            }
        }
        return null;
    }

    public void CreatPort(GameObject port, string soleId, Vector3 position, bool activate, float viewSize)
    {
        port.transform.SetParent(root);
        Haven haven = port.GetComponent<Haven>();
        haven.position = position;
        haven.activate = activate;
        haven.soleID = soleId;

        haven.viewSize = viewSize;
        haven.Init();
        allHaven.Add(haven);
    }
    public CampNode CreatCampNode(GameObject node, string id, string soleId, Vector3 position, float angle, float bigCircleSize, Vector3[] site)
    {
        node.transform.SetParent(root);
        CampNode campNode = node.GetComponent<CampNode>();
        campNode.ID = id;
        campNode.soleID = soleId;
        campNode.position = position;
        campNode.angle = angle;
        // bigCircle must already be assigned on the component, since its radius is written before
        // Init.
        campNode.bigCircle.radius = bigCircleSize;

        campNode.Init();
        // Runs after Init, so these positions override any that Init sets. Only the shorter of the
        // two lengths is copied: 3 inputs for 5 sites leaves the last two unchanged.
        for (int i = 0; i < campNode.site.Length && i < site.Length; i++)
        {
            campNode.site[i].position = site[i];
        }
        allCampNode.Add(campNode);
        return campNode;
    }
    public Harbour CreatHarbour(GameObject node, string id, string soleId, Vector3 position, float angle, float bigCircleSize)
    {
        node.transform.SetParent(root);
        Harbour harbour = node.GetComponent<Harbour>();
        harbour.ID = id;
        harbour.soleID = soleId;
        harbour.position = position;
        harbour.angle = angle;
        harbour.bigCircle.radius = bigCircleSize;

        harbour.Init();
        allHarbour.Add(harbour);
        return harbour;
    }
}
