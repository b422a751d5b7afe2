/*
 * Caches the object's Zombie component on the first entry, then on every entry to the state calls
 * EnterIntoIdleState and then BeingDamageEnded.
 */
using UnityEngine;

public class ZombieIdle : StateMachineBehaviour {
    private Zombie me;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (me == null) {
            me = animator.gameObject.GetComponent<Zombie>();
        }
        me.EnterIntoIdleState();
        me.BeingDamageEnded();
    }
}
