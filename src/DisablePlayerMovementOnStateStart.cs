/*
 * Turns off player movement as soon as this animator state is entered.
 */
using UnityEngine;

public class DisablePlayerMovementOnStateStart : StateMachineBehaviour {

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Player.Instance.DisablePlayerMovement();
	}
}
