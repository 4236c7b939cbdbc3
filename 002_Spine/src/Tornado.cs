/*
 * A whirlpool flotage. Entry runs the Flotage handling, and this class overrides HitFloatResult.
 * The override stops the camera follow, freezes and hides the player's ship, disables the trigger,
 * and drags the ship along a shrinking spiral into the centre over many frames. It then spins the
 * ship and finally reports event 11.
 */
using System.Collections;
using UnityEngine;

public class Tornado : Flotage
{
    private string SeaID;

    public override void Start()
    {
        base.Start();
    }

    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        base.ShipEnterTrigger(other, collider);
        return true;
    }

    public override IEnumerator HitFloatResult()
    {
        BattleMap.instance.StopCameraFollow();
        BattleMap.instance.FreezePlayer(true);
        BattleMap.instance.playerShip.Hide();
        // Disabled so that further entries cannot start a second coroutine.
        GetComponent<CircleCollider2D>().enabled = false;

        Vector3 oldPos = BattleMap.instance.playerShip.transform.position;
        Vector3 pos = oldPos - transform.position;
        float r = Vector3.Distance(transform.position, oldPos);
        // Asin gives -π/2 to π/2; the checks below move the angle into the ship's quadrant, always
        // within -2π to 0, with the same cosine and sine as the offset.
        float angle = Mathf.Asin(pos.y / r);
        if (pos.y >= 0 && pos.x <= 0)
            angle = -Mathf.PI - angle;
        if (pos.y <= 0 && pos.x <= 0)
            angle = -Mathf.PI - angle;

        if (pos.y >= 0 && pos.x >= 0)
            angle = angle - Mathf.PI * 2;

        // Two extra turns: a ship straight to the right at distance 2 starts at -2π, so the angle
        // becomes -6π.
        angle -= Mathf.PI * 4;

        // a is chosen so that a*angle equals r at the start; in the example a = 2/(-6π), about
        // -0.106, and the radius falls linearly to 0 as angle reaches 0.
        float a = r / angle;

        float speed = 3;
        while (angle <= 0)
        {
            angle += Time.deltaTime * speed;
            // The angular speed starts at 3 rad/s and grows by 1.1 rad/s each second, so the spin
            // quickens.
            speed += Time.deltaTime * 1.1f;
            BattleMap.instance.playerShip.transform.position = transform.position +
                                                               new Vector3(a * angle * Mathf.Cos(angle),
                                                                   a * angle * Mathf.Sin(angle));
            // The ship faces its direction of travel since the last frame.
            BattleMap.instance.playerShip.transform.up = BattleMap.instance.playerShip.transform.position - oldPos;
            oldPos = BattleMap.instance.playerShip.transform.position;
            yield return 1;
        }

        while (angle <= 0.5f)
        {
            angle += Time.deltaTime * speed;
            // After the spiral the ship spins in place for 0.5 rad more of angle; 57.29578
            // converts radians to degrees.
            BattleMap.instance.playerShip.transform.Rotate(Vector3.forward * speed * Time.deltaTime * 57.29578f);
            yield return 1;
        }

        BattleMap.instance.Trigger(11, ID, soleID, (int)type);
    }
}
