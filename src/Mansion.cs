/*
 * Scene controller in which every hook defers to SceneBase. The only added step is storing
 * currentState under ObjectID when saving.
 */
using UnityEngine;
using TMPro;

public class Mansion : SceneBase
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
        // Stores the state prepared by base.SaveStateToMemory under this scene's ObjectID.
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
