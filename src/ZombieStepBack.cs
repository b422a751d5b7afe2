/*
 * Sets the Zombie's ForcedToStopAgent and IsSteppingBack flags to true on entering this animator
 * state and back to false on leaving it, so both flags span the state's duration.
 */
using UnityEngine;

public class ZombieStepBack : StateMachineBehaviour {
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.gameObject.GetComponent<Zombie>().ForcedToStopAgent = true;
        animator.gameObject.GetComponent<Zombie>().IsSteppingBack = true;
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.gameObject.GetComponent<Zombie>().ForcedToStopAgent = false;
        animator.gameObject.GetComponent<Zombie>().IsSteppingBack = false;
    }
}
