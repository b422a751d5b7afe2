using UnityEngine;

public class SwitchingToNormal : StateMachineBehaviour
{
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// Start and finish calls bracket the normal-mode transition animation, with the finish
		// running on exit.
		Player.Instance.SwitchingToNormalModeStarted();
	}
	
	// OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	Player.Instance.SwitchingToNormalModeFinished();
    }
}
