/*
 * Keeps the player's walk-stopping flag true from entry to exit of this state, exposing that the
 * stopping animation is playing.
 */
using UnityEngine;

public class WalkStopping : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Player.Instance.IsWalkStoppingAnimIsRunning = true;
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Player.Instance.IsWalkStoppingAnimIsRunning = false;
	}
}
