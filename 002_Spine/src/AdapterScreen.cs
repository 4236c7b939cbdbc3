/*
 * Letterboxes or pillarboxes a camera so its viewport keeps the standardAspect width-to-height
 * ratio, recomputing the screen aspect at start and then at most once per refreshInterval seconds.
 */
using UnityEngine;

public class AdapterScreen : MonoBehaviour
{
	public Camera targetCamera;
	float aspect = 0;
	public float standardAspect = 1.78f;
	float lastTime;
	float refreshInterval = 1;
	
	void Start () {
		if(targetCamera == null)
		{
			targetCamera = GetComponent<Camera>();
		}
		aspect = (float)Screen.width/Screen.height;
		ClipWidth ();
		ClipHeight ();
    }
	
	void Update () {
		if(Time.time - lastTime < refreshInterval)
		{
			return;
		}
		aspect = (float)Screen.width/Screen.height;
		ClipWidth ();
		ClipHeight ();
		lastTime = Time.time;
    }
	
	void ClipWidth()
	{
		if(aspect > standardAspect)
		{
			// E.g. aspect 2.0 with standard 1.78: widthScale = 1 - 0.22/2 = 0.89, giving a centred
			// rect at x 0.055 with width 0.89.
			float widthScale = 1-(aspect - standardAspect)/aspect;
			targetCamera.rect = new Rect((1-widthScale)*0.5f,0,widthScale,1);
		}
	}
	
	void ClipHeight()
	{
		if(aspect < standardAspect)
		{
			float ratio = 1/aspect;
			float heightScale = (ratio - 1/standardAspect)/ratio;
			targetCamera.rect = new Rect(0,heightScale*0.5f,1,1-heightScale);
		}
	}
}
