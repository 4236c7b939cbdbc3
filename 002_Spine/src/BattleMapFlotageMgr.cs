/*
 * Creates and tracks floating sea objects, each a Flotage component parented under a shared root.
 * Both creation methods expect the GameObject to already carry a Flotage, such as one attached by
 * AddFlotageToObj. They fill its fields, then call Init so it sees the finished data. The random
 * variant first picks a free spot using the component's size as a radius. Lookups scan the list
 * and return the first match or null, and Reset and Hide forward to every tracked item.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BattleMapFlotageMgr
{
    public List<Flotage> allFlotage;
    public Transform root;
    public BattleMapFlotageMgr(Transform root)
    {
        this.root = root;
        allFlotage = new List<Flotage>();
    }

    public void CreatSeaFlotage(GameObject mode, string id, string soleID, int type, Vector3 position, bool hideInGame)
    {
        mode.transform.SetParent(root);

        // GetComponent returns null when no Flotage is attached, so the assignments below require
        // one to be present.
        Flotage flotage = mode.GetComponent<Flotage>();
        flotage.ID = id;
        flotage.soleID = soleID;
        flotage.type = type;
        flotage.hide = hideInGame;
        flotage.position = position;
        flotage.Init();
        allFlotage.Add(flotage);
    }

    public void CreatRandomSeaFlotage(GameObject mode, string id, string soleID, int type)
    {
        mode.transform.SetParent(root);

        Flotage flotage = mode.GetComponent<Flotage>();
        flotage.ID = id;
        flotage.soleID = soleID;
        flotage.type = type;
        flotage.hide = false;
        // The position is sampled using the size already set on the component, so size must be
        // assigned before this call.
        flotage.position = RandomPos(flotage.size);
        flotage.Init();
        allFlotage.Add(flotage);
    }

    public Flotage GetFlotageFromId(string id)
    {
        // Returns the first match in insertion order, so with duplicate IDs the later entries are
        // not reached.
        for (int i = 0; i < allFlotage.Count; i++)
        {
            if (allFlotage[i].ID == id)
            {
                return allFlotage[i];
            }
        }

        return null;
    }

    public Flotage GetFlotageFromSoleID(string id)
    {
        for (int i = 0; i < allFlotage.Count; i++)
        {
            if (allFlotage[i].soleID == id)
            {
                return allFlotage[i];
            }
        }

        return null;
    }

    public Flotage GetFlotageFromType(int type)
    {
        for (int i = 0; i < allFlotage.Count; i++)
        {
            if (allFlotage[i].type == type)
            {
                return allFlotage[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Forwards to each tracked Flotage in list order; the list itself is left unchanged.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < allFlotage.Count; i++)
        {
            allFlotage[i].Reset();
        }
    }
    public void Hide()
    {
        for (int i = 0; i < allFlotage.Count; i++)
        {
            allFlotage[i].Hide();
        }
    }
    public Vector3 RandomPos(float size)
    {
        // Samples inside a rectangle centred on the origin, spanning the sea's width and height.
        // For example, a seaWith of 20 gives x in [-10, 10].
        float w = BattleMap.instance.seaWith / 2;
        float h = BattleMap.instance.seaHeight / 2;
        Vector3 pos = Vector3.one * 10000;
        int count = 0;
        for (; ; )
        {
            pos.x = UnityEngine.Random.Range(-w, w);
            pos.y = UnityEngine.Random.Range(-h, h);
            pos.z = 0;

            Collider2D[] cols = Physics2D.OverlapCircleAll(pos, size);
            // A spot is free when no 2D collider overlaps a circle of radius size. count++ only
            // runs when there is an overlap. After 10001 rejected samples the next one is returned
            // even if it overlaps.
            if (cols.Length > 0 && count++ <= 10000)
            {
                continue;
            }
            break;
        }
        return pos;
    }

    public static Flotage AddFlotageToObj(SeaFloat type, GameObject obj)
    {
        Flotage flotage = null;
        // Every case adds a new component except CampInformation, which fetches an existing one.
        // pvp sets no size and keeps the component's default. vortex and tornado share Tornado,
        // and several kinds reuse TreasureTrove at 0.5, with barrel at 0.6. An unlisted value
        // returns null.
        switch (type)
        {
            case SeaFloat.box:
                flotage = obj.AddComponent<TreasureTrove>();
                flotage.size = 0.5f;
                break;
            case SeaFloat.sunken:
                flotage = obj.AddComponent<Shipwrecks>();
                flotage.size = 0.55f;
                break;
            case SeaFloat.drowner:
                flotage = obj.AddComponent<Drowner>();
                flotage.size = 0.25f;
                break;
            case SeaFloat.bottle:
                flotage = obj.AddComponent<DriftBottle>();
                flotage.size = 0.35f;
                break;
            case SeaFloat.vortex:
            case SeaFloat.tornado:
                flotage = obj.AddComponent<Tornado>();
                flotage.size = 1;
                break;
            case SeaFloat.falseFloat:
                flotage = obj.AddComponent<TreasureTrove>();
                flotage.size = 0.5f;
                break;
            case SeaFloat.CampInformation:
                flotage = obj.GetComponent<CampInformation>();
                flotage.size = 0.15f;
                break;
            case SeaFloat.fish:
                flotage = obj.AddComponent<FishArea>();
                flotage.size = 1.1f;
                break;
            case SeaFloat.swimRing:
                flotage = obj.AddComponent<TreasureTrove>();
                flotage.size = 0.5f;
                break;
            case SeaFloat.mew:
                flotage = obj.AddComponent<TreasureTrove>();
                flotage.size = 0.5f;
                break;

            case SeaFloat.dolphin:
                flotage = obj.AddComponent<TreasureTrove>();
                flotage.size = 0.5f;
                break;

            case SeaFloat.barrel:
                flotage = obj.AddComponent<TreasureTrove>();
                flotage.size = 0.6f;
                break;
            case SeaFloat.alga:
                flotage = obj.AddComponent<AgaArea>();
                flotage.size = 1.105f;
                break;
            case SeaFloat.fruit:
                flotage = obj.AddComponent<FruitArea>();
                flotage.size = 1.1f;
                break;
            case SeaFloat.pvp:
                flotage = obj.AddComponent<PvpFlotage>();
                break;
        }
        return flotage;
    }


}
