using UnityEngine;

public class DisableHandItems : StateMachineBehaviour
{
	//OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	// Hand objects are reset and both push helpers turned off as soon as the state begins.
    	Player.Instance.SetHandObjects ();
		Player.Instance.pushHelper1.SetActive (false);
		Player.Instance.pushHelper2.SetActive (false);
	}
}
