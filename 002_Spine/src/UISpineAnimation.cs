/*
 * Each time an animation completes on the UI skeleton, it starts another one-shot: "animation01"
 * with 20% odds, otherwise "animation00". Each play completes in turn, so the chain keeps going.
 */
using UnityEngine;
using Spine.Unity;

[RequireComponent(typeof(SkeletonGraphic))]
public class UISpineAnimation : MonoBehaviour
{
    SkeletonGraphic skeletonAnim;
    // Start is called before the first frame update
    void Start()
    {
        skeletonAnim = GetComponent<SkeletonGraphic>();
        skeletonAnim.AnimationState.Complete += OnSkeletonAnimFinish;
    }

    void OnSkeletonAnimFinish(Spine.TrackEntry trackEntry)
    {
        // Random.value lies between 0 and 1, so values of 0.8 and above, about one in five, take
        // the rarer branch.
        if (Random.value >= 0.8f)
        {
            skeletonAnim.AnimationState.SetAnimation(0, "animation01", false);
        }
        else
        {
            skeletonAnim.AnimationState.SetAnimation(0, "animation00", false);
        }
    }
}
