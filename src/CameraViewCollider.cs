/*
 * Snaps the camera to a fixed view whenever an object on the player layer is inside this trigger.
 * Entering also runs every registered action, once per entry, while staying only keeps holding the
 * camera in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraViewCollider : MonoBehaviour
{
    public GameObject gameCamera;
    public Transform camTransform;

    private List<Action> actionsToRunWhenActivated;
	
	void Awake ()
    {
        // Created in Awake, so AddActionToRunWhenActivated works only after Awake has run.
        actionsToRunWhenActivated = new List<Action>();
	}

    public void AddActionToRunWhenActivated(Action a)
    {
        actionsToRunWhenActivated.Add(a);
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == LayerHelper.PlayerLayer)
        {
            gameCamera.transform.position = camTransform.position;
            gameCamera.transform.rotation = camTransform.rotation;

            foreach (Action a in actionsToRunWhenActivated)
            {
                a();
            }
        }
    }

    /// <summary>
    /// Pins the camera every physics step while the player stays inside, overriding anything else
    /// that moves it.
    /// </summary>
    void OnTriggerStay(Collider collider)
    {
        if (collider.gameObject.layer == LayerHelper.PlayerLayer)
        {
            gameCamera.transform.position = camTransform.position;
            gameCamera.transform.rotation = camTransform.rotation;
        }
    }

}
