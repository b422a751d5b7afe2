/*
 * Hides the player's tentacle object when this animator state is exited.
 */
using UnityEngine;

public class TentaclesOff : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	Player.Instance.tentacleObject.SetActive(false);
    }
}
