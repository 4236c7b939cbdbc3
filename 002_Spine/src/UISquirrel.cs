/*
 * Runs a cannon minigame on UI. The battery slides between two x bounds, and the cannon's tilt
 * follows its x. A power bar fills over fireSpan and then starts the ignition animation. Fire
 * moves the game to the firing stage. When the cannon animation completes, a pooled shell is
 * launched along the barrel. The next animation's completion resets the bar. A coroutine spawns
 * pooled squirrels on random runways. Shells report back through the static instance: hits add
 * score, and a shell that hits nothing costs a life.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SLua;
using Spine.Unity;
using DG.Tweening;


[CustomLuaClass]
public class UISquirrel : MonoBehaviour {
	#region Unity界面引用
	/// <summary>
	/// 骨骼动画-炮弹
	/// </summary> 
	[DoNotToLua]
	public SkeletonGraphic skeShell;
	/// <summary>
	/// 骨骼动画-大炮
	/// </summary>
	[DoNotToLua]
	public SkeletonGraphic skeCannon;
	/// <summary>
	/// 骨骼动画-炮台
	/// </summary>
	[DoNotToLua]
	public SkeletonGraphic skeBattery;
	/// <summary>
	/// 骨骼动画-双重打击
	/// </summary>
	[DoNotToLua]
	public SkeletonGraphic skeDoubleHit;
	/// <summary>
	/// 底部节点
	/// </summary>
	[DoNotToLua]
	public Transform bottomNode;
	/// <summary>
	/// 力度条节点
	/// </summary>
	[DoNotToLua]
	public Transform fireBarNode;
	/// <summary>
	/// 力度条特效
	/// </summary>
	[DoNotToLua]
	public Transform fireEffectnode;
	/// <summary>
	/// 松鼠预制体
	/// </summary>
	[DoNotToLua]
	public GameObject objSquirrel;
	/// <summary>
	/// 跑道预制体
	/// </summary>
	[DoNotToLua]
	public GameObject objRunway;
	#endregion Unity界面引用

	#region 参数
	/// <summary>
	/// 发点偏移量
	/// </summary>
	[DoNotToLua]
	public float cannonOffest = 140;
	/// <summary>
	/// 偏移范围
	/// </summary>
	[DoNotToLua]
	public float angle = 0;
	/// <summary>
	/// 移动速度
	/// </summary>
	[DoNotToLua]
	public float cannonMoveSpeed = 1f;
	/// <summary>
	/// 炮弹移动速度
	/// </summary>
	[DoNotToLua]
	public float shellSpeed = 1f;
	/// <summary>
	/// 生成松鼠间隔时间
	/// </summary>
	[DoNotToLua]
	public float squirreSpan;
	/// <summary>
	/// 力度条充满时间
	/// </summary>
	[DoNotToLua]
	public float fireSpan = 1f;
	/// <summary>
	/// 炮弹消失 y位置
	/// </summary>
	[DoNotToLua]
	public float shellDisappear_y = 650;
	#endregion 参数

	#region 成员变量
	/// <summary>
	/// 移动炮弹小列表
	/// </summary>
	private List<Shell> moveShellList = null;
	/// <summary>
	/// 闲置炮弹小列表
	/// </summary>
	private List<Shell> idleShellList = null;
	/// <summary>
	/// 移动松鼠列表
	/// </summary>
	private List<Squirrel> moveSquirrelList = null;
	/// <summary>
	/// 闲置松鼠列表
	/// </summary>
	private List<Squirrel> idleSquirrelList = null;
	/// <summary>
	/// 松鼠动画速度
	/// </summary>
	[DoNotToLua]
	public float[] squirrelSpeed;
	/// <summary>
	/// 松鼠生成池数据
	/// </summary>
	[DoNotToLua]
	public float[] squirrelPosY;
	/// <summary>
	/// 松鼠刷子坐标边界
	/// </summary>
	[DoNotToLua]
	public float max_x;
	/// <summary>
	/// max_y and min_y bound squirrelPosY for depth scaling in RefreshSquirrel, while min_x and
	/// max_x are the spawn x for each direction.
	/// </summary>
	[DoNotToLua]
	public float max_y;
	[DoNotToLua]
	public float min_x;
	[DoNotToLua]
	public float min_y;
	/// <summary>
	/// 力度条
	/// </summary>
	[DoNotToLua]
	public Image fireBar;
	/// <summary>
	/// 攻击状态 0-等待攻击 1-条满开始攻击动画 2-攻击
	/// </summary>
	private int canfireStage = 0;
	/// <summary>
	/// 当前力度百分比画图界面百分比
	/// </summary>
	private float fireFillAmount;
	/// <summary>
	/// 击打节点小列表
	/// </summary>
	private RectTransform[] runways;
	/// <summary>
	/// 发射点
	/// </summary>
	private Vector3 firePos;
	/// <summary>
	/// 移动速度
	/// </summary>
	private float cannonSpeed;
	/// <summary>
	/// 移动方向
	/// </summary>
	private int cannonMoveDir = 0;
	/// <summary>
	/// 当前的炮弹
	/// </summary>
	private Shell curryShell;
	#endregion 成员变量

	/// <summary>
	/// 跑道数据
	/// </summary>
	[DoNotToLua]
	public int[] runWayScore;
	/// <summary>
	/// 速度数据
	/// </summary>
	[DoNotToLua]
	public int[] speedScore;
	/// <summary>
	/// 双重打击数据
	/// </summary>
	[DoNotToLua]
	public int[] doubleHitScore;
	/// <summary>
	/// 剩余炮弹发数
	/// </summary>
	[DoNotToLua]
	public Text texScore;
	/// <summary>
	/// These arrays are indexed by life. Start hides entries past life, and ShellDisappear hides
	/// the entry at the new life value.
	/// </summary>
	[DoNotToLua]
	public Image[] starBg;
	[DoNotToLua]
	public Image[] star;
	/// <summary>
	/// Set in Start and cleared in OnDestroy. Shell calls HitSquirrel and ShellDisappear through
	/// it.
	/// </summary>
	[DoNotToLua]
	public static UISquirrel instance;
	/// <summary>
	/// 双重打击
	/// </summary>
	private List<SkeletonGraphic> doubleHitList = new List<SkeletonGraphic>();
	/// <summary>
	/// 开始松鼠个数
	/// </summary>
	[DoNotToLua]
	public int startMinNum;
	/// <summary>
	/// 开始松鼠个数
	/// </summary>
	[DoNotToLua]
	public int startMaxNum;
	/// <summary>
	/// 炮台位移范围
	/// </summary>
	[DoNotToLua]
	public float minSkeBattery_x;
	/// <summary>
	/// Passing either bound reverses the battery in Update.
	/// </summary>
	[DoNotToLua]
	public float maxSkeBattery_x;
	/// <summary>
	/// 力度条特效
	/// </summary>
	[DoNotToLua]
	public DOTweenAnimation fireEffectTween;
	/// <summary>
	/// 力度条隐藏开关
	/// </summary>
	[DoNotToLua]
	public bool actoHideFireBar = false;

	/// <summary>
	/// This skips all of Update, but the spawn coroutine keeps running.
	/// </summary>
	public bool pauseGame = false;

	/// <summary>
	/// 命数
	/// </summary>
	public int life = 5;
	/// <summary>
	/// 是否失去命数
	/// </summary>
	public bool lose = false;
	/// <summary>
	/// 分数
	/// </summary>
	public int score;
	/// <summary>
	/// 扇形参数范围
	/// </summary>
	[DoNotToLua]
	public float width = 100;
	/// <summary>
	/// 扇形范围
	/// </summary>
	[DoNotToLua]
	public float field = 1;
	/// <summary>
	/// Offsets only the gizmo lines in OnDrawGizmosSelected.
	/// </summary>
	[DoNotToLua]
	public Vector3 tempPos;

	// Use this for initialization
	void Start() {
		instance = this;
		moveShellList = new List<Shell>();
		idleShellList = new List<Shell>();
		moveSquirrelList = new List<Squirrel>();
		idleSquirrelList = new List<Squirrel>();
		// The battery starts moving right or left at random, as +1 or -1.
		cannonMoveDir = Random.Range(0, 2) == 0 ? 1 : -1;
		cannonSpeed = cannonMoveSpeed;
		runways = new RectTransform[squirrelPosY.Length];
		// Runways are created from the last index down, and runways[i] matches squirrelPosY[i].
		// Index 0 is instantiated last, so it is the last sibling. SetShellDepth relies on this
		// sibling order.
		for (int i = squirrelPosY.Length - 1; i >= 0; i--) {
			GameObject obj = Instantiate<GameObject>(objRunway);
			obj.transform.SetParent(bottomNode);
			RectTransform rect = obj.transform.GetComponent<RectTransform>();
			rect.anchoredPosition = new Vector2(0, squirrelPosY[i]);
			obj.SetActive(true);
			runways[i] = rect;
		}

		// Random.Range's int upper bound is exclusive, so the +1 makes startMaxNum reachable.
		for (int i = 0, n = Random.Range(startMinNum, startMaxNum + 1); i < n; i++) {
			RefreshSquirrel();
		}

		// Life is capped at the number of star slots. For example, life 5 with 3 slots becomes 3,
		// and life 2 with 3 slots hides the third background.
		if (life < starBg.Length) {
			for (int i = life; i < starBg.Length; i++) {
				starBg[i].gameObject.SetActive(false);
			}
		} else {
			life = starBg.Length;
		}

		StartCoroutine(CreatSquirrel());
		skeCannon.AnimationState.Complete += AnimationComplete;
		// The templates are hidden after setup. Pooled copies are activated one by one when used.
		objSquirrel.SetActive(false);
		skeShell.gameObject.SetActive(false);
		fireEffectTween.DORestart();
	}

	private void AnimationComplete(Spine.TrackEntry trackEntry) {
		// Fire starts FireStarter looping. Its first completion while in stage 2 switches to
		// FireStarter2 and launches the shell.
		if (trackEntry.animation.name == "FireStarter") {
			if (canfireStage == 2) {
				skeCannon.AnimationState.SetAnimation(0, "FireStarter2", false);
                Shell shell;
				// The shell is reused from the idle pool if one is there; otherwise a new one is
				// cloned.
				if (idleShellList.Count > 0) {
					shell = idleShellList[0];
					idleShellList.RemoveAt(0);
				} else {
					shell = CreatNewShell();
				}
				shell.gameObject.SetActive(true);
				shell.transform.SetParent(bottomNode);
				
				firePos = skeBattery.rectTransform.anchoredPosition;
				// The shell starts cannonOffest units along the barrel from the battery.
				firePos += skeCannon.transform.up * cannonOffest;
				shell.rectTransform.anchoredPosition = firePos;
				shell.moveSpeed = shellSpeed;
				shell.moveAngle = skeCannon.transform.up;

				/// 计算出目标位置
				float radian = Mathf.Abs(skeCannon.transform.localEulerAngles.z) * Mathf.PI / 180;
				// The target lies along the barrel where its vertical reach equals
				// shellDisappear_y. At 60 degrees, 650 gives a distance of 1300.
				float distance = shellDisappear_y / Mathf.Cos(radian);
				shell.targetPos = skeBattery.rectTransform.anchoredPosition;
				shell.targetPos += skeCannon.transform.up.normalized * distance;
				// Dividing by distance makes Shell's 0-to-1 Lerp gain shellSpeed/distance per
				// second.
				shell.moveSpeed = shellSpeed / distance;
				shell.Fire();
				moveShellList.Add(shell);
				// Only this shell is scored by HitSquirrel and charged by ShellDisappear.
				curryShell = shell;
			}
		} else if (trackEntry.animation.name == "FireStarter2") {
			// When FireStarter2 ends, the cannon idles, the bar empties, and the battery moves
			// again.
			if(canfireStage == 2) {
				skeCannon.AnimationState.SetAnimation(0, "idle", true);
				canfireStage = 0;
				fireFillAmount = 0;
				cannonSpeed = cannonMoveSpeed;
				fireEffectTween.DORestart();
			}
		}
	}

	// Update is called once per frame
	void Update() {
		if(pauseGame) {
			return;
		}
		if (skeBattery.rectTransform.anchoredPosition.x > maxSkeBattery_x) {
			cannonMoveDir = -1;
		} else if (skeBattery.rectTransform.anchoredPosition.x < minSkeBattery_x) {
			cannonMoveDir = 1;
		}
		skeBattery.transform.Translate(Time.deltaTime * cannonSpeed * cannonMoveDir * Vector3.right);
		// The tilt scales with battery x: with width 100 and angle 30, x = 500 gives 15 degrees.
		skeCannon.transform.localEulerAngles = new Vector3(0, 0, angle * (skeBattery.rectTransform.anchoredPosition.x / (width * 10)));
		
		// Iterating backward lets RemoveAt run without skipping entries. Squirrels that are no
		// longer in use go back to the idle pool.
		for (int i = moveSquirrelList.Count - 1; i >= 0; i--) {
			if (moveSquirrelList[i].use == false) {
				idleSquirrelList.Add(moveSquirrelList[i]);
				moveSquirrelList.RemoveAt(i);
			}
		}
		// Each moving shell is re-layered against the runways before finished shells are pooled.
		for (int i = moveShellList.Count - 1; i >= 0; i--) {
			SetShellDepth(moveShellList[i]);
			if (moveShellList[i].disappear) {
				idleShellList.Add(moveShellList[i]);
				moveShellList.RemoveAt(i);
			}
		}
		if(canfireStage == 0) {
			// The bar fills only in stage 0; with fireSpan 2 it is full after 2 seconds.
			fireFillAmount += Time.deltaTime / fireSpan;
			fireBar.fillAmount = fireFillAmount;
			fireBarNode.gameObject.SetActive(true);
		}
		if(fireBar.fillAmount >= 1 && canfireStage == 0) {
			if (actoHideFireBar) {
				fireBarNode.gameObject.SetActive(false);
			}
			// Stage 1 waits for Fire, with the ignition animation looping meanwhile.
			canfireStage = 1;
			skeCannon.AnimationState.SetAnimation(0, "ignition", true);
		}
	}

	private void OnDestroy() {
		instance = null;
	}
	/// <summary>
	/// 生成松鼠
	/// </summary>
	/// <returns></returns>
	private IEnumerator CreatSquirrel() {
		// Spawns one squirrel every squirreSpan seconds for as long as the coroutine runs.
		while (true) {
			yield return new WaitForSeconds(squirreSpan);
			RefreshSquirrel();
		}
	}
	/// <summary>
	/// 刷新炮弹显示与跑道遮挡关系
	/// </summary>
	/// <param name="shell"></param>
	private void SetShellDepth(Shell shell) {
		// The shell takes the sibling slot of the first runway, in index order, whose world y lies
		// below it. This draws the shell behind that runway.
		for (int i = 0; i < runways.Length; i++) {
			if (shell.transform.position.y > runways[i].position.y) {
				shell.transform.SetSiblingIndex(runways[i].transform.GetSiblingIndex());
				break;
			}
		}
	}
	/// <summary>
	/// 刷新松鼠
	/// </summary>
	private void RefreshSquirrel() {
		Squirrel squirrel;
		if (idleSquirrelList.Count > 0) {
			squirrel = idleSquirrelList[0];
			idleSquirrelList.RemoveAt(0);
		} else {
			squirrel = CreatNewSquirrel();
		}
		// moveDir 1 starts at max_x, and moveDir 0 starts at min_x and moves right.
		int moveDir = Random.Range(0, 2);
		int runway = Random.Range(0, squirrelPosY.Length);
		squirrel.transform.SetParent(runways[runway].transform);
		squirrel.gameObject.SetActive(true);
		squirrel.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2((moveDir % 2) * max_x + ((moveDir + 1) % 2) * min_x, 0);
		squirrel.moveDir = moveDir;
		squirrel.runWay = runway;
		squirrel.speedType = Random.Range(0, squirrelSpeed.Length);
		squirrel.moveSpeed = squirrelSpeed[squirrel.speedType];
		// The scale shrinks with runway height: a runway at min_y gives 1, and one at max_y gives
		// 0.5.
		squirrel.transform.localScale = Vector3.one * (1-(squirrelPosY[runway]-min_y)/(max_y-min_y)*0.5f);
		squirrel.StartMove();
		moveSquirrelList.Add(squirrel);
		squirrel.gameObject.name = "squirrel" + moveSquirrelList.Count;
	}

	/// <summary>
	/// 生成松鼠
	/// </summary>
	/// <returns></returns>
	private Squirrel CreatNewSquirrel() {
		GameObject obj = Instantiate<GameObject>(objSquirrel);
		obj.transform.SetParent(bottomNode);
		// The Squirrel behaviour is attached at runtime to each clone.
		return obj.AddComponent<Squirrel>();
	}

	/// <summary>
	/// 生成炮弹
	/// </summary>
	/// <returns></returns>
	private Shell CreatNewShell() {
		GameObject obj = Instantiate(skeShell.gameObject);
		obj.SetActive(true);
		obj.transform.SetParent(bottomNode);
		// The Shell behaviour is attached at runtime. The clone is activated here, and again when
		// it is fired.
		Shell shell = obj.AddComponent<Shell>();
		return shell;
	}
	/// <summary>
	/// 发射一次炮弹 UI点击
	/// </summary>
	public void Fire() {
		// Fire only works when the bar is full and the game is not lost. It stops the battery
		// until the reset.
		if(canfireStage == 1 && !lose) {
			skeCannon.AnimationState.SetAnimation(0, "FireStarter", true);
            cannonSpeed = 0;
			canfireStage = 2;
		}
	}

	/// <summary>
	/// 击打松鼠
	/// </summary>
	/// <param name="squirrel"></param>
	[DoNotToLua]
	public void HitSquirrel(Squirrel squirrel) {
		if(curryShell != null && squirrel != null) {
			// The count is raised before scoring, so the first hit uses doubleHitScore[1]. That
			// array needs an entry for every possible hit count.
			curryShell.doubleHitCount ++;
			score += runWayScore[squirrel.runWay] + speedScore[squirrel.speedType] + doubleHitScore[curryShell.doubleHitCount];
			texScore.text = score.ToString();
			// Two and three hits have their own animations. Four to nine set the "jin" attachment
			// to the count and play "four". Higher counts change nothing here.
			if (curryShell.doubleHitCount > 1) {
				skeDoubleHit.gameObject.SetActive(true);
				if (curryShell.doubleHitCount == 2) {
					skeDoubleHit.AnimationState.SetAnimation(0, "two", false);
				} else if (curryShell.doubleHitCount == 3) {
					skeDoubleHit.AnimationState.SetAnimation(0, "three", false);
				} else if (curryShell.doubleHitCount <= 9) {
					skeDoubleHit.Skeleton.SetAttachment("jin", curryShell.doubleHitCount.ToString());
					skeDoubleHit.AnimationState.SetAnimation(0, "four", false);
				}
			}
		}
	}

	/// <summary>
	/// 炮弹消失
	/// </summary>
	[DoNotToLua]
	public void ShellDisappear() {
		if(curryShell != null) {
			// A shell that ends with no hits costs one life. Reaching zero sets lose, which blocks
			// Fire.
			if (curryShell.doubleHitCount == 0) {
				life--;
				starBg[life].gameObject.SetActive(false);
				star[life].gameObject.SetActive(false);
				if (life <= 0) {
					lose = true;
				}
			}
			curryShell = null;
		}
	}

	/// <summary>
	/// In the editor, draws a fan of lines spaced by width and tilted by angle, plus horizontal
	/// lines at width times i to the power field.
	/// </summary>
	private void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;

		for (int i = 0; i <= 10; i++) {
			Vector3 pos1 = transform.position + Vector3.right * width * i - Vector3.up * Screen.height / 2 + tempPos;
			float tah = angle * (width * i / (width * 10));
			Vector3 end1 = new Vector3(pos1.x - Screen.height * Mathf.Tan(tah * Mathf.Deg2Rad), Screen.height);
			Gizmos.DrawLine(pos1, end1);
		}
		for (int i = 0; i <= 10; i++) {
			Vector3 pos1 = transform.position + Vector3.right * width * -i - Vector3.up * Screen.height / 2 + tempPos;
			float tah = angle * (width * -i / (width * 10));
			Vector3 end1 = new Vector3(pos1.x - Screen.height * Mathf.Tan(tah * Mathf.Deg2Rad), Screen.height);
			Gizmos.DrawLine(pos1, end1);
		}
		for (int i = 0; i <= 20; i++) {
			Vector3 pos1 = transform.position + Vector3.up * width * Mathf.Pow(i, field) - Vector3.right * Screen.width - Vector3.up * Screen.height / 2 + tempPos;
			float tah = angle * (width * i / (width * 10));
			Vector3 pos2 = transform.position + Vector3.up * width * Mathf.Pow(i, field) + Vector3.right * Screen.width - Vector3.up * Screen.height / 2 + tempPos;
			Gizmos.DrawLine(pos1, pos2);
		}
	}
}
