/*
 * Shows the shark boss as a Spine body plus a list of soldier animators. On defeat it freezes and
 * then restores time, sinks the parent over 3 s, and hides the siblings. Each attack picks a
 * soldier, spawns that soldier's arms object, and gives it a start point, an end point and a hit
 * or miss prefab.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using Fight;
using Spine.Unity;

[RequireComponent (typeof (Spine.Unity.SkeletonAnimation))]
public class FightMonsterSharkSpine : FightShip {

	public List<SkeletonAnimator> listSoldier;
	public SkeletonAnimation skeletonAnimation;
	public override void Fail(){
		base.Fail ();
		Time.timeScale = 0;
		DOTween.To (() => Time.timeScale, x => Time.timeScale = x, 1f, 3).SetUpdate (true).SetEase (Ease.Linear);
		transform.parent.DOLocalMove (transform.parent.localPosition + new Vector3(10,-5,0), 3).SetEase (Ease.InSine).OnComplete (FailTimeComplete);
		// Every soldier in listSoldier also plays "death".
		skeletonAnimation.state.SetAnimation(0, "death", false);
		for (int i = 0; i < listSoldier.Count; i++) {
			listSoldier[i].Translator.Animator.Play ("death");
		}
	}

	private void FailTimeComplete(){
		var other = transform.parent;
		for (int i = 0; i < other.childCount; i++) {
			var temp = other.GetChild (i);
			if (temp != transform) {
				temp.gameObject.SetActive (false);
			}
		}
	}



	public override void ShowReport(FightReportAttack report, Vector3 endPosition, GameObject prefabHit, Transform rootHit){
		base.ShowReport (report,endPosition,prefabHit,rootHit);
		// The soldier is chosen cyclically, for example weaponIndex 4 gives 1, so "SharkArms2" is
		// loaded. listSoldier must hold an entry at that index.
		var index = report.weaponIndex % 3;
		listSoldier [index].Translator.Animator.Play ("attack");
		var startPosition = listSoldier[index].transform.position;
		var armsObject = LoadTools.LoadGameObject ("FightItems","SharkArms"+(index+1),Fight3D.instance.rootFightItems.gameObject);
		var attacker = armsObject.GetComponent<FightAttacker>();
		// The prefabHit passed in is ignored and replaced by a prefab chosen from report.isHit.
		prefabHit = null;
		if (report.isHit) {
			prefabHit = LoadTools.LoadPrefab ("FightItems","SharkArmsHit"+(index+1));
		}else{
			prefabHit = LoadTools.LoadPrefab ("FightItems","Enemy_Miss0Hit");
		}
		attacker.SetData (startPosition,endPosition,prefabHit,rootHit);
	}
}
