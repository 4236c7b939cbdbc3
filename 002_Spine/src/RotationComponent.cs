/*
 * Adds speed degrees to the local z angle each frame, wrapped to 0–360.
 */
using UnityEngine;

/// <summary>
/// 旋转动画
/// </summary>
public class RotationComponent : MonoBehaviour
{
	public float speed;
		
	public void Update()
	{
		transform.localEulerAngles = new Vector3(0, 0, (transform.localEulerAngles.z + speed) % 360);
	}
}
