/*
 * A floating area that runs the common Flotage entry handling when the player's ship enters it,
 * then pauses the ship and reports true.
 */
using Spine.Unity;
using System;
using UnityEngine;

public class AgaArea : Flotage
{

    private void Awake()
    {
    }

    public override void Start()
    {
        base.Start();
    }

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        base.ShipEnterTrigger(other, collider);
        // The pause comes after the base handling, so the base logic still sees the ship before it
        // stops.
        other.Pause();
        return true;
    }

    public override void ShipExitTrigger(PlayerShip other, Collider2D collider)
    {
        base.ShipExitTrigger(other, collider);
    }

    public void Fish()
    {
    }

    public void Forgo()
    {
    }

    private void DelBuff()
    {
    }

    private void FishCallBack(object obj, EventArgs args)
    {
    }
}
