/*
 * A floating object whose entry reports event 11 at once and pauses the ship. Start skips the base
 * setup.
 */
using UnityEngine;

public class Poseidon : Flotage
{
    public override void Start()
    {
    }

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        BattleMap.instance.Trigger(11, ID, soleID, type);
        other.Pause();
        return true;
    }
}
