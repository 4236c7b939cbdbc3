/*
 * Moves the object from p1 to p2 over dua seconds, adding a parabolic height to a straight lerp.
 * When it lands it spawns the hit prefab at its position under _rootHit and destroys itself.
 * SetData must run first, because it records the start time and endpoints that each Update reads.
 */
using UnityEngine;

public class FightAttacker : MonoBehaviour
{
    private float dua = 1f;
    private Vector3 p1;
    private Vector3 p2;
    private float startTime;

    private float _a, _b;

    private bool hasLanded;

    private GameObject _prefabHit;
    private Transform _rootHit;

    // Update is called once per frame
    void Update()
    {
        if (hasLanded)
        {
            GameObject go= GameObject.Instantiate(_prefabHit, _rootHit);
            go.transform.position = transform.position;

            GameObject.Destroy(gameObject);
            return;
        }
        // Peak height h is 2·dua. The offset is 0 at dt = 0 and at dt = dua, and h halfway.
        // Example with dua = 1: h = 2, _a = -8, _b = 8, so dt = 0.5 gives -2 + 4 = 2.
        float h = 4 * dua / 2;
        _a = -4 * h / (dua * dua);
        _b = (4 * h) / (dua);

        float dt = (Time.time - startTime);
        transform.position = Vector3.Lerp(p1, p2, dt / dua) + new Vector3(0, _a * dt * dt + _b * dt, 0);
        if (dt > dua)
        {
            // The spawn happens on the next frame, at the position set just above.
            hasLanded = true;
        }
    }

    public void SetData(Vector3 p1, Vector3 p2,GameObject prefabHit,Transform rootHit)
    {
        startTime = Time.time;
        this.p1 = p1;
        this.p2 = p2;
        this._prefabHit = prefabHit;
        this._rootHit = rootHit;
    }
}
