/*
 * Defines a scene with no behaviour of its own: each override defers to the base scene, and saving
 * also stores currentState under this scene's ObjectID.
 */
using UnityEngine;

public class IceCave : SceneBase
{
    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        
    }

    public override void Update()
    {

        base.Update();
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);
       
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // Stored after the base save, so it holds currentState as the base method left it.
        GameState.SaveState(ObjectID, currentState);
    }

    public override void InventoryModeOn()
    {
        base.InventoryModeOn();
    }

    public override void InventoryModeOff()
    {
        base.InventoryModeOff();
    }


}
