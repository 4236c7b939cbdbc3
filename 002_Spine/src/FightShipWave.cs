/*
 * Each frame keeps local x and z and sets y to the wave height there.
 */
using UnityEngine;

public class FightShipWave : MonoBehaviour {

    public void Update()
    {
        Vector3 v1 = transform.localPosition;
        transform.localPosition = new Vector3(v1.x, FightDirectionalWave.GetHeight(v1), v1.z);
    }
}
