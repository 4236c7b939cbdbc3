/*
 * Harbour trigger. On ship entry it shows its effect and reports code 14 with 2 if activated or 1
 * if not. Once activated, it registers with FOWSystem as a fog-of-war revealer of radius viewSize.
 */
using UnityEngine;

public class Haven : CollisionModel, IFOWRevealer {
    public GameObject effect;
    public bool activate;
    public float viewSize = 0.5f;

    public override void Start () {
        base.Start ();
        if (activate) {
            Activate ();
        }
    }

    public override void Init () {
        base.Init ();
        transform.position = position;
    }

    public override bool ShipEnterTrigger (PlayerShip other, Collider2D collider) {
        base.ShipEnterTrigger (other, collider);
        if (activate) {
            BattleMap.instance.Trigger (14, ID, soleID, 2);
        } else {
            BattleMap.instance.Trigger (14, ID, soleID, 1);
        }
        effect.SetActive (true);
        return true;
    }
    public void SetHavenStage () {
        effect.SetActive (true);
        activate = true;
        Activate ();
    }
    public void Activate () {
        FOWSystem.AddRevealer (this);
    }

    #region IFOWRevealer
    public bool IsValid () {
        return true;
    }

    public Vector3 GetPosition () {
        Vector3 p = transform.position;
        // Maps the 2D x/y position onto the fog system's x/z plane, so (3,5,0) becomes (3,0,5).
        p.z = p.y;
        p.y = 0;
        return p;
    }

    public float GetRadius () {
        return viewSize;
    }
    #endregion

    public override void Update () {
        base.Update ();
    }

    public void Update (int deltaMS) {

    }

    public void Release () {}
}
