/*
 * Each update of the climbing state empties the player's hands and hides both push helpers; on
 * exit the hand objects are set again.
 */
using UnityEngine;

public class Climbing : StateMachineBehaviour
{

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Player.Instance.UseNoneInHand ();
		Player.Instance.pushHelper1.SetActive (false);
		Player.Instance.pushHelper2.SetActive (false);
	}

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Player.Instance.SetHandObjects ();
	}
}
