/*
 * Positions the torch model by state name. Entering the equip state snaps it to its grabbing-out
 * pose, and each update in the torch idle or walk-with-torch state eases it toward that state's
 * pose.
 */
using UnityEngine;

public class SetTorchPosAndRot : StateMachineBehaviour
{
	//OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	// Only the equip state gets an entry pose; the other states rely on the easing in
    	// OnStateUpdate.
    	if (stateInfo.IsName("Unarmed_Equip_Torch_01"))
    	{
    		Player.Instance.torchObject.transform.localPosition = ItemMiscHelper.TorchPositionWhenGrabbingOut;
			Player.Instance.torchObject.transform.localRotation = ItemMiscHelper.TorchRotationWhenGrabbingOut;
		}
	}

	//OnStateUpdate is called before OnStateUpdate is called on any state inside this state machine
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    	if (stateInfo.IsName("_TorchIdle_1"))
    	{
    		// Easing instead of snapping moves the torch smoothly out of its previous pose; 10
    		// times deltaTime closes about a sixth of the gap per frame at 60 fps.
    		Player.Instance.torchObject.transform.localPosition = Vector3.Lerp(Player.Instance.torchObject.transform.localPosition, ItemMiscHelper.TorchPositionWhenIdle, 10f * Time.deltaTime);
			Player.Instance.torchObject.transform.localRotation = Quaternion.Lerp(Player.Instance.torchObject.transform.localRotation, ItemMiscHelper.TorchRotationWhenIdle, 10f * Time.deltaTime);
		}
    	else if (stateInfo.IsName("WalkWithTorch"))
    	{
    		Player.Instance.torchObject.transform.localPosition = Vector3.Lerp(Player.Instance.torchObject.transform.localPosition, ItemMiscHelper.TorchPositionWhenWalk, 10f * Time.deltaTime);
			Player.Instance.torchObject.transform.localRotation = Quaternion.Lerp(Player.Instance.torchObject.transform.localRotation, ItemMiscHelper.TorchRotationWhenWalk, 10f * Time.deltaTime);
		}
	}
}
