/*
 * Runs the fourth mirror-world room: a machete pickup and a portal to the bathroom. The machete
 * usable's Deactivated flag is the only state the scene reads back, and it hides the machete model
 * on later loads. Most listener overrides just call the base.
 */
using UnityEngine;

public class MirrorWorld04 : SceneBase
{
    public UsableObject mirrorPortalUsable;
    public UsableObject macheteUsable;

    public GameObject macheteItem;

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
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        // Hides the machete model when the pickup was completed before this load.
        if (macheteUsable.Deactivated)
        {
            macheteItem.SetActive(false);
        }

        // The helper saves the visit only when it does not yet list this scene's ObjectID under
        // "ACH_MIRROR_MASTER".
        if (!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_MIRROR_MASTER", ObjectID))
        {
            ScenesVisitedAchievementHelper.SaveVisitedScene();
        }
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

        if (selectedObject == macheteUsable.gameObject)
        {
            // CanBeUsed is cleared at once. Granting the item, hiding the model and setting
            // Deactivated all wait for UseDelay.
            macheteUsable.CanBeUsed = false;

            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.Machete);
                macheteItem.SetActive(false);

                macheteUsable.Deactivated = true;
            }, macheteUsable.UseDelay());
        }
        else if(selectedObject == mirrorPortalUsable.gameObject)
        {
            mirrorPortalUsable.CanBeUsed = false;
            // UseDelay goes straight to SceneChange as its last argument instead of through
            // SuperInvoke.Run.
            SceneChange(new Vector3(-1.36f, -3.11f, -1.31f), 0, "Map_Bathroom", mirrorPortalUsable.UseDelay());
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

    /// <summary>
    /// The overrides from here on add nothing to SceneBase and only forward to it.
    /// </summary>
    protected override void DoRandomEnemySpawn()
    {
        base.DoRandomEnemySpawn();
    }

    public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {
        return base.IsUsableItemNeededUseCursor(usableObject);
    }
    public override void UsableObjectClicked(GameObject selectedObject)
    {
        base.UsableObjectClicked(selectedObject);
    }

    protected override bool ShouldSpawnRandomEnemy()
    {
        return base.ShouldSpawnRandomEnemy();
    }

    public override void PlayerGotHit(GameObject attacker)
    {
        base.PlayerGotHit(attacker);
    }

    public override void PlayerDied()
    {
        base.PlayerDied();
    }
    #endregion
}
