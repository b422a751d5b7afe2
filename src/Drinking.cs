/*
 * Blocks movement while drinking runs, and on exit reports whether more than 1.8 seconds passed;
 * for example, an exit 2.0 s after entry passes true.
 */
using UnityEngine;

public class Drinking : StateMachineBehaviour
{
	private float startTime;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		startTime = Time.time;
		Player.Instance.IsMovementBlockingAnimIsRunning = true;
		Player.Instance.DrinkingStart();
	}
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Player.Instance.IsMovementBlockingAnimIsRunning = false;
		Player.Instance.DrinkingEnd(Time.time - startTime > 1.8f);
	}
}
