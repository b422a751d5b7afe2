using UnityEngine;

public class DisableUserControlOnStateStart : StateMachineBehaviour
{
	//OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// Despite the class name, control is disabled when the state exits rather than when it
		// starts.
		GameManager.Instance.DisableUserControl();
	}
}
