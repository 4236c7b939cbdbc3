/*
 * Chains one-shot Spine clips: whenever a clip completes, plays work about 20% of the time and
 * sleep otherwise, so the chain starts only once some clip on the skeleton completes.
 */
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(SkeletonAnimation))]
public class portBillboard : MonoBehaviour
{
    private SkeletonAnimation skeletonAnim;

    // Use this for initialization
    void Start ()
    {
        skeletonAnim = GetComponent<SkeletonAnimation>();
        skeletonAnim.state.Complete += OnSkeletonAnimFinish;
    }

    // Update is called once per frame
    void Update ()
    {
    }

    void OnSkeletonAnimFinish(Spine.TrackEntry trackEntry)
    {
        RandomBehaviour();
    }

    void RandomBehaviour()
    {
        // random number
        if (Random.value >= 0.8f)
        {
            skeletonAnim.state.SetAnimation(0, "work", false);
        }
        else
        {
            skeletonAnim.state.SetAnimation(0, "sleep", false);
        }
    }
}
