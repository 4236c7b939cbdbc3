/*
 * A component with empty Start and Update callbacks, so it adds no behaviour.
 */
using UnityEngine;

public class IsLandName1 : MonoBehaviour
{
	void Start ()
	{
	
	}

	void Update ()
	{
	
	}
}
