/*
 * Medic sailor following the crew flow. It enters through ReadyGo, runs to 0.5 units past the
 * disaster over 40% of fixTime, plays "treat" for 20%, and returns over 40%. It then destroys
 * itself and passes the disaster to the callback.
 */
using UnityEngine;
using DG.Tweening;

public class FightSailorDoctor : FightSailorBase {
	private FightShipDisaster _fightShipDisaster;
	private float _fixTime;
	private System.Action<FightShipDisaster> _callback;

	override protected void Awake()
	{
		base.Awake ();
		// Set after base.Awake so that the base setup runs first.
		direct = -1;
	}

	override public int GetProfession(){
		return 3;
	}
	public void DisasterRelief(FightShipDisaster fightShipDisaster, float fixTime, System.Action<FightShipDisaster> callback){
		_callback = callback;
		_fightShipDisaster = fightShipDisaster;
		_fixTime = fixTime;
		ReadyGo(1, DisasterMoveToRelief);
	}

	private void DisasterMoveToRelief(){
		var pos = _fightShipDisaster.transform.localPosition;
		SetAnimation ("run");
		MoveTo (pos + new Vector3((pos.x > 0 ? 1 : -1) *0.5f, 0, 0), _fixTime*0.4f, DisasterMoveToReliefEnd);
	}

	private void DisasterMoveToReliefEnd(){
		SetAnimation ("treat");
		Wait(_fixTime*0.2f, DisasterReliefEnd);
	}

	private void DisasterReliefEnd(){
		Standby (_fixTime*0.4f);
	}

	protected override void StandbyEnd()
	{
		base.StandbyEnd ();
		// Destruction waits until the end of the frame, so the callback below still receives the
		// disaster.
		DestroyObject (gameObject);
		if (_callback != null) {
			_callback (_fightShipDisaster);
		}
		_callback = null;
		_fightShipDisaster = null;
	}
}
