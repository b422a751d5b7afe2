using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trigger zone that runs the actions the rooms add to it when the player enters, stays in or
/// leaves it. Only colliders on the player layer count. A detector its room has switched off runs
/// none, although the engine still sends it the trigger messages.
/// </summary>
public class PlayerDetectorCollider : MonoBehaviour
{
    // The lists exist before any Awake, so rooms can add actions from their own Awake or Start.
    private List<Action> actionsWhenPlayerEnters = new List<Action>();
    private List<Action> actionsWhenPlayerEntersOrStays = new List<Action>();
    private List<Action> actionsWhenPlayerStays = new List<Action>();
    private List<Action> actionsWhenPlayerExits = new List<Action>();

    private Collider detectorCollider;
    public Collider DetectorCollider
    {
        get
        {
            if (detectorCollider == null)
            {
                detectorCollider = GetComponent<Collider>();
            }
            return detectorCollider;
        }
    }

    public void AddActionForPlayerEnters(Action a)
    {
        actionsWhenPlayerEnters.Add(a);
    }

    public void AddActionForPlayerEntersOrStays(Action a)
    {
        actionsWhenPlayerEntersOrStays.Add(a);
    }

    public void AddActionForPlayerStays(Action a)
    {
        actionsWhenPlayerStays.Add(a);
    }

    public void AddActionForPlayerExit(Action a)
    {
        actionsWhenPlayerExits.Add(a);
    }

    void OnTriggerEnter(Collider collider)
    {
        if (enabled && collider.gameObject.layer == LayerHelper.PlayerLayer)
        {
            RunActions(actionsWhenPlayerEnters);
            RunActions(actionsWhenPlayerEntersOrStays);
        }
    }

    void OnTriggerStay(Collider collider)
    {
        if (enabled && collider.gameObject.layer == LayerHelper.PlayerLayer)
        {
            RunActions(actionsWhenPlayerStays);
            RunActions(actionsWhenPlayerEntersOrStays);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (enabled && collider.gameObject.layer == LayerHelper.PlayerLayer)
        {
            RunActions(actionsWhenPlayerExits);
        }
    }

    private void RunActions(List<Action> actions)
    {
        // A copy, because an action may add another one to the same list.
        foreach (Action a in actions.ToArray())
        {
            a();
        }
    }
}
