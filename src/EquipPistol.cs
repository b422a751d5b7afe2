using UnityEngine;

public class EquipPistol : StateMachineBehaviour
{
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// The pistol appears after half a second; movement is blocked on enter and restored on
		// exit.
		Player.Instance.EnablePistolWithDelay(0.5f);
		Player.Instance.DisablePlayerMovement ();
	}
	
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		Player.Instance.EnablePlayerMovement ();
    }
}
