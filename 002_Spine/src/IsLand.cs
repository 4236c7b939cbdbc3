/*
 * Island obstacle. Init applies the configured position, scale and rotation. Ship entry stops the
 * ship's automatic movement and returns false without calling the base, leaving hitBoat and
 * OnTriggerEnter untouched.
 */
using UnityEngine;

public class IsLand : CollisionModel {
    public Vector3 nameSite;
    public Vector3 size;
    public Vector3 angles;
    public override void Start () {
        base.Start ();
    }

    public override bool ShipEnterTrigger (PlayerShip other, Collider2D collider) {
        other.StopActoMove ();
        return false;
    }

    public override void Visibility () {

    }
    public override void Init () {
        base.Init ();
        transform.position = position;
        transform.localScale = size;
        transform.localEulerAngles = angles;
    }
}
