using UnityEngine;

public class FireWithPistol : StateMachineBehaviour
{

	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	// Marks the last hit as ranged, then fires through the controller path or the other input
    	// path.
    	Player.Instance.IsLastWeaponForEnemyHitMelee = false;
    	if (Settings.IsControllerInput)
    	{
			Player.Instance.FireWithPistolControllerInput();
		}
		else
		{
			Player.Instance.FireWithPistol();
		}
	}
}
