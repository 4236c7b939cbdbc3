/*
 * Keeps a Spine wave effect near the sea camera. The wave jumps to a random spot within camWidth
 * by camHeigth of the camera whenever an animation loop completes or the camera drifts out of that
 * box.
 */
using UnityEngine;

public class Wave: MonoBehaviour
{

    private Spine.Unity.SkeletonAnimation anima;
    public float camHeigth = 8;
    public float camWidth = 12;

    private void Start()
    {
        anima = gameObject.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
        anima.state.Complete += AnimaOnComplete;
    }

    private void Update()
    {
        // camWidth and camHeigth are half-extents: with 12, a horizontal gap of more than 12 units
        // triggers a move.
        if (Mathf.Abs(BattleMap.instance.cameraSea.transform.position.x - transform.position.x) > camWidth ||
        Mathf.Abs(BattleMap.instance.cameraSea.transform.position.y - transform.position.y) > camHeigth)
        {
            RandomPos();
        }
    }

    private void AnimaOnComplete(Spine.TrackEntry trackEntry)
    {
        RandomPos();
    }

    private void RandomPos()
    {
        // The float overload includes both ends, so the offset ranges from -camWidth to camWidth.
        var x = Random.Range(-camWidth, camWidth);
        var y = Random.Range(-camHeigth, camHeigth);
        // z is set to 0.
        transform.position =new Vector3(BattleMap.instance.cameraSea.transform.position.x + x, BattleMap.instance.cameraSea.transform.position.y + y, 0);
    }
}
