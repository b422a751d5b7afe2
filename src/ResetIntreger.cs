/*
 * On entering the state, writes the configured integer into the named animator parameter, which
 * resets it to a known value.
 */
using UnityEngine;

public class ResetIntreger : StateMachineBehaviour
{
	public string parameter;
	public int setIntTo;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		animator.SetInteger(parameter, setIntTo);
	}

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
	}
}
