/*
 * A camp flotage placed under a Monster. Start adds it to allFlotage and hides the monster's child
 * named circle, without the Flotage setup. Entry from the player's ship reports event 19 and
 * returns false.
 */
using UnityEngine;

public class MilitaryMateriel : CampFlotage
{
    public Monster mon;

    public override void Start()
    {
        // base.Start is not called, so the trigger collider setup from Flotage does not run here.
        BattleMap.instance._mgrFlotage.allFlotage.Add(this);
        mon = gameObject.GetComponentInParent<Monster>();

        Transform t =  mon.transform.Find("circle");
        t.gameObject.SetActive(false);
    }

    /// <summary>
    /// Overrides Init with nothing, so the object keeps its spawn position.
    /// </summary>
    public override void Init()
    { 
    }
     
    public override bool ShipEnterTrigger(PlayerShip other, UnityEngine.Collider2D collider)
    {
        BattleMap.instance.Trigger(19, ID, soleID, type);
        return false;
    }
}
