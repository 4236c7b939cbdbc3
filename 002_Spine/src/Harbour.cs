/*
 * A harbour node on the sea map. Start spawns a harbourAnchor object, and Init places and rotates
 * the harbour, sizes its inner circle and spawns an IslandInfo label. A player ship entering
 * reports event 20 with 1 for the small circle and 2 for the big one. Visibility shows or hides
 * the label from flags in the grid cell under the harbour.
 */
using AI;
using UnityEngine;

public class Harbour : CollisionModel
{
    public CircleCollider2D smallCircle;

    public CircleCollider2D bigCircle;

    public float angle;

    public Transform[] site;

    public Transform harbourInfo;

    public float smallCircleSize = 2;

    public override void Start()
    {
        base.Start();
        // The anchor is parented to the harbour's parent, not the harbour, so it does not take on
        // the harbour's rotation.
        GameObject anchor = LoadTools.LoadGameObject("BattleMapFloat", "harbourAnchor", transform .parent.gameObject);
        anchor.transform.position = position;
    }

    public override void Init()
    {
        base.Init();
        transform.position = position;
        transform.localEulerAngles = Vector3.forward * angle;
        smallCircle.radius = smallCircleSize;
        harbourInfo = LoadTools.LoadGameObject("SeaUI", "IslandInfo", BattleMap.instance.rootUI.gameObject).transform;

        harbourInfo.position = position;
        harbourInfo.gameObject.AddComponent<IsLandName>().SetData(position);
    }

    public override void Update()
    {
        base.Update();
    }

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        if (smallCircle == collider)
        {
            BattleMap.instance.Trigger(20, ID, soleID, 1);
        }
        else if (bigCircle == collider)
        {
            BattleMap.instance.Trigger(20, ID, soleID, 2);
        }

        return true;
    }

  

    public override void Visibility()
    {
        base.Visibility();

        // A dead harbour leaves its label as it was.
        if (death)
        {
            return;
        }

        MazePoint point = GridManager.GetInstance().PosToMazePoint(transform.position);

        // Hidden when bit 2 or bit 4 of the cell's ways value is set: 6 or 4 hides it, while 1 or
        // 8 shows it.
        if ((GridManager.GetInstance().ways[point.x, point.y] & 2) > 0 ||
            (GridManager.GetInstance().ways[point.x, point.y] & 4) > 0)
        {
            harbourInfo.gameObject.SetActive( false);
        }
        else
        {
            harbourInfo.gameObject.SetActive(true);
        }

    }



}
