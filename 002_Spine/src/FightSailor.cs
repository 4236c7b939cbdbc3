/*
 * Drives a Spine sailor that runs between two fixed cabin points and the deck to carry special
 * shells, fix disasters and haul ammo. Each job is a chain of continuations resumed by three
 * mechanisms: DOTween move completion, a one-shot _skeletonComplete run when an animation
 * finishes, and a single Wait timer polled in Update. pos 1 means the sailor is resting at a cabin
 * point; MoveTo from there first snaps to the cabin side of the target. isBusying is set when a
 * job starts and cleared once Standby returns the sailor to a cabin point and hides it.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using System;

public class FightSailor : MonoBehaviour {
	/// <summary>
	/// Cabin points in the parent's local space, mirrored across x = 0.
	/// </summary>
	static Vector3 LEFT = new Vector3(-6.5F,0,-3.5f);
	static Vector3 Right = new Vector3(6.5F,0, -3.5f);

	private SkeletonAnimation _skeleton;

	public bool isBusying;//是否忙中
	private float _waitTime;//等待时间
	private Action _waitCallback;//等待回调
	public float speed;//速度
	public int pos;//甲板还是舰艇

	void Awake(){
		_skeleton = gameObject.GetComponent<SkeletonAnimation> ();
		speed = 1.4f;
		InitSkin ();
	}
	// Use this for initialization
	void Start () {
	}


	public void InitSkin(){
		// The int Range excludes its upper bound and starts at 1, so skin 0 is never chosen; with
		// four skins the pick is 1, 2 or 3.
		_skeleton.initialSkinName = _skeleton.Skeleton.Data.Skins.Items [UnityEngine.Random.Range (1, _skeleton.Skeleton.Data.Skins.Count)].Name;
		_skeleton.Initialize (true);
		_skeleton.state.Complete += SkeletonCompleteHandler;
	}

	public void SetAnimation(string animation, bool loop = true)
	{
		gameObject.SetActive (true);
		var _animationName = _skeleton.skeleton.Data.FindAnimation(animation);
		_skeleton.state.SetAnimation(0, _animationName, loop);
	}
	//动画播放分帧处理
	private void SkeletonCompleteHandler(Spine.TrackEntry trackEntry)
	{
		//当前动画播放结束，执行回调
		if (_skeletonComplete != null) {
			// The slot is cleared before the call so that the callback can store a new
			// continuation without it being wiped.
			var complete = _skeletonComplete;
			_skeletonComplete = null;
			complete ();			
		}
	}

	private void Update(){
		// A _waitTime of 0 means nothing is pending. Only one wait exists at a time, and a new
		// Wait replaces the old one.
		if (_waitTime != 0 && Time.time > _waitTime) {
			_waitTime = 0;
			var callback = _waitCallback;
			_waitCallback = null;
			callback ();
		}
	}



	private string _paodan;//哪颗炮弹
	//特殊炮弹进入手里
	public void SpecialBallCarry(string paodan){
		_paodan = paodan;
		SetAnimation ("walk");
		_skeleton.Skeleton.SetAttachment ("paodan", _paodan);//替换为哪颗炮弹
		transform.localPosition = Right;//放到船舱边
		isBusying = true;
		// The walk to LEFT runs at half speed and ends in Standby unless SpecialBallReng stops it
		// first.
		MoveTo (LEFT, 0.5f, Standby);
	}
	//特殊炮弹装载
	public void SpecialBallReng(){
		// DOKill(false) drops the tween without completing it, so the pending Standby callback
		// never runs.
		StopMove ();
		SetAnimation("reng", false);
		_skeleton.Skeleton.SetAttachment ("paodan", _paodan);//替换为哪颗炮弹
		_skeletonComplete = SpecialBallBack;
	}

	//特殊炮弹发射后
	private void SpecialBallBack(){
		SetAnimation("run", true);
		MoveCabin (DestroySelf, 0);
	}

	private void DestroySelf(){
		UnityEngine.Object.Destroy (gameObject);
	}

	private System.Action _skeletonComplete;//全发动画播放完毕

	private FightShipDisaster _fightShipDisaster;
	public void DisasterRelief(FightShipDisaster fightShipDisaster){
		_fightShipDisaster = fightShipDisaster;
		isBusying = true;
		// A sailor already at the cabin (pos 1) skips the 3 s cabin wait and goes straight to the
		// disaster.
		if (pos != 1) {
			MoveCabin (DisasterMoveToRelief, 3);
		} else {
			DisasterMoveToRelief ();
		}
	}

	private void DisasterMoveToRelief(){
		// Only "leaking" switches the animation; other types keep whatever animation is playing.
		if (_fightShipDisaster.type == "leaking") {
			SetAnimation ("bucketRun");
		}
		MoveTo (_fightShipDisaster.transform.localPosition, 1, DisasterMoveToReliefEnd);
	}

	private void DisasterMoveToReliefEnd(){
		SetAnimation ("bail", false);
		_skeletonComplete = DisasterReliefEnd;
	}

	private void DisasterReliefEnd(){
		_fightShipDisaster = null;
		isBusying = false;
		Standby ();
	}

	//移动  
	public void MoveTo(Vector3 v, float bound, TweenCallback callback){
		if (pos == 1) {
			if (v.x > 0) {
				transform.localPosition = Right;
			} else {
				transform.localPosition = LEFT;
			}
			pos = 0;
		}
		var time = (v - transform.localPosition).magnitude / (speed * bound);
		gameObject.SetActive (true);
		// The sailor faces 180° on y when moving toward smaller x.
		if (v.x < transform.localPosition.x) {
			transform.localEulerAngles = new Vector3 (0, 180, 0);
		} else {
			transform.localEulerAngles = new Vector3 (0, 0, 0);
		}
		transform.DOLocalMove (v, time).SetEase (Ease.Linear).OnComplete (callback);
	}
	//停止移动
	public void StopMove(){
		transform.DOKill (false);
	}

	private FightShipWeapon _weapon;
	//搬弹药
	internal void CarryAmmo(FightShipWeapon item)
	{
		isBusying = true;
		_weapon = item;
		if (pos != 1) {
			MoveCabin (CarryAmmoToWeapon, 5);
		} else {
			CarryAmmoToWeapon ();
		}
	}

	internal void CarryAmmoToWeapon(){
		SetAnimation ("theBoxWalk");
		// The weapon's world position is converted into the parent's space because the tween moves
		// localPosition.
		MoveTo (transform.parent.InverseTransformPoint(_weapon.transform.position), 0.5f, CarryAmmoEnd);
	}

	private void CarryAmmoEnd(){
		_weapon = null;
		Standby ();
	}

	//移动到甲板等待
	public void Standby(){
		SetAnimation ("run");
		// The sailor returns to the cabin point on its own side of x = 0, then is hidden.
		// SetAnimation reactivates it on the next job.
		if (transform.localPosition.x < 0) {
			MoveTo (LEFT, 1, delegate {
				pos = 1; 
				isBusying = false;
				gameObject.SetActive(false);
			});
		} else {
			MoveTo (Right, 1, delegate { 
				pos = 1; 
				isBusying = false;
				gameObject.SetActive(false);
			});
		}
	}

	//移动到船舱
	private void MoveCabin(Action callback, float waitTime){
		SetAnimation ("run");
		if (transform.localPosition.x < 0) {
			MoveTo (LEFT, 1, delegate { 
				pos = 1;
				Wait(waitTime, delegate{
					callback();	
				});
			});
		} else {
			MoveTo (Right, 1, delegate { 
				pos = 1;
				Wait(waitTime, delegate{
					callback();	
				});
			});
		}
	}

	//等待 
	private void Wait(float t, Action callback){
		_waitTime = Time.time + t;
		_waitCallback = callback;
	}
}
