/*
 * Shows the player's hand mirror for the crawler attack while this state runs, and hides it again
 * on exit.
 */
using UnityEngine;

public class CrawlerMirrorAttack : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Player.Instance.UseHandMirrorForCrawlerAttacking();
	}
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Player.Instance.DisableHandMirror();
	}
}
