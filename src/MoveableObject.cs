/*
 * Keeps the object's position and rotation in GameState under its ObjectID. Unlike
 * PassivePersistentObject, which restores on Start, this class does not call LoadState itself.
 */
using UnityEngine;

public class MoveableObject : ObjectBase
{
    public PushableZone[] pushableZones;

    public override void LoadState()
    {
        base.LoadState();

        if (savedState != null)
        {
            transform.position = (Vector3)savedState["Position"];
            transform.rotation = (Quaternion)savedState["Rotation"];
        }
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        currentState.Add("Position", transform.position);
        currentState.Add("Rotation", transform.rotation);

        GameState.SaveState(ObjectID, currentState);
    }
}
