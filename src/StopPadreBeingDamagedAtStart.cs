using UnityEngine;

public class StopPadreBeingDamagedAtStart : StateMachineBehaviour
{
	//OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// Clears the damaged flag as soon as the state begins.
		Player.Instance.IsBeingDamaged = false;
	}
}
