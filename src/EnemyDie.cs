using UnityEngine;

public class EnemyDie : StateMachineBehaviour
{
	//OnStateEnter is called when entering a state.
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Disappearance is delayed by the clip length so the death animation plays out first.
		animator.gameObject.GetComponent<EnemyBase>().DisappearWithDelay(stateInfo.length);
	}
	
	// OnStateExit is called when exiting a state.
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
