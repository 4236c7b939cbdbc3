/*
 * A wreck floating object that pauses the player's ship after the base Flotage entry handling and
 * returns true.
 */
using UnityEngine;

public class Shipwrecks : Flotage
{
    public override void Start()
    {
        base.Start();
    }

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        base.ShipEnterTrigger(other, collider);
        other.Pause();
        return true;
    }
}
