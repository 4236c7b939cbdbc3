/*
 * Animates the octopus boss with two Animators, one for the body and one for the tentacles. On
 * defeat it freezes game time, ramps it back to 1, sinks the parent, and then hides the siblings.
 * For an attack report, the tentacle swing starts 0.4 s later and the effect object appears 0.6 s
 * after that. For a skill report, a known skill id plays the same state on both Animators.
 */
using UnityEngine;
using DG.Tweening;
using Fight;

public class FightMonsterOctopusSpine : FightShip {
	public Animator skeletonAnimation;
	public Animator tentacleSkeletonAnimation;
	public override void Fail(){
		base.Fail ();
		Time.timeScale = 0;
		// SetUpdate(true) runs the tween on unscaled time; with timeScale already 0, a scaled
		// tween would never advance.
		DOTween.To (() => Time.timeScale, x => Time.timeScale = x, 1f, 3).SetUpdate (true).SetEase (Ease.Linear);
		transform.parent.DOLocalMove (transform.parent.localPosition + new Vector3(10,-10,0), 10).SetEase (Ease.InSine).OnComplete (FailTimeComplete);
		skeletonAnimation.Play ("death");
	}

	/// <summary>
	/// Deactivates every child of the parent except this object, so only the boss remains visible.
	/// </summary>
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
		// Weapon index 0 takes the left path; any other index takes the right path. Each path
		// calls its follow-up by name through Invoke.
		if (report.weaponIndex == 0) {
			Invoke ("AttackLeft",0.4f);
		} else {
			Invoke ("AttackRight",0.4f);
		}
	}

	private void AttackLeft(){
		tentacleSkeletonAnimation.Play ("attack_R");
		Invoke ("AttackLeftHit",0.6f);
	}

	private void AttackLeftHit(){
		LoadTools.LoadGameObject ("FightItems","Boss01_attack_L",Fight3D.instance.rootFightItems.gameObject);
	}

	private void AttackRight(){
		tentacleSkeletonAnimation.Play ("attack_L");
		Invoke ("AttackRightHit",0.6f);
	}

	private void AttackRightHit(){
		LoadTools.LoadGameObject ("FightItems","Boss01_attack_R",Fight3D.instance.rootFightItems.gameObject);
	}

	/// <summary>
	/// The composite gets the same id, attribute, target and hp bound, wrapped as
	/// FightCompositeBoss1.
	/// </summary>
	public override FightCompositeRole CreateComposite (string id, FightAttributionShip attribute, string targetId, float hpBound)
	{
		return new Fight.FightCompositeBoss1 (id, attribute, targetId, hpBound);
	}

	/// <summary>
	/// A skill id that matches none of these branches plays nothing. Note that OctopusSkill4 plays
	/// "skill1" and OctopusSkill1 plays "skill2".
	/// </summary>
	public override void ShowReport(FightReportSkillCast report){
		if (report.skillId == "OctopusSkill1") {
			tentacleSkeletonAnimation.Play ("skill2");
			skeletonAnimation.Play ("skill2");
		}else if (report.skillId == "OctopusSkill21") {
			tentacleSkeletonAnimation.Play ("skill_R");
			skeletonAnimation.Play ("skill_R");
		} else if (report.skillId == "OctopusSkill22") {
			tentacleSkeletonAnimation.Play ("skill_L");
			skeletonAnimation.Play ("skill_L");
		} else if (report.skillId == "OctopusSkill3") {
			tentacleSkeletonAnimation.Play ("skill3");
			skeletonAnimation.Play ("skill3");
		}
		else if (report.skillId == "OctopusSkill4") {
			tentacleSkeletonAnimation.Play ("skill1");
			skeletonAnimation.Play ("skill1");
		}
	}
}
