/*
 * Destroys its GameObject once more than time seconds have passed since Start, checked every
 * frame.
 */
using UnityEngine;


public class DelayDestroyComponent : MonoBehaviour {

    public float time;
    void Start () {

        startTime = Time.time;
    }

    float startTime;
    void Update () {
        
        if(Time.time - startTime > time)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
