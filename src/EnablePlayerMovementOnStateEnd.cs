using UnityEngine;

public class EnablePlayerMovementOnStateEnd : StateMachineBehaviour
{
	//OnStateExit is called before OnStateExit is called on any state inside this state machine
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Movement is restored when the state exits, pairing with hooks that block it on enter.
		Player.Instance.EnablePlayerMovement();
	}
}
