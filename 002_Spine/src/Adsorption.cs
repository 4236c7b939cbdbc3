/*
 * Flies the object it is attached to from its current spot to the player's ship, or to a point
 * given through SetEndPosition, and destroys it when the trip ends. Start fixes the path and the
 * lifetime, and Update advances a 0-to-1 progress value each frame.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public class Adsorption: MonoBehaviour
{
    /// <summary>
    /// Progress along the path; it grows by speed per second, so it reaches 1 after 1/speed
    /// seconds.
    /// </summary>
    public float deathTime;
    public Vector3 start;
    public Vector3 end;
    public Vector3 middle;
    private float deadTime;
    public float dis = .1f;
    /// <summary>
    /// Trips per second: with 3, both the move and the object's life last 1/3 s.
    /// </summary>
    public float speed = 3;
    private bool isSet;

    private void Start()
    {

        start = transform.position;
        // Skipped when SetEndPosition ran before Start, so a given target is not replaced by the
        // ship's position.
        if (!isSet)
        {
           end = BattleMap.instance.playerShip.transform.position;
        }

        middle = new Vector3((start.x+ end.x)/2, start.y+ .1f, 0);
        // The lifetime equals the time deathTime needs to reach 1, so the object is removed as it
        // arrives.
        Destroy(gameObject, 1 / speed);
        deathTime = 0;
    }

    public void SetEndPosition(Vector3 p)
    {
        isSet = true;
        end = p;
    }

    private void Update()
    {
        deathTime += Time.deltaTime * speed;
        // Vector3.Slerp treats both points as vectors from the world origin, so the path curves
        // around the origin rather than running straight; t is clamped to 1.
        transform.position = Vector3.Slerp(start, end, deathTime);
    }
}
