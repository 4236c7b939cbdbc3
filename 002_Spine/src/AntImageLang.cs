/*
 * Replaces the Image's sprite with the same-named sprite for the current language.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(UnityEngine.UI.Image))]
public class AntImageLang : MonoBehaviour
{
	Image _image;
	string _imageName;

	void Awake ()
	{
		_image = GetComponent<Image> ();
		// The name is read in Awake, before Start swaps the sprite, so the original name is used.
		_imageName = _image.sprite.name;
	}

	void Start ()
	{
		_image.sprite = LoadTools.LoadSprite ("Lang_" + Localization.GetLanguage (), _imageName);
	}
}
