/*
 * Animator state behaviour that keeps the enemy's IsAttacking flag true for the duration of the
 * state and calls ApplyAttackOnPadre at most once per entry, after delayOfPlayerHit seconds in the
 * state.
 */
using UnityEngine;

public class ZombieAttack : StateMachineBehaviour {
    private EnemyBase me;
    private float startTime;
    private bool attackOnPadreCalled;
    public float delayOfPlayerHit = 1.0f;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (me == null) {
            me = animator.gameObject.GetComponent<EnemyBase>();
        }

        me.IsAttacking = true;
        // These are reset on every entry so each pass through the state times and hits anew;
        // startTime holds elapsed seconds.
        startTime = 0;
        attackOnPadreCalled = false;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        startTime += Time.deltaTime;
        if (startTime >= delayOfPlayerHit && attackOnPadreCalled == false) {
            attackOnPadreCalled = true;
            me.ApplyAttackOnPadre();
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        me.IsAttacking = false;
    }
}
