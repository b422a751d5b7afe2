using UnityEngine;

public class PushStart : StateMachineBehaviour
{
	private float startTime;
	
	//OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	// Entry time, used for the delay before the push helper activates.
    	startTime = Time.time;
		Player.Instance.DisablePlayerMovement();
		Player.Instance.IsMovementBlockingAnimIsRunning = true;
		Player.Instance.IsPushing = true;
		// Vibration calls are made only when the vibration component is enabled, both at start and
		// at end.
		if (Player.Instance.GetControllerVibration.enabled)
		{
			Player.Instance.GetControllerVibration.PushStarted();
		}
	}
	
	// OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// After 0.3 seconds the helper is activated again every frame until the state exits.
		if (Time.time - startTime > 0.3f)
		{
			Player.Instance.ActivatePushHelper();
		}
	}
	
	// OnStateExit is called before OnStateExit is called on any state inside this state machine
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Destination is set to the current position so the agent does not resume an old target
		// when movement returns.
		Player.Instance.SetAgentDestinationPos(Player.Instance.transform.position);
		Player.Instance.EnablePlayerMovement();
		Player.Instance.IsMovementBlockingAnimIsRunning = false;
		Player.Instance.IsPushing = false;
		if (Player.Instance.GetControllerVibration.enabled)
		{
			Player.Instance.GetControllerVibration.PushEnded();
		}
	}
}
