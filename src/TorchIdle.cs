using UnityEngine;

public class TorchIdle : StateMachineBehaviour
{
	//OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	// Like normal idle, this clears StopAction and the damaged flag, but marks torch idle as
    	// outside the normal idle layer.
    	Player.Instance.ResetAnimatorTrigger ("StopAction");
    	Player.Instance.IsBeingDamaged = false;
		Player.Instance.IsInIdle = true;
		Player.Instance.IsMovementBlockingAnimIsRunning = false;
		Player.Instance.IsInNormalIdleLayer = false;
	}
	
	//OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	// Reasserted every frame; IsInIdle is cleared only on exit.
    	Player.Instance.IsInIdle = true;
		Player.Instance.IsMovementBlockingAnimIsRunning = false;
	}

    //OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		Player.Instance.IsInIdle = false;
	}
}
