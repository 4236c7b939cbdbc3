/*
 * Moves a transform along an array of points with linear interpolation, turning it toward each
 * segment's direction. Move starts travel on a given array. SetPath instead loads waypoints, which
 * CreateTween turns into curved pathPoints through WaypointManager.GetCurvedPoints. When Update
 * runs past the last point, ReachedEnd applies loopType: stop, loop, ping-pong by reversing the
 * waypoints, or random reshuffling. Callbacks fire when movement starts, at each point, and at the
 * end.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SWS;

public class ShipMove : MonoBehaviour
{
	public enum LoopType
	{
		none,
		loop,
		pingPong,
		random,
		acto,
	}
	public delegate void MoveCallBack();

	/// <summary>
	/// waypoints holds the points passed to SetPath, and wpPos is the working list that CreateTween
	/// curves. InitWaypoints makes wpPos refer to the same list as waypoints.
	/// </summary>
	List<Vector3> waypoints;
	List<Vector3> wpPos;

	public Vector3 [] pathPoints;

	public float speed = 5;
	public float roateSpeed = 5;


	public bool startMove = false;

	public bool reachedEnd;

	public bool pause;

	public Vector3 oldPosition;

	public int currentPathPoint;

	public float moveTime;
	public bool onStart;
	public bool moveToPath;
	public bool closeLoop;
	public bool reverse;
	public bool wait;
	public LoopType loopType;
	public float speedBouns;

	/// <summary>
	/// Fired by Move(Vector3[]) each time a new path starts.
	/// </summary>
	public MoveCallBack startMovement;//等开始移动事件后就开始寻路
	public MoveCallBack reachedNetxPoint;//到达每个点的事件
	public MoveCallBack reachedEndxPoint;

	public float Speed
	{
		// Effective speed; speed 5 with speedBouns 0.2 gives 6.
		get{ return speed * (1 + speedBouns);}
	}


	void Awake()
	{
		waypoints = new List<Vector3>();
		wpPos = new List<Vector3>();

	}

	void Update()
	{
		// Nothing moves while stopped, paused, waiting, or without points.
		if (startMove == false || pause == true||pathPoints == null || wait == true)
		{
			return;
		}

		if (currentPathPoint < pathPoints.Length)
		{
			float distance = Vector3.Distance(oldPosition, pathPoints[currentPathPoint]);
			if (Mathf.Approximately (distance, 0) == false)
			{
				// Progress through a segment is its length divided by Speed per second. Leftover
				// progress from the previous segment is carried in. For example, a segment of
				// length 1 at Speed 2 with a deltaTime of 0.1 adds 0.2 per frame; 0.9 becomes 1.1,
				// which is clamped to 1, and 0.1 is saved in surplus.
				moveTime += (Time.deltaTime / (distance / Speed)) + surplus; 
				surplus = 0;
			} else
			{
				// A zero-length segment completes at once.
				moveTime = 1;
			}
			if (moveTime > 1)
			{
				surplus = moveTime - 1;
				moveTime = 1;
			}
			transform.position = Vector3.Lerp(oldPosition, pathPoints[currentPathPoint], moveTime);
			// Turns larger than 150 degrees snap immediately, and smaller ones are smoothed at
			// roateSpeed.
			if (Mathf.Abs (Vector3.Angle(transform.up, pathPoints[currentPathPoint] - oldPosition)) > 150)
			{
				transform.up = pathPoints[currentPathPoint] - oldPosition;
			} else
			{
				transform.up = Vector3.Slerp(transform.up, pathPoints[currentPathPoint] - oldPosition, Time.deltaTime * roateSpeed);
			}
			// Tilt around x and y is discarded so the ship stays in the map plane.
			transform.localEulerAngles = new Vector3 (0, 0, transform.localEulerAngles.z);
			if (moveTime == 1)
			{
				moveTime = 0;
				if (reachedNetxPoint != null)
				{
					reachedNetxPoint();
				}
				// The point callback fires before the index advances, and the end handling runs
				// once it passes the last point.
				currentPathPoint++;
				if (currentPathPoint >= pathPoints.Length)
				{
					ReachedEnd();
					if (reachedEndxPoint != null)
					{
						reachedEndxPoint();
					}
				}
				// The next segment starts from where this one finished.
				oldPosition = transform.position;
			}

		}
	}
	//清除path
	public void ClearPath()
	{
		wpPos.Clear ();
		waypoints.Clear ();
		// ClearPath leaves startMove as it is, but Update does nothing once the index is past the
		// end of the empty array.
		pathPoints = new Vector3[0];
	}

	private void InitWaypoints()
	{
		wpPos = waypoints;
	}
	//设置路径集合
	public void SetPath(Vector3[] paths)
	{
		
		// Fewer than three points is rejected with a warning, and the previous path is kept.
		if (paths == null || paths.Length < 3)
		{
			Debug.LogWarning(gameObject.name + " has no path! Please set Path Container.");
			return;
		}
		waypoints.Clear();

		waypoints.AddRange(paths);
		

		if (reverse)
		{
			waypoints.Reverse();
		}

		reachedEnd = false;

		InitWaypoints();
		CreateTween();

		// Random looping shuffles right away, starting from the current position.
		if (loopType == LoopType.random)
		{
			oldPosition = transform.position;
			ReachedEnd();
		} 

	}
	float surplus = 0;
	public void Move(Vector3[] ways,int pathPointIndex = 0)
	{
		currentPathPoint = pathPointIndex;
		startMove = true;
		reachedEnd = false;
		oldPosition =  transform.position;
		moveTime = 0;
		pathPoints = ways;
		if (startMovement != null)
		{
			startMovement();
		}
	}

	private void Move()
	{
		if (moveToPath)
		{
			MoveToPath();
		} else
		{
			InitWaypoints();

			CreateTween();

			//移动到路径点 上
			if (currentPathPoint < waypoints.Count)
			{
				transform.position = wpPos [currentPathPoint];
			} else
			{
				transform.position = wpPos[0];
			}
		}

		reachedEnd = false;
		if (loopType == LoopType.random)
		{
			ReachedEnd();
		} 
		//记录当前位置


		oldPosition = transform.position;
	}

	public void MoveImmediate()
	{
		oldPosition = transform.position;
		startMove = true;
		moveTime = 0;
		reachedEnd = false;
	}
	private void MoveToPath()
	{
		// MoveToPath builds wpPos from the current position followed by every waypoint.
		int pathPointLength = waypoints.Count+1;

		wpPos = new List<Vector3>();
		//添加当前坐标
		wpPos.Add(transform.position);
		for (int i = 1; i < pathPointLength; i++)
		{
			wpPos.Add(waypoints[i - 1]);
		}

		CreateTween();
	}

	public void SetCurrentPathPoint(Vector3 pos)
	{
		// Picks the path point nearest to pos. With an empty path, or every point 99999 or more
		// away, the index is left unchanged.
		float minDis = 99999;
		int index = currentPathPoint;
		for (int i = 0; i < pathPoints.Length; ++i)
		{
			if (Vector3.Distance(pathPoints[i], pos) < minDis)
			{
				minDis = Vector3.Distance (pathPoints[i], pos);
				index = i;
			}
		}
		currentPathPoint = index;
	}

	private void CreateTween()
	{
		// With fewer than two points there is nothing to curve, so movement is stopped and marked
		// as ended.
		if (wpPos.Count < 2)
		{
			loopType = LoopType.none;
			currentPathPoint = 0;
			startMove = false;
			reachedEnd = true;
		} else
		{
			pathPoints = WaypointManager.GetCurvedPoints (wpPos.ToArray ());
		 }

	}
	public void SetAngle()
	{
		transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);
	}
	private void ReachedEnd()
	{
		switch (loopType)
		{
		// none stops at the end and resets the index.
		case LoopType.none:
			currentPathPoint = 0;
			startMove = false;
			reachedEnd = true;
			break;

		case LoopType.loop:
			if (!closeLoop)
			{
				// Without closeLoop, the ship jumps back to the first point.
				transform.position = pathPoints[0];
			}

			currentPathPoint = 0;
			startMove = true;
			break;

		case LoopType.pingPong:
			wpPos.Reverse();
			CreateTween();
			// After reversing, index 0 is skipped and travel restarts from index 1.
			currentPathPoint = 1;
			startMove = true;
			break;

		case LoopType.random:
			int listcout = wpPos.Count;
			while (listcout > 0)
			{
				// Random.Range's upper bound is exclusive, so each pass swaps the last unshuffled
				// slot with a random earlier or equal one. The first and last entries are then
				// swapped.
				int x = UnityEngine.Random.Range(0, listcout--);
				Vector3 go = wpPos[listcout];
				wpPos[listcout] = wpPos[x];
				wpPos[x] = go;
			}

			Vector3 gp = wpPos[wpPos.Count - 1];
			wpPos[wpPos.Count - 1] = wpPos[0];
			wpPos[0] = gp;

			CreateTween();
		
			currentPathPoint = 0;
			startMove = true;
			break;

	
		}

	}
	void RandomWayPos()
	{
		// Shuffles wpPos in the same way as the random case in ReachedEnd, but leaves the last
		// entry out of the shuffle loop.
		int listcout = wpPos.Count - 1;
		while (listcout > 0)
		{
			//从（0，listcout）范围内随即返回一个随机数
			int x = UnityEngine.Random.Range(0, listcout--);

			Vector3 go = wpPos[listcout];

			wpPos[listcout] = wpPos[x];
			wpPos[x] = go;
		}

		Vector3 gp = wpPos[wpPos.Count - 1];
		wpPos[wpPos.Count - 1] = wpPos[0];
		wpPos[0] = gp;
	}

	public void SetSpeed(float speed)
	{
		this.speed = speed;
	}
}
