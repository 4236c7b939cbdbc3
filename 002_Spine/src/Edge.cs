/*
 * Directional border that reports to BattleMap.instance.Trigger with code 15. Type 0 does nothing
 * beyond the base handling. For types 1 to 4, entry reports the type. On exit it reports minus the
 * type if the ship ended up past size on that side (1 above, 2 below, 3 left, 4 right), or type
 * plus 4 otherwise.
 */
using UnityEngine;

public class Edge : CollisionModel {
    public int type;
    float size = 1;
    public override void Start () {
        base.Start ();
        if (type != 0) {
            // size is the BoxCollider2D height for nonzero types and 1 otherwise.
            size = GetComponent<BoxCollider2D> ().size.y;
        }
    }

    public override bool ShipEnterTrigger (PlayerShip other, Collider2D collider) {
        base.ShipEnterTrigger (other, collider);
        if (type == 0) {
            return false;
        }
        BattleMap.instance.Trigger (15, ID, soleID, type);
        return false;
    }
    public override void ShipExitTrigger (PlayerShip other, Collider2D collider) {
        base.TriggerExit (other);
        if (type == 1) {
            // For an edge at y=10 with size 2, exiting at y=12.5 reports -1, while exiting at y=11
            // reports 5.
            if (other.transform.position.y > transform.position.y + size) {
                BattleMap.instance.Trigger (15, ID, soleID, -type);
            } else {
                BattleMap.instance.Trigger (15, ID, soleID, type+4);
            }
        } else if (type == 2) {

            if (other.transform.position.y < transform.position.y - size) {
                BattleMap.instance.Trigger (15, ID, soleID, -type);
            } else {
                BattleMap.instance.Trigger (15, ID, soleID, type+4);
            }
        } else if (type == 3) {
            if (other.transform.position.x < transform.position.x - size) {
                BattleMap.instance.Trigger (15, ID, soleID, -type);
            } else {
                BattleMap.instance.Trigger (15, ID, soleID, type+4);
            }
        } else if (type == 4) {
            if (other.transform.position.x > transform.position.x + size) {
                BattleMap.instance.Trigger (15, ID, soleID, -type);
            } else {
                BattleMap.instance.Trigger (15, ID, soleID, type+4);
            }
        }
    }
}
