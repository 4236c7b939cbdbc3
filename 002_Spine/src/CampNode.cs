/*
 * A camp node with an inner and an outer trigger circle. Init places and rotates it, sets the
 * inner radius, and spawns an IslandInfo label at its position. A player ship entering reports
 * event 18 with 1 for the small circle and 2 for the big one; a SeaNpc entering the small circle
 * reports 18 with 3. Freeze records stage and calls Stop or Resume, Reset reapplies the stored
 * stage, and Death clears it.
 */
using UnityEngine;

public class CampNode : CollisionModel
{
    public CircleCollider2D smallCircle;

    public CircleCollider2D bigCircle;

    public float angle;

    public Transform[] site;

    public Transform campNodeInfo;

    public CampEnum campType = CampEnum.Navy;
    public float smallCircleSize = 2;

    public override void Start()
    {
        base.Start();
    }

    public override void Init()
    {
        base.Init();
        transform.position = position;
        // angle is in degrees around the z axis.
        transform.localEulerAngles = Vector3.forward * angle;
        smallCircle.radius = smallCircleSize;
        // The label hangs under rootUI rather than under the node, so it is not rotated with the
        // node.
        campNodeInfo = LoadTools.LoadGameObject("SeaUI", "IslandInfo", BattleMap.instance.rootUI.gameObject).transform;

        campNodeInfo.position = position;
        campNodeInfo.gameObject.AddComponent<IsLandName>().SetData( position);
    }

    public override void Update()
    {
        base.Update();
      
    }

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        if (smallCircle == collider)
        {
            // For ships the arguments are this node's ID and soleID, while the NPC case passes
            // this node's soleID and the NPC's soleID.
            BattleMap.instance.Trigger(18, ID, soleID, 1);
        }
        else if (bigCircle == collider)
        {
            BattleMap.instance.Trigger(18, ID, soleID, 2);
        }

        // Returns true even when the collider matched neither circle.
        return true;
    }

    public override void Hide()
    {
        base.Hide();

        Stop();
    }

  
    public override void Reset()
    {
        base.Reset();

        // Reapplies the stage value already stored, so a frozen node comes back frozen.
        Freeze(stage);
    }

    public void Freeze(bool stage)
    {
        this.stage = stage;

        if (stage)
        {
            Stop();
        }
        else
        {
            Resume();
        }
    }

    public void Stop()
    {
    }

    private void Resume()
    {

    }

    public override void Death(bool beKilled = true)
    {
        base.Death(beKilled);
        // Cleared so that a later Reset resumes the node instead of freezing it.
        stage = false;
        SetStage(false);
      
    }
    public override void SeaNpcEnterTrigger(SeaNpc other, Collider2D collider)
    {
        base.SeaNpcEnterTrigger(other, collider);

        if (other != null && smallCircle == collider)
        {
            BattleMap.instance.Trigger(18, soleID, other.soleID, 3);
        }
    }

    public override void Visibility()
    {
        base.Visibility();

    }

    private void SetStage(bool stage)
    {

    }
}
