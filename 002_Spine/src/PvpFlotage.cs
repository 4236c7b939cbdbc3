/*
 * A PvP floating object. For a PlayerPvpShip that is a player or a robot it disables its own
 * circle collider, so it responds only once; other ships are ignored. It returns false in every
 * case.
 */
using UnityEngine;

public class PvpFlotage : Flotage
{
    public string pvpFlotageKind;

    public override bool ShipEnterTrigger(PlayerPvpShip other, Collider2D collider)
    {
        PlayerPvpShip p = other.GetComponent<PlayerPvpShip>();
        if (p == null) return false;
        if (p.isPlayer || p.isRobot)
        {

        }
        else return false;

        // circleCollider2D is assigned in Flotage.Start.
        circleCollider2D.enabled = false;
        return false;
    }
}
