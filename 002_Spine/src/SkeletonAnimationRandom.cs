/*
 * Keeps a Spine skeleton looping idle and, once a random wait has passed, plays one random listed
 * animation once, then returns to idle when it completes. The wait is checked only when an idle
 * loop completes, so the switch comes at the first loop end after it.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

[RequireComponent(typeof(SkeletonAnimation))]
public class SkeletonAnimationRandom : MonoBehaviour
{
    SkeletonAnimation _skeleton;

    public string idle;

    public List<string> listAnimation;

    private float _nextTime;
    public float delay;

    void Start()
    {
        _skeleton = GetComponent<SkeletonAnimation>();
        _skeleton.AnimationState.Complete += AnimationCompleteHandler;
        Idle();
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
                // The list needs at least one entry, because Random.Range(int, int) excludes Count
                // from the index it picks.
                _skeleton.AnimationState.SetAnimation(0, listAnimation[Random.Range(0, listAnimation.Count)], false);
            }
        }
    }

    void Idle()
    {
        _skeleton.AnimationState.SetAnimation(0, idle, true);
        // For example, delay = 5 gives a wait between 3 and 5 seconds.
        _nextTime = Time.time + Random.Range(delay * 0.6f, delay);
    }
}
