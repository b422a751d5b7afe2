using UnityEngine;

public class FireWithRifleOrCrossbow : StateMachineBehaviour
{

	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	// Marks the last hit as ranged before firing.
    	Player.Instance.IsLastWeaponForEnemyHitMelee = false;
    	// Fires only for a rifle or crossbow in hand, choosing the controller or other input
    	// variant; any other item fires nothing, and FireWithRifle only ends the shot.
    	if (Player.Instance.ItemInHand == ItemCode.Rifle)
    	{
    		if (Settings.IsControllerInput)
    		{
				Player.Instance.FireWithRifleControllerInput();
			}
			else
			{
				Player.Instance.FireWithRifle();
			}
		}
    	else if (Player.Instance.ItemInHand == ItemCode.Crossbow)
    	{
    		if (Settings.IsControllerInput)
    		{
				Player.Instance.FireWithCrossbowControllerInput();
			}
			else
			{
				Player.Instance.FireWithCrossbow();
			}
		}
		else
		{
			Player.Instance.FireWithRifle();
		}
	}
}
