/*
 * Forwards every lifecycle call to SceneBase and stores currentState under its ObjectID on save;
 * selected objects get no behavior beyond the base class.
 */
using JacobGames.SuperInvoke;
using UnityEngine;
public class SmokingRoom : SceneBase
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
        // Stores this scene's currentState under its ObjectID after the base class has saved its
        // part.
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
