/*
 * UI-skeleton version of the random idle player: it loops idle and, after a random wait checked at
 * idle loop ends, plays one random listed animation before going back to idle. Awake subscribes
 * before OnEnable runs, and each enable restarts idle and the wait.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

[RequireComponent(typeof(SkeletonGraphic))]
public class SkeletonGraphicAnimationRandom : MonoBehaviour
{
    SkeletonGraphic _skeletonGraphic;

    public string idle;

    public List<string> listAnimation;

    private float _nextTime;
    public float delay;

    void Awake()
    {
        _skeletonGraphic = GetComponent<SkeletonGraphic>();
        _skeletonGraphic.AnimationState.Complete += AnimationCompleteHandler;
    }

    void AnimationCompleteHandler(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name != idle)
        {
            Idle();
        }
        else
        {
            if (Time.time > _nextTime)
            {
                // The list needs at least one entry, because Random.Range(int, int) never returns
                // Count.
                _skeletonGraphic.AnimationState.SetAnimation(0, listAnimation[Random.Range(0, listAnimation.Count)], false);
            }
        }
    }

    void Idle()
    {
        _skeletonGraphic.AnimationState.SetAnimation(0, idle, true);
        // The wait falls between 60% and 100% of delay, so delay = 10 gives 6 to 10 seconds.
        _nextTime = Time.time + Random.Range(delay * 0.6f, delay);
    }

    private void OnEnable()
    {
        Idle();
    }
}
