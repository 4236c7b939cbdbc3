/*
 * Plays "idle" on a crew skeleton as repeated one-shots, then after every eighth idle plays
 * "idle1" or "idle2" with even odds and starts counting again. The static instance points at the
 * most recently awakened component. ResetIdle restarts the cycle from outside.
 */
using UnityEngine;
using Spine.Unity;
using SLua;

[RequireComponent(typeof(SkeletonGraphic))]
[CustomLuaClass]
public class SkeletonGraphicCrewRandomIdle : MonoBehaviour
{
    [DoNotToLua]
    public static SkeletonGraphicCrewRandomIdle instance;

    SkeletonGraphic _skeletonGraphic;
    private int nIdelNum;
    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        _skeletonGraphic = GetComponent<SkeletonGraphic>();
        // Removing the handler before adding it keeps one subscription even if ResetIdle has
        // already subscribed.
        _skeletonGraphic.AnimationState.Complete -= AnimationCompleteHandler;
        _skeletonGraphic.AnimationState.Complete += AnimationCompleteHandler;

        Idle();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void AnimationCompleteHandler(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.Animation.name != "idle")
        {
            // A variant has just finished, so the count restarts and the next variant comes after
            // eight more idles.
            nIdelNum = 0;
            Idle();
        }
        else
        {
            // Trace: Start sets the count to 1 and each completion below 8 replays idle. On the
            // eighth completion the count is 8, so a variant is picked.
            if (nIdelNum < 8)
            {
                Idle();
            }
            else
            {
                float nRate = Random.Range(0f, 1f);
                string aniName = string.Empty;
                if (nRate >= 0.5f)
                {
                    aniName = "idle1";
                }
                else
                {
                    aniName = "idle2";
                }
                _skeletonGraphic.AnimationState.SetAnimation(0, aniName, false);
            }
        }
    }

    void Idle()
    {
        nIdelNum = nIdelNum + 1;
        _skeletonGraphic.AnimationState.SetAnimation(0, "idle", false);
    }
    public void ResetIdle()
    {
        nIdelNum = 0;
        // It fetches the component itself, so it works even if called before Start.
        _skeletonGraphic = GetComponent<SkeletonGraphic>();
        _skeletonGraphic.AnimationState.Complete -= AnimationCompleteHandler;
        _skeletonGraphic.AnimationState.Complete += AnimationCompleteHandler;
        Idle();
    }
}
