/*
 * Restores the saved position and rotation as soon as the component starts. SaveStateToMemory
 * writes the current transform back to GameState under ObjectID.
 */
using UnityEngine;

public class PassivePersistentObject : ObjectBase
{
    public override void Start()
    {
        base.Start();
        LoadState();
    }

    public override void LoadState()
    {
        base.LoadState();

        if (savedState != null)
        {
            // Both keys must be present with these types, as SaveStateToMemory writes them.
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
