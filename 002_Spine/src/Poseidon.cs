using UnityEngine;

public class Poseidon : Flotage
{
    public override void Start()
    {
    }

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        BattleMap.instance.Trigger(11, ID, soleID, (int)type);
        other.Pause();
        return true;
    }
}
