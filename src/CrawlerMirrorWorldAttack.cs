/*
 * Marks the enemy on the animator's object as attacking from state entry until exit.
 */
using UnityEngine;

public class CrawlerMirrorWorldAttack : StateMachineBehaviour
{
	private EnemyBase me;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Cached so that the exit hook clears the flag on the same enemy.
		me = animator.gameObject.GetComponent<EnemyBase>();
		me.IsAttacking = true;
	}
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		me.IsAttacking = false;
	}
}
