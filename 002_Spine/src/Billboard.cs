/*
 * Keeps this object facing the same direction as the sea camera every frame, so it always appears
 * flat to the view.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
	void Start ()
	{
	
	}

	void Update ()
	{
		transform.LookAt(transform.position + BattleMap.instance.cameraSea.transform.rotation * Vector3.forward, BattleMap.instance.cameraSea.transform.rotation * Vector3.up);
	}
}
