using UnityEngine;

public class PistolIdle : StateMachineBehaviour
{
	//OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// Entering pistol idle ends any equip or blocking animation and marks this as outside the
		// normal idle layer.
		Player.Instance.SetStand();
		Player.Instance.ClearForAiming();
		Player.Instance.IsInIdle = true;
		Player.Instance.SetAgentTargetSpeed(1f);
		Player.Instance.IsMovementBlockingAnimIsRunning = false;
		Player.Instance.IsEquippingWeapon = false;
		Player.Instance.IsInNormalIdleLayer = false;
	}
	
	//OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	// Reasserted every frame so the idle flags hold for the whole state; IsInIdle is cleared
    	// only on exit.
    	Player.Instance.IsInIdle = true;
		Player.Instance.IsMovementBlockingAnimIsRunning = false;
		Player.Instance.IsEquippingWeapon = false;
	}

    //OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		Player.Instance.IsInIdle = false;
	}
}
