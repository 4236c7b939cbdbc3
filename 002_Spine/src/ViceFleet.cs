/*
 * An escort ship of a TradePlayer. Init gives it a ping-pong ShipMove on the shared path. Start
 * places it behind the first point and begins moving. Body contact frightens the owning
 * TradePlayer.
 */
using UnityEngine;

public class ViceFleet : CollisionModel
{
	public TradePlayer tradePlayer;
	public int index;
	public GameObject tradeSign;
	ShipMove moveOnPath;
	public float speed;
	public Vector3[] paths;
	int lockFreeze = 0;
	public float rate = 0.8f;

	public override void Init()
	{
		gameObject.name = ID;
		transform.position = position;
		moveOnPath = gameObject.AddComponent<ShipMove>();
		moveOnPath.loopType = ShipMove.LoopType.pingPong;
		moveOnPath.reverse = false;
		moveOnPath.closeLoop = true;
		moveOnPath.speed = speed;
		// SetPath ignores paths shorter than three points.
		moveOnPath.SetPath(paths);
	}
	public override void Start()
	{
		base.Start();
		// Offsets the start backward, away from the second point: paths (0,0) and (1,0) with rate
		// 0.8 give (-0.8,0).
		transform.position = paths[0] + (paths[0] - paths[1]).normalized * rate;
		moveOnPath.MoveImmediate();
		tradeSign = LoadTools.LoadGameObject("Sea", "Shangmao", transform.parent.gameObject);
		tradeSign.transform.position = transform.position;
	}
	public void Move()
	{
	}
	public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
	{
		// Once the owner is dead, contacts are ignored.
		if (tradePlayer.death)
		{
			return false;
		}
		base.ShipEnterTrigger(other, collider);
		if (collider.name != "circle")
		{
			tradePlayer.Fright(other);
			return true;
		}
		return false;
	}
	public void Stop()
	{
		moveOnPath.startMove = false;
		moveOnPath.pause = true;
	}
	public override void Reset()
	{
		base.Reset();
		Freeze(stage, 0);
	}
	public void Resume()
	{
		// A path that has already ended is not restarted; only the pause is lifted.
		if (!moveOnPath.reachedEnd)
		{
			moveOnPath.startMove = true;
		}
		moveOnPath.pause = false;
	}
	public void Freeze(bool stage, int lockFreeze)
	{
		// Uses the same lock rule as PlayerShip.Freeze: while lock 1 is held, an unfreeze with
		// lock value 2 is ignored.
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
			Stop();
		}
		else
		{
			this.lockFreeze = 0;
			Resume();
		}
	}
	public override void Death(bool beKilled = true)
	{
		base.Death(beKilled);
		Object.Destroy(gameObject);
		// The trade sign is destroyed together with the ship.
		Object.Destroy(tradeSign.gameObject);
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
