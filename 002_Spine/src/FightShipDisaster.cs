/*
 * Marker component for a disaster object, with a serialized helpNum count.
 */
using UnityEngine;

public class FightShipDisaster : FightObject {
    [SerializeField]
    public int helpNum;
}
