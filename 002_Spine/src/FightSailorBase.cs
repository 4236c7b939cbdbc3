/*
 * Base class for deck sailors; subclasses script jobs on top of it. Jobs advance through the same
 * three mechanisms as FightSailor: tween completion, a polled Wait timer and a _skeletonComplete
 * slot. Here pos 0 means the cabin and pos 1 means the deck. ReadyGo starts a job: it marks the
 * sailor busy, runs it to the cabin if it is on deck, waits, switches it to the "Fight" layer and
 * runs the job. Standby brings the sailor back, and StandbyEnd clears busy and restores layer 0.
 * Subclasses override GetProfession and StandbyEnd.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using System;

public class FightSailorBase : MonoBehaviour {
	public FightAttributionSailor data;
	public string skin;

	protected SkeletonAnimation _skeleton;

	public bool isBusying;//是否忙中
	private float _waitTime;//等待时间
	private Action _waitCallback;//等待回调
	public float speed;//速度
	public int pos;//甲板还是舰艇
	protected int direct = 1;

	protected virtual void Awake(){
		_skeleton = gameObject.GetComponent<SkeletonAnimation> ();
		speed = 1.4f;
	}
	public virtual int GetProfession(){
		return 0;
	}
	// Use this for initialization
	public virtual void Start () {
		if (data != null) {
			var skeleton = _skeleton.Skeleton;
			// data.skin needs one entry per DressName; if data.skin[2] is "x", the "Coat" slot
			// gets attachment "Coat_x".
			for (int i = 0; i < DressName.Length; i++) {
				skeleton.SetAttachment (DressName [i], DressName [i]+"_"+data.skin [i]);
			}
		}
	}

	//替换服装属性
	private static string[] DressName=new string[]{"Phiz","Hairstyle","Coat","Pants"};

	public void SetAnimation(string animation, bool loop = true)
	{
		var _animationName = _skeleton.skeleton.Data.FindAnimation(animation);
		_skeleton.state.SetAnimation(0, _animationName, loop);
	}
	//动画播放分帧处理
	private void SkeletonCompleteHandler(Spine.TrackEntry trackEntry)
	{
		//当前动画播放结束，执行回调
		if (_skeletonComplete != null) {
			var complete = _skeletonComplete;
			_skeletonComplete = null;
			complete ();			
		}
	}

	private void Update(){
		if (_waitTime != 0 && Time.time > _waitTime) {
			_waitTime = 0;
			var callback = _waitCallback;
			_waitCallback = null;
			callback ();
		}
	}
	protected System.Action _skeletonComplete;//全发动画播放完毕


	protected void DestroySelf(){
		UnityEngine.Object.Destroy (gameObject);
	}

	protected static Vector3 LEFT = new Vector3(-6.5F,0,-3.5f);
	protected static Vector3 Right = new Vector3(6.5F,0, -3.5f);
	//移动  
	public void MoveTo(Vector3 v, float time, TweenCallback callback){
		if (pos == 0) {
			if (v.x > 0) {
				transform.localPosition = Right;
			} else {
				transform.localPosition = LEFT;
			}
			pos = 1;
		}
		if (v.x < transform.localPosition.x) {
			transform.localEulerAngles = new Vector3 (0, 180, 0);
		} else {
			transform.localEulerAngles = new Vector3 (0, 0, 0);
		}
		transform.DOLocalMove (v, time).SetEase (Ease.Linear).OnComplete (callback);
	}

	/// <summary>
	/// Same as MoveTo, but it neither snaps to a cabin point nor changes pos.
	/// </summary>
	public void MoveToImmediate(Vector3 v, float time, TweenCallback callback){
		if (v.x < transform.localPosition.x) {
			transform.localEulerAngles = new Vector3 (0, 180, 0);
		} else {
			transform.localEulerAngles = new Vector3 (0, 0, 0);
		}
		transform.DOLocalMove (v, time).SetEase (Ease.Linear).OnComplete (callback);
	}

	//停止移动
	public void Stop(){
		// Kills the tween without completing it, so its callback never runs.
		transform.DOKill (false);
	}

	//移动到甲板等待
	public void Standby(float time){
		SetAnimation ("run");
		if (transform.localPosition.x < 0) {
			MoveTo (LEFT, time, StandbyEnd);
		} else {
			MoveTo (Right, time, StandbyEnd);
		}
	}

	protected virtual void StandbyEnd(){
		pos = 0; 
		isBusying = false;
		gameObject.layer = 0;
	}


	protected void SetPositionCabinRight(){
		transform.localPosition = Right;
	}

	protected void SetPositionCabinLeft(){
		transform.localPosition = LEFT;
	}

	//移动到船舱
	private void MoveCabin(Action callback, float waitTime){
		// The run to the cabin always lasts 4 s, whatever the distance.
		SetAnimation ("run");
		if (transform.localPosition.x < 0) {
			MoveTo (LEFT, 4, delegate { 
				pos = 0;
				gameObject.layer = 0;
				Wait(waitTime, callback);
			});
		} else {
			MoveTo (Right, 4, delegate { 
				pos = 0;
				gameObject.layer = 0;
				Wait(waitTime, callback);
			});
		}
	}

	//等待 
	protected void Wait(float t, Action callback){
		_waitTime = Time.time + t;
		_waitCallback = callback;
	}

	protected void ReadyGo(float t, Action callback){
		isBusying = true;
		// From the deck, the job starts after 4 s of running, a 1 s wait and then t; from the
		// cabin it starts after t alone.
		if (pos != 0) {
			MoveCabin (delegate {
				Wait(t, delegate {
					gameObject.layer = LayerMask.NameToLayer ("Fight");
					callback ();
				});
			}, 1);
		} else {
			Wait(t, delegate {
				gameObject.layer = LayerMask.NameToLayer ("Fight");
				callback ();
			});
		}
	}
}
