/*
 * On entering any state carrying this behaviour, sets the Animator integer parameter "state" to 2.
 */
using UnityEngine;

public class BuildShipAnimatorBeHaviour : StateMachineBehaviour {
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        animator.SetInteger("state",2);
    }
}
