/*
 * Labels a fixed world position. SetData stores the position, and Update then re-places the label
 * from it every frame, tilted to the sea camera's x angle. Both require BattleMap.instance to
 * exist.
 */
using UnityEngine;

public class IsLandName : MonoBehaviour
{
	Vector3 positon;
	public float height = 1;
	public float zDepth = 0.7f;

	void Update ()
	{
		transform.localEulerAngles = new Vector3(BattleMap.instance.cameraSea.transform.localEulerAngles.x, 0, 0);
		transform.position = Tools.CalculatePosOffest(positon, BattleMap.instance.cameraSea.transform.position, height);
	}

	public void SetData(Vector3 pos)
	{
		positon = pos;
		transform.position = Tools.CalculatePosOffest(positon, BattleMap.instance.cameraSea.transform.position, height);
	}
}
