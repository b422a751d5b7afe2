/*
 * Trigger volume that, when a player-layer collider enters, stores the target scene's start
 * position and Y rotation and asks the player to navigate there.
 */
using UnityEngine;

public class SceneChangeTrigger : MonoBehaviour
{
    public string targetScene;
    public Vector3 playerStartPosition;
    public float playerStartRotation;

    bool fired;

    void Awake()
    {
        // EnableTrigger is called by name 2 seconds after Awake to turn the collider on.
        Invoke("EnableTrigger", 2);
    }

    void EnableTrigger()
    {
        GetComponent<Collider>().enabled = true;
    }

    void OnTriggerEnter(Collider collider)
    {
        if ((fired == false) && (collider.gameObject.layer == LayerMask.NameToLayer("Player")))
        {
            PersistentStateHelper.TargetScenePlayerStartPosition = playerStartPosition;
            PersistentStateHelper.TargetScenePlayerStartYRotation = playerStartRotation;
            // Set before navigating, so later enter events on this instance are ignored.
            fired = true;
            Player.Instance.NavigateToScene(targetScene);
        }
    }
}
