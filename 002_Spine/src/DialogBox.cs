/*
 * Shows a speech bubble on the sea map. SetData fills in the text, sizes the background to fit it,
 * places the bubble and schedules its destruction. While a target is set and a BattleMap exists,
 * Update keeps the bubble positioned relative to that target. It also tilts the bubble to the sea
 * camera's x angle and, when updateScale is on, rescales it by its distance to the camera plane.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogBox : MonoBehaviour
{
	public GameObject objtalkBg;
	public Text texContent;
	public Transform target;
	public Image bg;
	public bool updateScale;
	public float rate = 1;
	public float height = 1;

	void Start ()
	{
		if (updateScale && BattleMap.instance != null)
		{
			Vector3 camPos = new Vector3(transform.position.x, transform.position.y, BattleMap.instance.cameraSea.transform.position.z);
			float dis = Vector3.Distance(transform.position, camPos);
			// Scale is proportional to the distance from the camera's z plane. For example, rate 1
			// at a distance of 100 gives a scale of 2.
			transform.localScale = Vector3.one * rate * dis / 50;
		}
	}

	void Update ()
	{
		if (target == null)
		{
			return;
		}
		if (BattleMap.instance != null)
		{
			transform.localEulerAngles = new Vector3(BattleMap.instance.cameraSea.transform.localEulerAngles.x, 0, 0);
			if (updateScale)
			{
				Vector3 camPos = new Vector3(transform.position.x, transform.position.y, BattleMap.instance.cameraSea.transform.position.z);
				float dis = Vector3.Distance(transform.position, camPos);
				transform.localScale = Vector3.one * rate * dis / 50;
			}
			// Calling Tools.CalculatePosOffest each frame keeps the bubble following a moving
			// target.
			transform.position = Tools.CalculatePosOffest(target.position, BattleMap.instance.cameraSea.transform.position, height);
		}
	}

	public void SetData(string content, float duration, int dir, Vector3 pos)
	{
		texContent.text = content;
		// The background gets 30 units of width and 20 of height beyond the text's preferred size.
		bg.rectTransform.sizeDelta = new Vector2(texContent.preferredWidth + 30, 20 + texContent.preferredHeight);
		if (BattleMap.instance != null)
		{
			transform.position = Tools.CalculatePosOffest(pos, BattleMap.instance.cameraSea.transform.position, height);
		}
		else
		{
			transform.position = pos;
		}
		// dir 1 sets the x pivot to 0.27; any other value sets it to 0.73.
		if (dir == 1)
		{
			bg.rectTransform.pivot = new Vector2(0.27f, 0);
		}
		else
		{
			bg.rectTransform.pivot = new Vector2(0.73f, 0);
		}
		// The bubble removes itself after duration seconds, whether or not a target is set.
		Object.Destroy(gameObject, duration);
	}
}
