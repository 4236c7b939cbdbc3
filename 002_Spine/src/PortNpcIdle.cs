/*
 * Wanders a Spine NPC inside the box between miniPos and maxPos: each step either walks straight
 * to a random point there at speed, or plays a one-shot stand clip. The end of a walk tween
 * (OnMoveComplete) or of a stand clip (OnIdleFinish) calls RandomBehaviour again. That loop keeps
 * running itself while moveState is Random. IsStop, set by PauseNpc, halts it while the NPC
 * stands, and PlayNpc resumes it.
 */
using Spine.Unity;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(SkeletonAnimation))]
public class PortNpcIdle : MonoBehaviour
{
    public enum PortRoleMoveState
    {
        Random = 0,
        Idle = 1,
    }

    public Vector3 miniPos;
    public Vector3 maxPos;
    public float speed;
    public bool IsStop;

    private SkeletonAnimation skeletonAnim = null;
    /// <summary>
    /// Defaults to Random (0), so the first walk from Start keeps chaining without SetRoleMoveState
    /// being called.
    /// </summary>
    private PortRoleMoveState moveState;
    private Tweener _tween;

    // Use this for initialization
    void Start()
    {
        skeletonAnim = GetComponent<SkeletonAnimation>();
        skeletonAnim.state.Complete += OnIdleFinish;
        StarPath();
    }

    void OnIdleFinish(Spine.TrackEntry trackEntry)
    {
        if (IsStop)
        {
            return;
        }
        // The looping walk clip also raises Complete each cycle but is ignored here; walks end
        // through the tween instead.
        if (trackEntry.Animation.Name.Equals("stand") || trackEntry.Animation.Name.Equals("stand1"))
        {
            RandomBehaviour();
        }
    }

    void SetAnim(string action, bool loop)
    {
        skeletonAnim.state.SetAnimation(0, action, loop);
    }

    public void SetRoleMoveState(PortRoleMoveState state)
    {
        moveState = state;

        switch (state)
        {
            case PortRoleMoveState.Idle:
                {
                    Idle();
                }
                break;
            case PortRoleMoveState.Random:
                {
                    RandomBehaviour();
                }
                break;
        }
    }

    void StarPath()
    {
        Vector3 pos = new Vector3();
        pos.x = Random.Range(miniPos.x, maxPos.x);
        pos.y = Random.Range(miniPos.y, maxPos.y);
        pos.z = Random.Range(miniPos.z, maxPos.z);

        Vector3 dis = pos - transform.position;
        float d = dis.magnitude;
        // Time scales with distance, e.g. 10 units at speed 2 takes 5 seconds; with the linear
        // ease this gives constant speed.
        float duration = d / speed;

        // Mirrors the sprite by x scale to face the direction of travel; this resets any other
        // scale to 1.
        if (dis.x >= 0)
        {
            transform.localScale = Vector3.one;
        }
        else
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        Tween(pos, duration);
        SetAnim("walk", true);
    }

    void KillTween()
    {
        if (_tween != null)
        {
            _tween.Kill(false);
            _tween = null;
        }
    }

    void Tween(Vector3 destination, float duration)
    {
        // Kill(false) stops the old tween without completing it, so its OnComplete does not
        // trigger a second RandomBehaviour.
        KillTween();
        _tween = this.transform.DOMove(destination, duration);
        _tween.SetEase(Ease.Linear);
        _tween.OnComplete(OnMoveComplete);
    }

    void OnMoveComplete()
    {
        RandomBehaviour();
    }

    // random number
    void RandomBehaviour()
    {
        if (moveState != PortRoleMoveState.Random)
        {
            return;
        }
        // Even odds between a new walk and standing still.
        if (Random.value > 0.5)
        {
            StarPath();
        }
        else
        {
            Idle();
        }
    }

    public void Idle()
    {
        KillTween();
        // About 80% plays stand, 20% stand1; both are non-looping, so their Complete restarts the
        // loop.
        if (0.2 < Random.value)
        {
            SetAnim("stand", false);
        }
        else
        {
            SetAnim("stand1", false);
        }
    }

    public void PauseNpc()
    {
        IsStop = true;
        _tween.Pause();
        // The looping stand keeps raising Complete, which OnIdleFinish ignores while IsStop is
        // set.
        SetAnim("stand", true);
    }

    public void PlayNpc()
    {
        IsStop = false;
        if (_tween != null)
        {
            _tween.Play();
            SetAnim("walk", true);
        }
        else
        {
            Idle();
        }
    }
}
