/*
 * Raises the player's movement-blocking and using flags for the length of this state, and lowers
 * both on exit.
 */
using UnityEngine;

public class Using : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Player.Instance.IsMovementBlockingAnimIsRunning = true;
		Player.Instance.IsUsingAnimIsRunning = true;
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Player.Instance.IsMovementBlockingAnimIsRunning = false;
		Player.Instance.IsUsingAnimIsRunning = false;
	}
}
