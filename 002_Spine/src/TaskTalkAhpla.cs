using UnityEngine;
using UnityEngine.UI;

public class TaskTalkAhpla : MonoBehaviour
{
	public CanvasGroup canvas;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (transform.position.y > 400)
		{
			canvas.alpha = 0.7f;
		}
		else
		{
			canvas.alpha = 1;
		}
	}
	public void PositionChange(Vector2 deal)
	{
	}
}
