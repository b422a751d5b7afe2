/*
 * Places whichever of the rifle or crossbow models is in hand, according to which of four named
 * states is running. The idle, walk and down-to-aim states snap the weapon to their fixed pose on
 * entry. The aim-to-down state instead eases it back to the idle pose on every update. Only one
 * model is touched per call, and any other item or state name changes nothing.
 */
using UnityEngine;

public class SetRiflePosAndRot : StateMachineBehaviour
{
	private float stateStartTime = 0;

	//OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	// Each branch matches one state name, so this single behaviour can be attached to several
    	// states and act differently in each.
    	if (stateInfo.IsName("IdleRifle"))
    	{
    		if (Player.Instance.ItemInHand == ItemCode.Rifle)
    		{
				Player.Instance.rifleObject.transform.localPosition = ItemMiscHelper.RiflePositionWhenIdle;
        		Player.Instance.rifleObject.transform.localRotation = ItemMiscHelper.RifleRotationWhenIdle;
			}
		    else if (Player.Instance.ItemInHand == ItemCode.Crossbow)
		    {
				Player.Instance.crossbowObject.transform.localPosition = ItemMiscHelper.CrossbowPositionWhenIdle;
				Player.Instance.crossbowObject.transform.localRotation = ItemMiscHelper.CrossbowRotationWhenIdle;
			}
		}
    	else if (stateInfo.IsName("WalkRifle"))
    	{
    		if (Player.Instance.ItemInHand == ItemCode.Rifle)
    		{
				Player.Instance.rifleObject.transform.localPosition = ItemMiscHelper.RiflePositionWhenWalk;
				Player.Instance.rifleObject.transform.localRotation = ItemMiscHelper.RifleRotationWhenWalk;
			}
    		else if (Player.Instance.ItemInHand == ItemCode.Crossbow)
    		{
				Player.Instance.crossbowObject.transform.localPosition = ItemMiscHelper.CrossbowPositionWhenWalk;
				Player.Instance.crossbowObject.transform.localRotation = ItemMiscHelper.CrossbowRotationWhenWalk;
			}
		}
    	else if (stateInfo.IsName("rifle_down_to_aim"))
    	{
    		if (Player.Instance.ItemInHand == ItemCode.Rifle)
    		{
				Player.Instance.rifleObject.transform.localPosition = ItemMiscHelper.RiflePositionWhenAim;
		    	Player.Instance.rifleObject.transform.localRotation = ItemMiscHelper.RifleRotationWhenAim;
		    }
    		else if (Player.Instance.ItemInHand == ItemCode.Crossbow)
    		{
				Player.Instance.crossbowObject.transform.localPosition = ItemMiscHelper.CrossbowPositionWhenAim;
		    	Player.Instance.crossbowObject.transform.localRotation = ItemMiscHelper.CrossbowRotationWhenAim;
		    }
		}
    	else if (stateInfo.IsName("rifle_aim_to_down"))
    	{
    		// Aim-to-down sets no pose on entry; the weapon starts from wherever aiming left it
    		// and is eased in OnStateUpdate.
    		stateStartTime = Time.time;
		}
	}

	//OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	// Runs every frame for the whole state, so the weapon keeps converging toward idle instead
    	// of snapping; if the state ends early, the weapon stays part way.
    	if (stateInfo.IsName("rifle_aim_to_down"))
    	{
    		if (Player.Instance.ItemInHand == ItemCode.Rifle)
    		{
				// The factor 10 times deltaTime closes that share of the remaining gap per frame,
				// for example a fifth of it at 50 fps; above 1, the lerp clamps and the weapon
				// lands exactly on idle.
				Player.Instance.rifleObject.transform.localPosition = Vector3.Lerp(Player.Instance.rifleObject.transform.localPosition, ItemMiscHelper.RiflePositionWhenIdle, 10f * Time.deltaTime);
				Player.Instance.rifleObject.transform.localRotation = Quaternion.Lerp(Player.Instance.rifleObject.transform.localRotation, ItemMiscHelper.RifleRotationWhenIdle, 10f * Time.deltaTime);
			}
    		else if (Player.Instance.ItemInHand == ItemCode.Crossbow)
    		{
				Player.Instance.crossbowObject.transform.localPosition = Vector3.Lerp(Player.Instance.crossbowObject.transform.localPosition, ItemMiscHelper.CrossbowPositionWhenIdle, 10f * Time.deltaTime);
				Player.Instance.crossbowObject.transform.localRotation = Quaternion.Lerp(Player.Instance.crossbowObject.transform.localRotation, ItemMiscHelper.CrossbowRotationWhenIdle, 10f * Time.deltaTime);
			}
		}
	}
}
