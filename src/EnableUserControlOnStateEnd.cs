using UnityEngine;

public class EnableUserControlOnStateEnd : StateMachineBehaviour
{
	//OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// User control comes back only once this state exits.
		GameManager.Instance.EnableUserControl();
	}
}
