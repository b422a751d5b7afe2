/*
 * Runs a hub corridor with a stairs trigger and doors to five scenes: greenhouse, WC, billiard
 * room, smoking room and ballroom. Using one of these doors schedules the door to open after a
 * delay. A later callback stores the start position and Y rotation for the target scene in
 * PersistentStateHelper and then navigates there. LoadState marks the greenhouse or ballroom doors
 * as initially opened when the player arrives from those scenes.
 */
using JacobGames.SuperInvoke;
using UnityEngine;

public class CorridorToWC : SceneBase
{
    public PlayerDetectorCollider stairsCollider;

    public Door[] doorToGreenhouse;
    public Door doorToWC;
    public Door doorToBilliardRoom;
    public Door doorToBalcony2;
    public Door doorToSmokingRoom;
    public Door doorToBallRoom;

    public UsableObject greenhouseDoorUsable;
    public UsableObject wcDoorUsable;
    public UsableObject billiardRoomDoorUsable;
    public UsableObject balcony2DoorUsable;
    public UsableObject smokingRoomDoorUsable;
    public UsableObject ballroomDoorUsable;




    public override void Awake()
    {
        base.Awake();
    }

    

    

    public override void Start()
    {
        base.Start();

        // The enter-or-stay action repeats while the player is in the trigger, and the exit action
        // clears the stair state.
        stairsCollider.AddActionForPlayerEntersOrStays(() => Player.Instance.IsOnStairs());
        stairsCollider.AddActionForPlayerExit(() => Player.Instance.IsOffStairs());
    }

    public override void Update()
    {
        base.Update();
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        // The greenhouse has a double door, and both leaves are indexed directly, so the array
        // needs at least two entries. The doors open at 1 second and navigation follows at 3
        // seconds; the other doors open at 1.5 seconds and navigate at 2.5.
        if (selectedObject == greenhouseDoorUsable.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                doorToGreenhouse[0].Open();
                doorToGreenhouse[1].Open();
            }, 1f);

            SuperInvoke.Run(() =>
            {
                // The start position must be set before NavigateToScene is called in the same
                // callback.
                PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(0f, 5.82f, 7.31f);
                PersistentStateHelper.TargetScenePlayerStartYRotation = 180f;
                Player.Instance.NavigateToScene("Map_Greenhouse");
            }, 3f);

        }
        else if (selectedObject == wcDoorUsable.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                doorToWC.Open();
            }, 1.5f);

            SuperInvoke.Run(() =>
            {
                PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(-2.84f, 0.4f, -0.91f);
                PersistentStateHelper.TargetScenePlayerStartYRotation = 90f;
                Player.Instance.NavigateToScene("Map_WC");
            }, 2.5f);

        }
        else if (selectedObject == billiardRoomDoorUsable.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                doorToBilliardRoom.Open();
            }, 1.5f);

            SuperInvoke.Run(() =>
            {
                PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(0.6f, 0.38f, -9f);
                PersistentStateHelper.TargetScenePlayerStartYRotation = 0f;
                Player.Instance.NavigateToScene("Map_BilliardRoom");
            }, 2.5f);

        }
        else if (selectedObject == smokingRoomDoorUsable.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                doorToSmokingRoom.Open();
            }, 1.5f);

            SuperInvoke.Run(() =>
            {
                PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(-3.27f, 0.45f, 7.63f);
                PersistentStateHelper.TargetScenePlayerStartYRotation = 180f;
                Player.Instance.NavigateToScene("Map_SmokingRoom");
            }, 2.5f);

        }
        else if (selectedObject == ballroomDoorUsable.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                doorToBallRoom.Open();
            }, 1.5f);

            SuperInvoke.Run(() =>
            {
                PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(-10.2f, 0.26f, 23.5f);
                PersistentStateHelper.TargetScenePlayerStartYRotation = 180f;
                Player.Instance.NavigateToScene("Map_BallRoom");
            }, 2.5f);

        }




    }



    /// <summary>
    /// This runs after base.LoadState. Only a previous scene of Map_Greenhouse or Map_BallRoom sets
    /// isInitiallyOpened, on the matching doors; any other previous scene leaves every door flag
    /// unchanged.
    /// </summary>
    public override void LoadState()
    {
        base.LoadState();

        if (PersistentStateHelper.PreviousSceneName == "Map_Greenhouse")
        {
            doorToGreenhouse[0].isInitiallyOpened = true;
            doorToGreenhouse[1].isInitiallyOpened = true;
        }

        if (PersistentStateHelper.PreviousSceneName == "Map_BallRoom")
        {
            doorToBallRoom.isInitiallyOpened = true;
        }

    }



    public override void SaveStateToMemory()
    {
        // Only what the base class puts in currentState is saved; this scene adds no keys of its
        // own.
        base.SaveStateToMemory();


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
