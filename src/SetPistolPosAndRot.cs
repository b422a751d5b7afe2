/*
 * Snaps the pistol model to a fixed local pose chosen by the name of the state being entered.
 * Holster and idle states get the idle pose, and the aiming state gets the aim pose. Any other
 * state name leaves the pistol as it is.
 */
using UnityEngine;

public class SetPistolPosAndRot : StateMachineBehaviour
{
	//OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	if (stateInfo.IsName("_Pistol_Holster") || stateInfo.IsName("_Pistol_Idle"))
    	{
			Player.Instance.pistolObject.transform.localPosition = ItemMiscHelper.PistolPositionWhenIdle;
			Player.Instance.pistolObject.transform.localRotation = ItemMiscHelper.PistolRotationWhenIdle;
		}
		else if (stateInfo.IsName("_Pistol_Aiming"))
		{
			Player.Instance.pistolObject.transform.localPosition = ItemMiscHelper.PistolPositionWhenAim;
			Player.Instance.pistolObject.transform.localRotation = ItemMiscHelper.PistolRotationWhenAim;
		}
	}
}
