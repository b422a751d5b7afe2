using UnityEngine;

public class NormalIdle : StateMachineBehaviour
{
	//OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		Player.Instance.pushHelper1.SetActive(false);
		Player.Instance.pushHelper2.SetActive(false);
		
		Player.Instance.IsBeingDamaged = false;
		// Clears a pending StopAction trigger so it cannot later fire a transition out of idle.
		Player.Instance.ResetAnimatorTrigger ("StopAction");
		// Agent speed is set only when the agent drives movement, not under direct character
		// movement.
		if (!Player.Instance.IsDirectCharacterMovement)
		{
			Player.Instance.SetAgentTargetSpeed(1f);
		}
		Player.Instance.IsMovementBlockingAnimIsRunning = false;
		Player.Instance.IsInIdle = true;
		Player.Instance.IsInNormalIdleLayer = true;
		Player.Instance.IsPushing = false;
	}
	
	//OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// Agent rotation is off while idle and turned back on at exit, again only for agent-driven
		// movement.
		if (!Player.Instance.IsDirectCharacterMovement)
		{
			Player.Instance.GetAgent().updateRotation = false;
		}
    	// Flags are reasserted every frame, so a clear made elsewhere during idle does not last.
    	Player.Instance.IsInIdle = true;
		Player.Instance.IsMovementBlockingAnimIsRunning = false;
	}

    //OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		if (!Player.Instance.IsDirectCharacterMovement)
		{
			Player.Instance.GetAgent().updateRotation = true;
		}
		Player.Instance.IsInIdle = false;
	}
}
