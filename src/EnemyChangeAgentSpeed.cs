/*
 * Swaps the enemy's NavMeshAgent speed for the configured value while this state runs.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyChangeAgentSpeed : StateMachineBehaviour
{
	public float speed;
	/// <summary>
	/// Saved on entry and restored on exit, so the agent returns to whatever speed it had before.
	/// </summary>
	private float initSpeed;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	initSpeed = animator.gameObject.GetComponent<NavMeshAgent>().speed;
    	animator.gameObject.GetComponent<NavMeshAgent>().speed = speed;
	}
	
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		animator.gameObject.GetComponent<NavMeshAgent>().speed = initSpeed;
	}
}
