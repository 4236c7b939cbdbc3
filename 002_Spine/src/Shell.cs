using UnityEngine;
using UnityEngine.UI;

public class Shell : MonoBehaviour {
	/// <summary>
	/// 是否消失
	/// </summary>
	public bool disappear = false;
	/// <summary>
	/// 目标地
	/// </summary>
	/// 
	public Vector3 targetPos;
	/// <summary>
	/// 起始地
	/// </summary>
	private Vector3 startPos;
	/// <summary>
	/// 移动速度
	/// </summary>
	public float moveSpeed = 1;
	/// <summary>
	/// 移动角度
	/// </summary>
	public Vector2 moveAngle;
	/// <summary>
	/// 开始移动标志
	/// </summary>
	public bool startMove = false;
	/// <summary>
	/// 位置刷
	/// </summary>
	public RectTransform rectTransform;
	/// <summary>
	/// 当前移动时间
	/// </summary>
	private float time = 0;

	public int doubleHitCount = 0;

	// Use this for initialization
	void Awake() {
		rectTransform = transform.GetComponent<RectTransform>();
	}

	// Update is called once per frame
	void Update() {
		if(startMove) {
			time += Time.deltaTime * moveSpeed;
			rectTransform.anchoredPosition = Vector3.Lerp(startPos, targetPos, time);
			if(time >= 1) {
				Disappear();
			}
			transform.localScale = Vector3.one * (1-time*0.4f)*0.7f;
		}
	}

	/// <summary>
	/// 发射子弹
	/// </summary>
	public void Fire() {
		time = 0;
		disappear = false;
		startMove = true;
		doubleHitCount = 0;
		startPos = rectTransform.anchoredPosition;
	}

	public void Disappear() {
		disappear = true;
		startMove = false;
		gameObject.SetActive(false);
		UISquirrel.instance.ShellDisappear();
	}

	public void OnTriggerEnter(Collider other) {
	}

	public void OnTriggerStay(Collider other) {
		Squirrel squirrel = other.gameObject.GetComponent<Squirrel>();
		if (squirrel != null && squirrel.die == false) {
			float distance = transform.position.y - squirrel.transform.position.y;
			if(distance < 20 && distance >2) {
				UISquirrel.instance.HitSquirrel(squirrel);
				squirrel.Die();
			}
		}
	}
}
