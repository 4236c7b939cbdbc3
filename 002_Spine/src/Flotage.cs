/*
 * Common base for floating objects on the sea map. Start makes the object's own CircleCollider2D a
 * trigger, and Init moves it to position. When the player's ship enters that collider, the
 * HitFloatResult coroutine starts, and by default it reports event 11; leaving reports event 13.
 * Subclasses override the entry handling and HitFloatResult, and Death destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Flotage : CollisionModel
{
    public int type;

    public float size;

    public CircleCollider2D circleCollider2D;

    public override void Start()
    {
        base.Start();
        // Needs a CircleCollider2D on the same GameObject; the next line uses it directly.
        circleCollider2D = gameObject.GetComponent<CircleCollider2D>();
        circleCollider2D.isTrigger = true;
        IsCreatMarker();
    }

    public override void Init()
    {
        base.Init();
        transform.position = position;
    }

    public override void Visibility()
    {
        base.Visibility();
    }


    /// <summary>
    /// 海洋浮游物触发进入事件
    /// </summary>
    public override bool ShipEnterTrigger(PlayerShip other, Collider2D collider)
    {
        base.ShipEnterTrigger(other, collider);

        // Other colliders, such as a CampFlotage big circle, pass through base handling without
        // starting the coroutine.
        if (collider == circleCollider2D)
        {
            StartCoroutine(HitFloatResult());
        }
        return false;
    }

    public override void ShipExitTrigger(PlayerShip other, Collider2D collider)
    {
        base.ShipExitTrigger(other, collider);
        BattleMap.instance.Trigger(13, ID, soleID, type);
    }

    private void IsCreatMarker()
    {
    }

    public virtual IEnumerator HitFloatResult()
    {
        BattleMap.instance.Trigger(11, ID, soleID, type);
        // The event fires on the coroutine's first step, and yielding ends it one frame later.
        yield return 1;
    }

    public override void Death(bool beKilled = true)
    {
        base.Death(beKilled);
        
        // Destroyed after the base death logic has run.
        Destroy(gameObject);
    }
}
