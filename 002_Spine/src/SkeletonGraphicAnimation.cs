/*
 * Plays the listed animations on a UI skeleton one after another, starting each from the previous
 * one's Complete event, and loops the last when lastLoop is set. Once the index passes the end,
 * the handler unsubscribes, so later completions change nothing. An empty list plays nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

[RequireComponent(typeof(SkeletonGraphic))]
public class SkeletonGraphicAnimation : MonoBehaviour
{
    SkeletonGraphic _skeletonGraphic;

    private int _index;
    public List<string> listAnimation;

    public bool lastLoop;

    void Awake()
    {
        _skeletonGraphic = GetComponent<SkeletonGraphic>();
        _skeletonGraphic.AnimationState.Complete += AnimationCompleteHandler;
        _index = -1;
        PlayNext();
    }

    void PlayNext()
    {
        _index++;
        if (_index >= listAnimation.Count)
        {
            _skeletonGraphic.AnimationState.Complete -= AnimationCompleteHandler;
            return;
        }
        Spine.Skin s = _skeletonGraphic.Skeleton.Skin;
        // Only the final entry can loop. With three entries and lastLoop set, entries 0 and 1 play
        // once and entry 2 loops, and its first loop end unsubscribes the handler.
        _skeletonGraphic.AnimationState.SetAnimation(0, listAnimation[_index], lastLoop && _index == listAnimation.Count - 1);
        // 这里是解决一个spine升级bug导致皮肤在播放新的动画之后失效的问题
        _skeletonGraphic.Skeleton.SetSkin(s);
    }

    void AnimationCompleteHandler(Spine.TrackEntry trackEntry)
    {
        PlayNext();
    }
}
