/*
 * Runs the second mirror-world room: a portal to the corridor and a wardrobe whose door opens to
 * give medicine. An optional zombie is set on the player each time the scene state is applied
 * while it is alive. The scene adds nothing of its own to the saved state.
 */
using JacobGames.SuperInvoke;
using UnityEngine;

public class MirrorWorld02 : SceneBase
{
    public UsableObject usableChangeToCorrOfJoy;
    public UsableObject wardrobeUsable;
    public Door wardrobeDoor;
    public BlackMassZombie zombie;

    public override void Awake()
    {
        base.Awake();
        isMirrorWorldScene = true;
    }

    #region STANDARD UNITY FUNCTIONS

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    #endregion

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        // Unlike most portals in these rooms, the scene change is not wrapped in SuperInvoke.Run.
        // UseDelay is passed straight to SceneChange as its last argument.
        if (selectedObject == usableChangeToCorrOfJoy.gameObject)
        {
            selectedObject.SetActive(false);
            SceneChange(new Vector3(-7.61f, 0.76f, 8.9f), 90, "Map_CorridorOfJoy", usableChangeToCorrOfJoy.UseDelay());
        }
        else if(selectedObject == wardrobeUsable.gameObject)
        {
            // Use is blocked at once. After UseDelay the door opens, the wardrobe is marked
            // Deactivated, and the medicine is granted through the delayed pickup call.
            wardrobeUsable.CanBeUsed = false;

            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                wardrobeDoor.Open();
                wardrobeUsable.Deactivated = true;

                Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.Medicine, 1, 1.5f);
            }, wardrobeUsable.UseDelay());
        }
    }

    #region GAME STATE

    public override void LoadState()
    {
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        GameState.SaveState(ObjectID, currentState);
    }

    #endregion

    #region INHERITED ACTION LISTENERS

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

    #endregion

    protected override void ApplyStateAfterLoadedItems()
    {
        // The null check lets the scene run with no zombie assigned; a dead zombie is left alone.
        if(zombie != null && zombie.IsAlive)
        {
            zombie.AttackPlayer();
        }

        if (!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_MIRROR_MASTER", ObjectID))
        {
            ScenesVisitedAchievementHelper.SaveVisitedScene();
        }
    }
}
