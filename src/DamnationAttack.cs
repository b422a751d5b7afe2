/*
 * Flags the enemy as attacking for the span of this state and calls ApplyAttackOnPadreWithDelay
 * with a 0.5 second delay on entry.
 */
using UnityEngine;

public class DamnationAttack : StateMachineBehaviour
{
	private EnemyBase me;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		me = animator.gameObject.GetComponent<EnemyBase>();
		me.IsAttacking = true;
		me.ApplyAttackOnPadreWithDelay(0.5f);
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		me.IsAttacking = false;
	}
}
