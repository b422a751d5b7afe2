/*
 * On entry, picks a random value for the named integer parameter. Random.Range with ints excludes
 * the top value, so animTypes 3 gives 0, 1 or 2.
 */
using UnityEngine;

public class RandnomAnimType : StateMachineBehaviour
{
	private EnemyBase me;
	public string parameter;
	public int animTypes;
	
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	me = animator.gameObject.GetComponent<EnemyBase>();
		animator.SetInteger(parameter, Random.Range(0, animTypes));
	}

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
	}
}
