/*
 * Runs a ball room whose only interaction is the door to the hall: using it opens both doors after
 * 1.5 seconds and, 1.5 seconds later, navigates to the hall scene with a fixed spawn pose.
 * LoadState pre-opens the doors when a key from the hall scene exists in persistent memory.
 */
using JacobGames.SuperInvoke;
using UnityEngine;

public class BallRoom : SceneBase
{
    public UsableObject doorToHallUsable;
    public Door[] doorsToHall;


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

        if (selectedObject == doorToHallUsable.gameObject)
        {
            // A fixed 1.5-second delay is used here rather than the usable's UseDelay.
            SuperInvoke.Run(() =>                       { OpenDoorsToHall(); }, 1.5f);
        }

    }


    /// <summary>
    /// Expects at least two doors in doorsToHall.
    /// </summary>
    private void OpenDoorsToHall()
    {
        doorsToHall[0].Open();
        doorsToHall[1].Open();
        SuperInvoke.Run(() =>
        {
            Player.Instance.PushToPersistentMemory("DoorBallRoom_ToHall", false);
            PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(10.4f, 9.73f, -25.34f);
            PersistentStateHelper.TargetScenePlayerStartYRotation = 276;
            Player.Instance.NavigateToScene("Map_Hall");
        }, 1.5f);
    }

    public override void LoadState()
    {
        base.LoadState();

        // Only the key's presence is checked, so even a stored false opens both doors.
        if (Player.Instance.GetFromPersistentMemory("DoorHall_BallRoomUsable") != null)
        {
            doorsToHall[0].isInitiallyOpened = true;
            doorsToHall[1].isInitiallyOpened = true;
        }
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();



        GameState.SaveState(ObjectID, currentState);
    }

    public override void PlayerSelectedItemChanged() { }

    public override void InventoryModeOff() { base.InventoryModeOff(); }

    public override void InventoryModeOn() { base.InventoryModeOn(); }

    public override void EnemyDied(EnemyBase enemy) { base.EnemyDied(enemy); }
}
