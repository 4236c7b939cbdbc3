/*
 * A fishing spot. Start adds an empty child named site 0.3 units below its centre. A player ship
 * that enters is paused after the base Flotage handling, and true is returned.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class FishArea : Flotage
{

    private void Awake()
    {
    }

    public override void Start()
    {
        base.Start();
        GameObject site = new GameObject("site");
        // The parent is set first, so the scale and position that follow are local to the area.
        site.transform.parent = transform;
        site.transform.localScale = Vector3.one;
        site.transform.localPosition = Vector3.down * .3f;
    }

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        base.ShipEnterTrigger(other, collider);

        other.Pause();
        return true;
    }
}
