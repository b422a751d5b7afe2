/*
 * On entering this animator state, clears the Zombie's IsRunning flag and calls
 * RestRunAttackChance; leaving the state does nothing.
 */
using UnityEngine;

public class ZombieStopRunAttack : StateMachineBehaviour {
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.gameObject.GetComponent<Zombie>().IsRunning = false;
        animator.gameObject.GetComponent<Zombie>().RestRunAttackChance();
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    }
}
