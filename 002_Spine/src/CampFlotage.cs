/*
 * A Flotage that adds a second, larger circle collider, which a subclass can compare with the
 * collider that fired to tell the outer ring from the inner one.
 */
using UnityEngine;

public class CampFlotage : Flotage
{
    public CircleCollider2D bigCircleCollider2D;
}
