/*
 * Sets the Text to the localized string for key once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Text))]
public class AntTextLang : MonoBehaviour
{

	public string key;

	void Start ()
	{
		GetComponent<Text> ().text = Localization.Get (key);
	}
}
