using UnityEngine;

public class EnemyHit : StateMachineBehaviour
{
	//OnStateExit is called before OnStateExit is called on any state inside this state machine
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The enemy's damaged state ends when the hit state exits.
        animator.gameObject.GetComponent<EnemyBase>().BeingDamageEnded();
	}
}
