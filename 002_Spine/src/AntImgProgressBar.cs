/*
 * Drives an Image's fillAmount as a progress bar, either through a DOTween tween or by adding a
 * constant per-second speed every frame.
 */
using SLua;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[CustomLuaClass]
[RequireComponent (typeof(Image))]
public class AntImgProgressBar : MonoBehaviour
{
	Image _img;
	public float speed;
	Tweener _tweener;
	void Awake ()
	{
		_img = GetComponent<Image> ();
	}

	public float value {
		get {
			return _img.fillAmount;
		}
		set {
			_img.fillAmount = value;
		}
	}

	public void TweenValue (float v, float time)
	{
		// Kill(false) stops the old tween where it is, so two tweens never write fillAmount at
		// once.
		if (_tweener != null)
			_tweener.Kill (false);
		_tweener = _img.DOFillAmount (v, time);
	}

	public void SetSpeed (float v)
	{
		speed = v;
	}

	void Update ()
	{
		value += speed * Time.deltaTime;
	}
}
