/*
 * Holds two values on a GameObject: a type string and an integer pos.
 */
using UnityEngine;

public class FightObject : MonoBehaviour {
	public string type;
	public int pos;
}
