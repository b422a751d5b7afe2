/*
 * Drives the weapon model while a rifle or crossbow is being drawn. On entry it starts the
 * matching delayed enable and snaps the weapon to its grabbing-out pose. From 0.4 seconds after
 * entry, each update eases the weapon toward its idle pose. The item in hand is read on every
 * call, so any other item leaves both models untouched.
 */
using UnityEngine;

public class EquipRifleOrCrossbow : StateMachineBehaviour
{
	private float stateStartTime = 0;
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// Entry time, against which OnStateUpdate measures the 0.4 second hold.
		stateStartTime = Time.time;

		if (Player.Instance.ItemInHand == ItemCode.Rifle)
		{
			Player.Instance.EnableRifleWithDelay();
			Player.Instance.rifleObject.transform.localPosition = ItemMiscHelper.RiflePositionWhenGrabbingOut;
            Player.Instance.rifleObject.transform.localRotation = ItemMiscHelper.RifleRotationWhenGrabbingOut;
		}
		else if (Player.Instance.ItemInHand == ItemCode.Crossbow)
		{
			Player.Instance.EnableCrossbowWithDelay();
			Player.Instance.crossbowObject.transform.localPosition = ItemMiscHelper.CrossbowPositionWhenGrabbingOut;
            Player.Instance.crossbowObject.transform.localRotation = ItemMiscHelper.CrossbowRotationWhenGrabbingOut;
		}
	}

	// OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// Holds the grabbing-out pose for the first 0.4 seconds; for example, an entry at 10.0
		// starts easing only after 10.4.
		if (Time.time - stateStartTime > 0.4f)
		{
			if (Player.Instance.ItemInHand == ItemCode.Rifle)
			{
				// A factor of 10 per second moves the weapon that share of the remaining gap each
				// frame, about a sixth at 60 fps, so it slows as it nears idle.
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
