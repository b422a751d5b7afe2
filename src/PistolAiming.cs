using UnityEngine;

public class PistolAiming : StateMachineBehaviour
{
	//OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// Prepares aiming on entry to the aiming state.
		Player.Instance.ClearForAiming();
	}
}
