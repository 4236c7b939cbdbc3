/*
 * A drifting bottle that carries Bottle data. When the player's ship touches it, the ship is
 * paused and the bottle drops out of the flotage manager's list and destroys itself.
 */
using UnityEngine;

public class DriftBottle : Flotage
{
    public Bottle bottle;

    public override void Start()
    {
        base.Start();
    }

    public override void Init()
    {
        base.Init();
    }

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        base.ShipEnterTrigger(other, collider);

        other.Pause();
        // The bottle is removed from the list before Destroy, so the manager never keeps a
        // destroyed object.
        BattleMap.instance._mgrFlotage.allFlotage.Remove(this);
        Destroy(gameObject);
        return true;
    }
}
