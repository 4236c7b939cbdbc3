/*
 * Localizes a SkeletonAnimation at Awake by swapping in texture atlases from a language-specific
 * skeleton data asset; "cn" is left unchanged. It instantiates a copy of the current data asset
 * and replaces each atlas whose name matches one in the language asset. It then re-initializes the
 * animation with the copy.
 */
using UnityEngine;
using Spine.Unity;

[RequireComponent (typeof(SkeletonAnimation))]
public class AntSkeletonLang : MonoBehaviour
{
	void Awake ()
	{
		if (Localization.GetLanguage () == "cn") {
			return;
		}

		SkeletonAnimation anim = GetComponent<SkeletonAnimation> ();
		string assetName = anim.SkeletonDataAsset.name;
		SkeletonDataAsset langDataAsset = LoadTools.LoadSkeletonDataAsset ("Lang_" + Localization.GetLanguage (), assetName);
		if (langDataAsset == null) {
			Debug.LogFormat ("not find {0},{1}", "Lang_" + Localization.GetLanguage (), this.name);
			return;
		}

		SkeletonDataAsset skeletonDataAsset = Object.Instantiate(anim.SkeletonDataAsset);
		for (int i = 0; i < skeletonDataAsset.atlasAssets.Length; i++) {
			for (int j = 0; j < langDataAsset.atlasAssets.Length; j++) {
				// Atlases with no same-named match in the language asset stay as they were.
				if (skeletonDataAsset.atlasAssets [i].name == langDataAsset.atlasAssets [j].name)
					skeletonDataAsset.atlasAssets [i] = langDataAsset.atlasAssets [j];
			}
		}

		anim.skeletonDataAsset = skeletonDataAsset;
		anim.Initialize (true);
	}
}
