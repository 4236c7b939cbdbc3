/*
 * Turns off the whole Animator when any state carrying this behaviour is exited.
 */
using UnityEngine;


public class AnimatorCompleteDisenabled : StateMachineBehaviour {
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        animator.enabled = false;
    }
}
