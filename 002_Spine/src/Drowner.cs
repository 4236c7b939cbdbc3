/// <summary>
/// A floating object that, when the player's ship enters, runs the base handling, then leaves the
/// manager's allFlotage list and destroys itself.
/// </summary>
public class Drowner : Flotage
{
    public override bool ShipEnterTrigger(PlayerShip other, UnityEngine.Collider2D collider)
    {
        base.ShipEnterTrigger(other, collider);

        BattleMap.instance._mgrFlotage.allFlotage.Remove(this);
        Destroy(gameObject);
        return true;
    }
}
