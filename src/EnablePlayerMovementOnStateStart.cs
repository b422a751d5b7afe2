/*
 * Turns player movement back on as soon as this animator state is entered.
 */
using UnityEngine;

public class EnablePlayerMovementOnStateStart : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Player.Instance.EnablePlayerMovement();
	}
}
