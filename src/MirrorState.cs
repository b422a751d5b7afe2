/*
 * Animator state hook whose entry handler performs no action.
 */
using UnityEngine;

public class MirrorState : StateMachineBehaviour
{
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
