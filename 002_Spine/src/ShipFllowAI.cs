/*
 * Makes a ship follow another ShipMove. Awake adds its own ShipMove. Start subscribes so that
 * whenever the target begins moving, or this ship reaches the end of its path, Move plans a new
 * two-point path to a spot behind the target. StopFllow removes both subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipFllowAI : MonoBehaviour {
	public ShipMove shipTarget;
	public bool startFollow;
	public float maxFollowDis = 0.55f, minFollowDis = 0.45f;
	public float MaxSpeed;
	public float dis = 0.5f;
	public ShipMove shipMove;
	// Use this for initialization
	void Awake ()
	{
		shipMove = gameObject.AddComponent<ShipMove>();
	}
	void Start ()
	{
		shipTarget.startMovement += StartMovement;
		shipMove.reachedEndxPoint += ReachedNetxPoint;

	}
	
	// Update is called once per frame
	void Update () {





	}
	void StartMovement()
	{
		Move();
	}
	void ReachedNetxPoint ()
	{
		Move();
	}
	public void Move()
	{
		// Moves a little faster and turns a little quicker than the target so it can catch up.
		shipMove.speed = shipTarget.Speed + 0.2f;
		shipMove.roateSpeed = shipTarget.roateSpeed + 1;
		List<Vector3> path = new List<Vector3> ();
		path.Add (transform.position);
		// The goal is dis units behind the target along its up axis, which is its heading.
		path.Add (shipTarget.transform.position-shipTarget.transform.up*dis);
		shipMove.Move (path.ToArray ());
	}	
	void ReachedEnd()
	{
		shipMove.startMove = false;
	}
	public void StopFllow()
	{
		shipTarget.startMovement -= StartMovement;
		shipMove.reachedEndxPoint -= ReachedNetxPoint;

	}
}
