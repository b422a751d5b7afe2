/*
 * A room with no objects of its own to handle: each override calls its base, except that selecting
 * an item does nothing here, and saving stores only the state the base collects.
 */
using UnityEngine;

public class BilliardRoom : SceneBase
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

        // The base fills currentState and this override writes it under the room's ObjectID.
        GameState.SaveState(ObjectID, currentState);
    }

    public override void PlayerSelectedItemChanged()
    {
        
    }

    public override void InventoryModeOff()
    {
        base.InventoryModeOff();
    }

    public override void InventoryModeOn()
    {
        base.InventoryModeOn();
    }

    public override void EnemyDied(EnemyBase enemy)
    {
        base.EnemyDied(enemy);
    }
}
