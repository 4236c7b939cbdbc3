/*
 * A floating object that, once the player's ship enters it, gets an Adsorption component, which
 * flies it to the ship and destroys it.
 */
using UnityEngine;

public class FalseFlotage : Flotage
{

    public override void Start()
    {
        base.Start();
    }

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        base.ShipEnterTrigger(other, collider);
        gameObject.AddComponent<Adsorption>();
        return true;
    }
}
