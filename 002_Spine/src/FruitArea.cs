/*
 * A supply spot carrying a supplyPoint value. A player ship that enters goes through the base
 * Flotage handling, which starts HitFloatResult when its own circle fired, and is then paused with
 * true returned.
 */
using System;
using UnityEngine;

public class FruitArea : Flotage
{
    public int supplyPoint;

    private void Awake()
    {
    }

    public override void Start()
    {
        base.Start();
    }


    public override void Visibility()
    {
        base.Visibility();

    }

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        base.ShipEnterTrigger(other, collider);

        other.Pause();
        return true;
    }

    public void Fish()
    {
    }

    public void Forgo()
    {
    }

    private void FishCallBack(object obj, EventArgs args)
    {
    }
}
