/*
 * A treasure that, on Death, disables its trigger and flies to the player's ship along a parabola,
 * destroying itself when the trip should end. The parabola passes through its start, a point 0.2
 * above the midpoint, and the ship's current position. Each Update after death refits y = a x² + b
 * x + c through those three points and moves x linearly from start to end.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Vector3 = UnityEngine.Vector3;

public class TreasureTrove : Flotage
{
    public float deathTime;
    public Vector3 start;
    public Vector3 end;
    public Vector3 middle;
    public float dis = .1f;
    public float speed = 3;

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        base.ShipEnterTrigger(other, collider);
        return true;
    }

    public override void Update()
    {
        base.Update();
        if (death)
        {
            // end follows the ship every frame, so the arc retargets as the ship moves.
            end = BattleMap.instance.playerShip.transform.position;

            // The columns are x², x and 1 for the three points; Da, Db and Dc each put the y
            // values in place of one column, so the quotients below follow Cramer's rule.
            Determinant D = new Determinant(new Vector3(start.x * start.x, middle.x * middle.x, end.x * end.x),
                new Vector3(start.x, middle.x, end.x), new Vector3(1, 1, 1));

            Determinant Da =
                new Determinant(new Vector3(start.y, middle.y, end.y), new Vector3(start.x, middle.x, end.x),
                    new Vector3(1, 1, 1));

            Determinant Db = new Determinant(new Vector3(start.x * start.x, middle.x * middle.x, end.x * end.x),
                new Vector3(start.y, middle.y, end.y), new Vector3(1, 1, 1));

            Determinant Dc = new Determinant(new Vector3(start.x * start.x, middle.x * middle.x, end.x * end.x),
                new Vector3(start.x, middle.x, end.x), new Vector3(start.y, middle.y, end.y));

            float a = Da.value / D.value;
            float b = Db.value / D.value;
            float c = Dc.value / D.value;

            deathTime += Time.deltaTime * speed;


            // Lerp clamps, so x stops at end.x once deathTime reaches 1.
            float currentX = Mathf.Lerp(start.x, end.x, deathTime);
            float currentY = a * currentX * currentX + b * currentX + c;
            // z is set to 0.
            transform.position = new Vector3(currentX, currentY);
        }
    }

    /// <summary>
    /// base.Death is not called, so the object is not destroyed at once but flies first.
    /// </summary>
    public override void Death(bool beKilled = true)
    {
        circleCollider2D.enabled = false;
        death = true;
        start = transform.position;
        end = BattleMap.instance.playerShip.transform.position;
        middle = new Vector3((start.x + end.x) / 2, start.y + 0.2f, 0);
        // The trip time uses the default speed: a distance of 6 at speed 3 gives 2 s.
        float destroyTime = (Vector2.Distance(start, end) / speed);
        Destroy(gameObject, destroyTime);
        // speed is then reused as progress per second; 1/2 means deathTime reaches 1 exactly at
        // the 2 s destroy.
        speed = 1 / destroyTime;
        deathTime = 0;
    }
}
