/*
 * A trade ship NPC built on SeaNpc. It moves ping-pong along its path and spawns one escort
 * ViceFleet per model name in viceFleet. Stop, Reset, Resume, Freeze and Death are passed on to
 * every escort, and a trade sign object is kept on top of the ship. When the player's ship enters
 * the circle collider, the alert starts and the entry distance is recorded. While it stays inside,
 * that distance drives the shipInfo display. Contact with any other collider frightens the ship,
 * pausing the player and stopping the fleet.
 */
using UnityEngine;
using System.Collections.Generic;

public class TradePlayer : SeaNpc
{
	public List<ViceFleet> allViceFleet = new List<ViceFleet>();
	public GameObject tradeSign;
	public string[] viceFleet;

	public override void Start()
	{
		base.Start();
		// The escort list is recreated on every Start before the escorts are spawned.
		allViceFleet = new List<ViceFleet>();
		tradeSign = LoadTools.LoadGameObject("Sea", "Shangmao", transform.parent.gameObject);
		// Starts at the first path point and begins moving at once.
		transform.position = paths[0];
		tradeSign.transform.position = transform.position;
		moveOnPath.MoveImmediate();
		print(ID);
		for (int i = 0; i < viceFleet.Length; i++)
		{
			GameObject obj = LoadTools.LoadGameObject("Sea", "ship", transform.parent.gameObject);
			LoadTools.LoadGameObject("ShipModel", viceFleet[i], obj);
			ViceFleet fleet = obj.AddComponent<ViceFleet>();
			fleet.index = i;
			fleet.ID = viceFleet[i];
			// Each escort shares this ship's position, path and speed, and holds a reference back
			// to it.
			fleet.position = position;
			fleet.paths = paths;
			fleet.speed = speed;
			fleet.tradePlayer = this;
			fleet.Init();
			allViceFleet.Add(fleet);
			print(viceFleet[i]);
		}
	}
	public override void ShipExitTrigger(PlayerShip other, Collider2D collider)
	{
		if (death)
		{
			return;
		}
		base.ShipExitTrigger(other, collider);
		if (collider is CircleCollider2D)
		{
			ExitAlertCircle();
		}
	}
	public override void ShipStayTrigger(PlayerShip other, Collider2D collider)
	{
		if (death)
		{
			return;
		}
		base.ShipStayTrigger(other, collider);
		if (collider is CircleCollider2D && attitude != 1)
		{
			// 0.56 is subtracted from the center distance. Progress is 1 minus the current
			// distance over the entry distance: entering at 2 and now at 1 gives 0.5, rising
			// toward 1 as the player closes in.
			float dis = Vector3.Distance(other.transform.position, transform.position) - 0.56f;
			shipInfo.TriggerStay(1 - dis / playerDis);
			BattleMap.instance.Trigger(6, ID, soleID, -1);
		}
	}
	public override void Init()
	{
		base.Init();
		transform.position = position;
		gameObject.name = ID;
		moveOnPath = gameObject.AddComponent<ShipMove>();
		// Ping-pong makes the ship go back and forth along its path.
		moveOnPath.loopType = ShipMove.LoopType.pingPong;
		moveOnPath.reverse = false;
		moveOnPath.closeLoop = true;
		moveOnPath.speed = speed;
		// The state machine is created only once, even if Init runs again.
		if (m_pStateMachine == null)
		{
			m_pStateMachine = new StateMachine<SeaNpc>(this);
			m_pStateMachine.SetGlobalStateState(new MonsterGloballState());
			m_pStateMachine.SetCurrentState(aiStage["DefaultState"]);
		}
	}
	public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
	{
		if (death)
		{
			return false;
		}
		base.ShipEnterTrigger(other, collider);
		// Only a collider named "circle" counts as the alert area.
		if (collider.name == "circle")
		{
			if (attitude != 1)
			{
				shipInfo.TriggerEnter();
				// The entry distance is kept to at least 0.001 so the division in ShipStayTrigger
				// cannot be by zero.
				playerDis = Mathf.Max(Vector3.Distance(other.transform.position, transform.position) - 0.56f, 0.001f);
				BattleMap.instance.Trigger(4, ID, soleID, 3);
			}
		}
		else
		{
			Fright(other);
			// Only a body contact returns true, which makes PlayerShip set enterTrigger.
			return true;
		}
		return false;
	}
	public void Fright(PlayerShip other)
	{
		other.Pause();
		Stop();
		if (attitude == 1)
		{
			// An extra trigger fires when attitude is 1, before the common trigger.
			BattleMap.instance.Trigger(12, ID, soleID, -1);
		}
		BattleMap.instance.Trigger(1, ID, soleID, 1);
	}
	public override void Stop()
	{
		base.Stop();
		for (int i = 0; i < allViceFleet.Count; i++)
		{
			allViceFleet[i].Stop();
		}
	}
	public override void Reset()
	{
		base.Reset();
		// Reapplies the inherited stage with lock 0.
		Freeze(stage, 0);
		for (int i = 0; i < allViceFleet.Count; i++)
		{
			allViceFleet[i].Reset();
		}
	}
	public override void Resume()
	{
		base.Resume();
		for (int i = 0; i < allViceFleet.Count; i++)
		{
			allViceFleet[i].Resume();
		}
	}
	public override void Freeze(bool stage, int lockFreeze)
	{
		base.Freeze(stage, lockFreeze);
		for (int i = 0; i < allViceFleet.Count; i++)
		{
			allViceFleet[i].Freeze(stage, lockFreeze);
		}
	}
	public override void Death(bool beKilled = true)
	{
		base.Death(beKilled);
		// death is set so that trigger handlers here and in the escorts ignore later contacts.
		death = true;
		Object.Destroy(gameObject);
		Object.Destroy(shipInfo.gameObject);
		Object.Destroy(tradeSign.gameObject);
		BattleMap.instance.Trigger(3, ID, soleID, 2);
		EntityManager.Instance().RemoveEntity(this);
		for (int i = 0; i < allViceFleet.Count; i++)
		{
			// Escorts are told they were not killed themselves.
			allViceFleet[i].Death(false);
		}
	}
	public override void Update()
	{
		base.Update();
		if (tradeSign != null)
		{
			tradeSign.transform.position = transform.position;
		}
	}
}
