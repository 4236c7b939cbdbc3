/*
 * On ReloadTo, places a cannon sailor at the left cabin point, walks it with a box to endPos over
 * costTime, runs it back to the right cabin point in half that time, then destroys it. Start picks
 * one of five skins and does not call base.Start, so no dress attachments are applied.
 */
using UnityEngine;
using DG.Tweening;

public class FightSailorCannonBoy : FightSailorBase {
	private Vector3 _endPos;
	private float _costTime;
	override public int GetProfession(){
		return 2;
	}

	// Use this for initialization
	override public void Start () {
		string[] skin = new string[]{"A","B","C","D","E"};
		_skeleton.Skeleton.SetSkin (skin[UnityEngine.Random.Range(0,5)]);
	}

	public void ReloadTo(Vector3 endPos, float costTime){
		_endPos = endPos;
		_costTime = costTime;
		SetPositionCabinLeft ();
		SetAnimation ("theBoxWalk");

		MoveToImmediate (_endPos, _costTime, Home);
	}

	private void Home(){
		SetAnimation ("run");
		MoveToImmediate (Right, _costTime/2, StandbyEnd);
	}

	protected override void StandbyEnd()
	{
		base.StandbyEnd ();
		DestroyObject (gameObject);
	}
}
