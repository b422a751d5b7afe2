using UnityEngine;

public class MeleeAttack : StateMachineBehaviour
{
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	// Movement is blocked and the melee flag set for the whole attack.
    	Player.Instance.DisablePlayerMovement();
    	Player.Instance.SetMeleeAttacking(true);
	}
	
	// OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
	
    // OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	// The hurting collider is turned off on exit so the weapon stops dealing damage once the
    	// state is left, however it ends.
    	Player.Instance.DisableCurrentMeleeWeaponHurtingCollider();
		Player.Instance.EnablePlayerMovement();
		Player.Instance.SetMeleeAttacking(false);
	}
}
