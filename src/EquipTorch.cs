using UnityEngine;

public class EquipTorch : StateMachineBehaviour
{
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// The torch is shown with a delay, movement is blocked until exit, and both push helpers
		// are turned off.
		Player.Instance.EnableTorchWithDelay();
		Player.Instance.DisablePlayerMovement();
		
		Player.Instance.pushHelper1.SetActive (false);
		Player.Instance.pushHelper2.SetActive (false);
	}
	
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		Player.Instance.EnablePlayerMovement();
	}
}
