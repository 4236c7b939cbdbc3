/*
 * Base for map objects that react to ships and NPCs. TriggerEnter, TriggerStay and TriggerExit
 * track hitBoat and pass the other GameObject to optional events. The ship-specific overloads
 * route to them, and subclasses override them to report to the map. Start gives the object a
 * generated soleID if it has none and applies the hide flag.
 */
using System;
using UnityEngine;

public class CollisionModel : BaseGameEntity {
    public string ID;
    public string modelName;
    public Vector3 position;
    public bool hitBoat;
    public bool hide;
    public bool stage;
    public bool death;
    public event Action<GameObject> OnTriggerEnter;
    public event Action<GameObject> OnTriggerStay;
    public event Action<GameObject> OnTriggerExit;
    public virtual void Start () {
        // Only an exactly empty soleID is replaced.
        if (soleID == string.Empty) {
            soleID = GetOID ();
        }
        gameObject.SetActive(!hide);
        curryTime = Time.time;
    }
    public virtual void Update () {
        if(Time.time - curryTime > 0.5f){
            curryTime = Time.time;
        }
    }

    string GetOID () {
        // Multiplies each GUID byte plus one, wrapping on overflow in the default unchecked
        // context, then subtracts the current ticks. A negative result prints as its
        // two's-complement hex.
        long i = 1;
        foreach (byte b in Guid.NewGuid().ToByteArray())
        i *= (b + 1);        
        return string.Format ("{0:x}", i - DateTime.Now.Ticks);
    }

    public virtual void Visibility () {}

    public virtual void Init () {
        gameObject.SetActive(!hide);
        stage = false;
    }

    public virtual void Reset () {

    }

    public virtual void Hide () {
    }

    public virtual void SwCollisionModel (bool stage) {
        // Passing true shows the object and clears hide; passing false does the reverse.
        hide = !stage;
        gameObject.SetActive (stage);
    }

    public virtual bool TriggerEnter (CollisionModel other) {
        // hitBoat is set even with no handler; the method returns true only when an OnTriggerEnter
        // handler is subscribed.
        hitBoat = true;
        if (OnTriggerEnter != null) {
            OnTriggerEnter (other.gameObject);
            return true;
        }
        return false;
    }

    public virtual void TriggerStay (CollisionModel other) {
        if (OnTriggerStay != null) {
            OnTriggerStay (other.gameObject);
        }
    }

    public virtual void TriggerExit (CollisionModel other) {
        if (OnTriggerExit != null) {
            OnTriggerExit (other.gameObject);
        }
        // Cleared after the handlers have run.
        hitBoat = false;
    }

    public virtual bool ShipEnterTrigger (PlayerPvpShip other, Collider2D collider) {
        return TriggerEnter(other);
    }

    public virtual bool ShipEnterTrigger (PlayerShip other, Collider2D collider) {
        return TriggerEnter (other);
    }

    public virtual void ShipStayTrigger (PlayerShip other, Collider2D collider) {
        TriggerStay (other);
    }

    public virtual void SeaNpcEnterTrigger (SeaNpc other, Collider2D collider) {

    }

    public virtual void ShipExitTrigger (PlayerShip other, Collider2D collider) {
        TriggerExit (other);
    }

    private float curryTime;
    public virtual void Death (bool beKilled = true) {

    }
}
