using UnityEngine;

public class SwitchingToDemon : StateMachineBehaviour
{
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	// Start and finish calls bracket the demon transition animation, with the finish running
    	// on exit.
    	Player.Instance.SwitchingToDemonModeStarted();
	}
	
    // OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	Player.Instance.SwitchingToDemonModeFinished();
    }
}
