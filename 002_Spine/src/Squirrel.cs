using Spine.Unity;
using UnityEngine;
using DG.Tweening;

public class Squirrel : MonoBehaviour {
	/// <summary>
	/// 是否死亡
	/// </summary>
	public bool die = false;
	/// <summary>
	/// 骨骼动画
	/// </summary>
	public SkeletonGraphic skeSquirrel;
	/// <summary>
	/// 松鼠移动方向 0-向右 1-向左
	/// </summary>
	public int moveDir;
	/// <summary>
	/// 移动动画
	/// </summary>
	private Tweener moveToPos;
	/// <summary>
	/// 移动速度
	/// </summary>
	public float moveSpeed = 1;
	/// <summary>
	/// 开始移动标志
	/// </summary>
	public bool startMove = false;
	/// <summary>
	/// 跑道
	/// </summary>
	public int runWay = 0;
	/// <summary>
	/// 0:慢速   1:中速   2:快速
	/// </summary>
	public int speedType = 0;
	/// <summary>
	/// 使用中标志
	/// </summary>
	public bool use = false;

	void Awake() {
		skeSquirrel = transform.GetComponentInChildren<SkeletonGraphic>();
		skeSquirrel.AnimationState.Complete += AnimationComplete;
	}
	/// <summary>
	/// 移动开始
	/// </summary>
	public void StartMove() {
		die = false;
		use = true;
		startMove = true;
		if (moveDir == 0) {
			skeSquirrel.transform.localScale = new Vector3(1, 1, 1);
		} else {
			skeSquirrel.transform.localScale = new Vector3(-1, 1, 1);
		}
		skeSquirrel.AnimationState.SetAnimation(0, "run", true);
	}

	// Update is called once per frame
	void Update() {
		if(startMove) {
			if (moveDir == 0) {
				transform.Translate(Time.deltaTime * moveSpeed * Vector3.right);
			} else {
				transform.Translate(Time.deltaTime * moveSpeed * -Vector3.right);
			}
			if(transform.localPosition.x > Screen.width
				|| transform.localPosition.x < -Screen.width) {
				RunComplete();
			}
		}
	}


	/// <summary>
	/// 移动结束
	/// </summary>
	private void RunComplete() {
		die = true;
		use = false;
		gameObject.SetActive(false);
	}

	public void Die() {
		die = true;
		startMove = false;
		skeSquirrel.transform.localScale = new Vector3((Random.Range(0,2) - 0.5f)*2, 1);
		skeSquirrel.AnimationState.SetAnimation(0, "death", false);
	}

	private void AnimationComplete(Spine.TrackEntry trackEntry) {
		if (trackEntry.animation.name == "death") {
			use = false;
			gameObject.SetActive(false);
		}
	}
}
