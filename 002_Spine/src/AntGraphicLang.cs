/*
 * Swaps a SkeletonGraphic's skeleton data for a language-specific version at Awake. It loads a
 * prefab named after the current asset from the "Lang_" + language location and copies its data
 * asset and material. If the prefab, its SkeletonGraphic or its data is missing, the original
 * stays.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

[RequireComponent (typeof(SkeletonGraphic))]
public class AntGraphicLang : MonoBehaviour
{
	void Awake ()
	{
		SkeletonGraphic anim = GetComponent<SkeletonGraphic> ();
		string assetName = anim.SkeletonDataAsset.name;
		Debug.Log (Localization.GetLanguage () + " " + assetName);
		GameObject prefab = LoadTools.LoadPrefab ("Lang_" + Localization.GetLanguage (), assetName);
		Debug.Log (prefab);
		SkeletonGraphic newAnim = prefab == null ? null : prefab.GetComponent<SkeletonGraphic> ();
		SkeletonDataAsset skeletonDataAsset = newAnim == null ? null : newAnim.skeletonDataAsset;
		if (skeletonDataAsset == null) {
			Debug.LogFormat ("not find {0},{1}", "Lang_" + Localization.GetLanguage (), this.name);
			return;
		}
		anim.skeletonDataAsset = skeletonDataAsset;
		anim.material = newAnim.material;
		anim.Initialize (true);
	}
}
