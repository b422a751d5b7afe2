using UnityEngine;

/// <summary>
/// Attached to the push-end state; both callbacks are empty, so entering or leaving it changes
/// nothing.
/// </summary>
public class PushEnd : StateMachineBehaviour
{
	
	//OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
	}
	
	// OnStateExit is called before OnStateExit is called on any state inside this state machine
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
