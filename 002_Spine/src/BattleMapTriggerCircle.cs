/*
 * Circular trigger zone. Init places it at the configured position and sets its CircleCollider2D
 * radius from raidu. Ship entry, exit and NPC entry each report to BattleMap.instance.Trigger with
 * their own code. The zone can hold one loaded UI object as a child.
 */
using UnityEngine;

public class BattleMapTriggerCircle : CollisionModel {
    public float raidu;
    public string key;
    GameObject mapUI;

    public override void Init () {
        base.Init ();
        transform.position = position;
        transform.GetComponent<CircleCollider2D> ().radius = raidu;
    }

    public override bool ShipEnterTrigger (PlayerShip other, Collider2D collider) {
        base.ShipEnterTrigger (other, collider);
        // Returns true whatever the base call returned.
        BattleMap.instance.Trigger (2, ID, soleID, -1);
        return true;
    }

    public override void TriggerExit (CollisionModel other) {
        base.TriggerExit (other);

        BattleMap.instance.Trigger (8, ID, soleID, -1);
    }

    public override void SeaNpcEnterTrigger (SeaNpc other, Collider2D collider) {
        base.SeaNpcEnterTrigger (other, collider);

        // For NPCs, the NPC's soleID is passed instead of the zone's.
        BattleMap.instance.Trigger (9, ID, other.soleID, -1);
    }

    public void CreatMapUI (string path, string name) {
        // Destroys any earlier UI object before loading the new one.
        RemoveMapUI ();
        mapUI = LoadTools.LoadGameObject (path, name, null);
        mapUI.transform.parent = transform;
        mapUI.transform.localPosition = Vector3.zero;
    }

     public void RemoveMapUI () {
         if(mapUI != null){
             GameObject.Destroy(mapUI);
         }
    }
}
