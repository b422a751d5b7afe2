using UnityEngine;

/// <summary>
/// Entering this state does nothing; the hook is empty.
/// </summary>
public class SpawnTentacles : StateMachineBehaviour
{
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
