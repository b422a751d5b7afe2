/*
 * Attached to a sub-state machine: it fetches the EnemyBase on entry and calls
 * ReactionToPadreDefenseEnded when the animator leaves that sub-state machine.
 */
using UnityEngine;

public class ZombiePadreDefenseReaction : StateMachineBehaviour {
    private EnemyBase me;

    override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash) {
        me = animator.gameObject.GetComponent<EnemyBase>();
    }

    override public void OnStateMachineExit(Animator animator, int stateMachinePathHash) {
        me.ReactionToPadreDefenseEnded();
    }
}
