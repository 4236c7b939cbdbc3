/*
 * Controls the player's ship on the sea map. ShipMove handles path movement and shipDrag handles
 * drag input. Trigger events are forwarded to the CollisionModel found on the other collider's
 * parents. Every frame the class also aims up to four task arrows and moves edge markers along the
 * sea borders. It supplies position and radius as a fog-of-war revealer. Ocean-current travel runs
 * as a pair of calls: MoveOnOceanCurrent hands control to ShipMove, and ShipMove's end-of-path
 * callback calls ReachedEnd, which gives drag control back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class PlayerShip : CollisionModel, IFOWRevealer
{
	public ShipMove shipMove;
	public BattleMapPlayerShipDrag shipDrag;
	[HideInInspector] public bool enterTrigger;
	public CircleCollider2D shipBox;
	public float viewSize;
	[HideInInspector] public bool actoMove;
	public AnimationCurve curve;
	AI.MazePoint mazePoint;
	public PlayerShipInfo shipInfo;
	[HideInInspector] public float speed = 0.7f;
	public GameObject dragCircle;
	[HideInInspector] public GameObject mode;
	[HideInInspector] public string modeName;

	public Transform objTop;
	public Transform objButtom;
	public Transform objRight;
	public Transform objLeft;

	public bool hidePlayerShip;
	public Transform noRateNode;

	/// <summary>
	/// 1 marks a locked freeze, which an unfreeze request carrying lock value 2 cannot lift. 0
	/// means no lock is held.
	/// </summary>
	int lockFreeze = 0;//解冻状态


	/// <summary>
	/// Follower ships form a chain; each new one follows the last one added.
	/// </summary>
	List<ShipFllowAI> allShipFllow = new List<ShipFllowAI>();
	private void Awake()
	{
		// Seeds ShipMove with the default speed of 0.7 before any SetSpeed call.
		shipMove.speed = speed;
		noRateNode.up = Vector3.up;
	}
	public override void Start()
	{
		base.Start();
		
		// The spawn effect is skipped for the "NewPlayerShip" model and otherwise removed after 4
		// seconds.
		if (modeName != "NewPlayerShip") {
			GameObject obj = LoadTools.LoadGameObject("Sea", "chushengqipao", this.gameObject);
			UnityEngine.Object.Destroy (obj, 4);
		}

		// The ship starts rotated -90 degrees around z.
		transform.localEulerAngles = new Vector3(0, 0, -90);
		this.dragCircle.SetActive(false);
		this.mode.SetActive(false);

		for (int i = 0; i < 4; ++i)
			indicatePos[i] = new Vector3 ();
		// The model and the drag circle appear only after 1.5 seconds; both are hidden just above
		// until then.
		Invoke("ShowPlayerShip", 1.5f);
		Invoke("ShowPlayerShipUI", 1.5f);
		// Ending a ShipMove path ends ocean-current travel through ReachedEnd.
		shipMove.reachedEndxPoint += ReachedEnd;
	}
	public override void Init()
	{
		base.Init();
	}
	public void SetShipPosition(Vector3 position)
	{
		// The CollisionModel position and the transform are set together, and the maze cell is
		// then looked up from the new position.
		transform.position = this.position = position;
		mazePoint = AI.GridManager.GetInstance().PosToMazePoint(transform.position);
	}
	public void SetSpeed(float speed)
	{
		// Stores the base speed so StopMoveOnOceanCurrent and SetSpeedAcce can restore it or add
		// to it.
		shipMove.speed = this.speed = speed;
	}
	public override void Reset()
	{
		shipBox.enabled = true;
		hidePlayerShip = false;
	}
	public override void Hide()
	{
		
		// Hiding disables the collider and makes OnTriggerEnter2D ignore contacts until Reset.
		hidePlayerShip = true;
		shipBox.enabled = false;
		Pause();
	}
	public void Pause()
	{
		shipDrag.Pause();
	}
	public void Resume()
	{
		// Movement restarts only while the ship is in ocean-current mode.
		if (actoMove)
			shipMove.startMove = true;
	}
	void ReachedEnd()
	{
		StopMoveOnOceanCurrent();
	}

	void ShowPlayerShip()
	{
	    mode.SetActive (true);
	}
	void ShowPlayerShipUI()
	{
		dragCircle.SetActive(true);
	}

	public void Freeze(bool stage,int lockFreeze=0)
	{
		// An unfreeze with lockFreeze 2 is ignored while lock 1 is held. For example,
		// Freeze(true,1) followed by Freeze(false,2) keeps the ship frozen, while a later
		// Freeze(false,0) unfreezes it.
		if (stage == false && this.lockFreeze == 1 && lockFreeze == 2)
		{
			return;
		}
		if (lockFreeze == 1)
		{
			this.lockFreeze = lockFreeze;
		}

		if (stage)
		{
			shipDrag.Pause();
			shipDrag.enabled = false;
		}
		else
		{
			// Any accepted unfreeze clears the lock.
			this.lockFreeze = 0;
			shipDrag.Resume();
			shipDrag.enabled = true;
		}
	}
	public override void Update() {
		// Keeps noRateNode upright whatever the hull's rotation.
		noRateNode.up = Vector3.up;
		dragCircle.transform.up = transform.up;
		// The drag circle follows the hull's heading but keeps only its z rotation.
		dragCircle.transform.eulerAngles = new Vector3(0, 0, dragCircle.transform.eulerAngles.z);
		UpdateIndicateTask ();
		if (objTop != null)
		{
			// Each edge marker sits 1.025 units outside its sea border and tracks the ship's
			// coordinate along that border. With seaHeight 10, objTop is at y = 6.025.
			objTop.transform.position = (new Vector3(transform.position.x, BattleMap.instance.seaHeight / 2+0.025f+1));
		}
		if (objButtom != null)
		{
			objButtom.transform.position = new Vector3(transform.position.x, -BattleMap.instance.seaHeight / 2-0.025f-1);;
		}

		if (objLeft != null)
		{
			objLeft.transform.position = new Vector3(-BattleMap.instance.seaWith / 2-0.025f-1, transform.position.y);
		}
		if (objRight != null)
		{
			objRight.transform.position = new Vector3(BattleMap.instance.seaWith / 2+0.025f+1, transform.position.y);
		}
	}
	/// <summary>
	/// Each of the four slots pairs an arrow with either a target object (type 0) or a fixed
	/// position (type 1), indexed 0 to 3.
	/// </summary>
	public GameObject[] objIndicate = new GameObject[4];
	GameObject[] taskTarget = new GameObject[4];
	int[] indicateType = new int[4];
	Vector3[] indicatePos = new Vector3[4];

	public virtual void UpdateIndicateTask()
	{
		for (int i = 0; i < 4; ++i)
		{
			IndicateTask(i);
		}
	}
	public void SetTaskIndicate(int type, GameObject target)
	{
		// The type argument is the slot index, so it must be 0 to 3.
		indicateType[type] = 0;
		taskTarget [type] = target;
	}
	public void SetTaskIndicate(int type, Vector2 pos)
	{
		indicateType[type] = 1;

		indicatePos [type] = pos;
	}
	public void IndicateTask(int index)
	{
		// A type 0 slot shows its arrow only while the target exists and is active. A slot never
		// set stays type 0 with no target, so it stays hidden.
		if (indicateType[index] == 0 && taskTarget[index] != null && taskTarget[index].activeSelf)
		{
			// Within 0.5 units of the target the arrow is hidden. Otherwise its right axis is
			// pointed at the target in the xy plane.
			if (Vector2.Distance (taskTarget[index].transform.position, transform.position) > 0.5f)
			{
				objIndicate [index].SetActive (true);
				objIndicate [index].transform.right = new Vector3 (taskTarget [index].transform.position.x - transform.position.x, taskTarget [index].transform.position.y - transform.position.y, 0).normalized;
			} else
			{
				objIndicate [index].SetActive (false);
			}
		} else if (indicateType[index] == 1)
		{
			if (Vector2.Distance (indicatePos [index], transform.position) > 0.5f)
			{
				
				objIndicate [index].SetActive (true);
				objIndicate [index].transform.right = new Vector3 (indicatePos[index].x - transform.position.x, indicatePos[index].y - transform.position.y, 0).normalized;
			} else
			{
				objIndicate [index].SetActive (false);
			}
		} else
		{
			objIndicate [index].SetActive (false);
		}

	}


	public void MoveOnOceanCurrent()
	{
		// Drag is stopped and disabled, the camera switches to smooth following, and actoMove
		// marks the ship as travelling on its own.
		shipDrag.Stop();
		shipDrag.enabled = false;
		BattleMap.instance.cameraDrag.smoothFollow = true;
		dragCircle.SetActive(false);
		actoMove = true;
	}

	public void SetSpeedAcce(float acce)
	{
		// The bonus is added to the stored base speed, so repeated calls do not stack.
		shipMove.speed = speed + acce;
	}
	public void StopMoveOnOceanCurrent()
	{
		shipDrag.enabled = true;
		dragCircle.SetActive(true);
		shipMove.speed = speed;
		actoMove = false;
	}
	public void StopActoMove()
	{
		// Does nothing unless the ship is in ocean-current mode. Unlike StopMoveOnOceanCurrent, it
		// leaves ShipMove's speed as it is.
		if (!actoMove)
			return;
		actoMove = false;
		shipDrag.enabled = true;
		dragCircle.SetActive(true);

	}
	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (hidePlayerShip)
		{
			return;
		}
		// The CollisionModel is searched for on the other collider's parents, so child colliders
		// of a model are reported too.
		CollisionModel model = other.GetComponentInParent<CollisionModel>();
		if (model != null)
		{
			
			// enterTrigger is only ever set to true here.
			bool result = model.ShipEnterTrigger(this, other);

			if (result == true)
			{
				enterTrigger = true;
			}
		}
	}
	public void OnTriggerStay2D(Collider2D other)
	{
		// Stay and exit events are forwarded without the hidden check that OnTriggerEnter2D
		// applies.
		CollisionModel model = other.GetComponentInParent<CollisionModel>();
		if (model != null)
		{
			model.ShipStayTrigger(this, other);
		}
	}
	public void OnTriggerExit2D(Collider2D other)
	{
		CollisionModel model = other.GetComponentInParent<CollisionModel>();
		if (model != null)
		{
			model.ShipExitTrigger(this, other);
		}
	}

	public void AddFllowShip(string modeName, Vector3 pos)
	{
		GameObject obj = LoadTools.LoadGameObject ("Sea", "ship");
		// The model is loaded as a child of the generic "ship" object, which is then placed beside
		// the player under the same parent.
		LoadTools.LoadGameObject ("Sea", modeName, obj);
		obj.transform.parent = transform.parent;
		obj.transform.position = pos;
		ShipFllowAI fllow = obj.AddComponent<ShipFllowAI> ();
		if (allShipFllow.Count > 0)
		{
			// A new follower chases the last follower added, or the player if there are none.
			fllow.shipTarget = allShipFllow [allShipFllow.Count - 1].shipMove;
		} else
		{
			fllow.shipTarget = this.shipMove;
		}
		allShipFllow.Add (fllow);
	}
	public void RemoveFllowShip(string soleID)
	{
		// Removes the most recently added follower, unhooking its events before destroying it;
		// does nothing when the list is empty.
		if (allShipFllow.Count > 0)
		{
			allShipFllow [allShipFllow.Count - 1].StopFllow ();
			UnityEngine.Object.Destroy (allShipFllow[allShipFllow.Count - 1].gameObject);
			allShipFllow.RemoveAt (allShipFllow.Count - 1);
		}
	}
	public void SetPlayerShipSpeedBouns(float acc)
	{
		shipMove.speedBouns = acc;
	}
	//视野相关

	#region Revealer

	public bool IsValid()
	{
		return gameObject.activeSelf;
	}

	public Vector3 GetPosition()
	{
		Vector3 pos = transform.position;
		// The 2D y coordinate moves to z and y is zeroed, mapping the map plane onto x/z for the
		// revealer.
		pos.z = pos.y;
		pos.y = 0;
		return pos;
	}

	public float GetRadius()
	{
		// With viewSize 0.5 the radius is 5.
		return viewSize * 10;
	}

	#endregion
	public void Update(int deltaMS)
	{
	}
	public void Release()
	{
	}
}
