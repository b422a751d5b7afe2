/*
 * Disables the player's coin when the coin-tossing state is exited.
 */
using UnityEngine;

public class TossingCoin : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	Player.Instance.DisableCoin();
    }
}
