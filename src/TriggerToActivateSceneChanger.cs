/*
 * Forwards player-layer trigger events to a SceneChanger: entering and staying call PlayerEntered
 * and mark the player as close, and exiting calls PlayerLeft and clears that mark.
 */
using UnityEngine;

public class TriggerToActivateSceneChanger : MonoBehaviour
{
    public SceneChanger sceneChanger;

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == LayerHelper.PlayerLayer)
        {
            sceneChanger.PlayerEntered();
            sceneChanger.IsPlayerStandingClose = true;
        }
    }

    void OnTriggerStay(Collider collider)
    {
        if (collider.gameObject.layer == LayerHelper.PlayerLayer)
        {
            // Calling on every stay step lets activation happen once the changer has stopped
            // moving or is no longer blocked.
            sceneChanger.PlayerEntered();
            sceneChanger.IsPlayerStandingClose = true;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.layer == LayerHelper.PlayerLayer)
        {
            sceneChanger.PlayerLeft();
            sceneChanger.IsPlayerStandingClose = false;
        }
    }
}
