/*
 * Runs the fifth mirror-world room: a portal to the storage room and three pickups, medicine, 6
 * pistol bullets and 4 rifle bullets. Each pickup marks its usable Deactivated at once and grants
 * the item after UseDelay. Only the medicine has a model reference, which
 * ApplyStateAfterLoadedItems hides on later loads. The remaining overrides forward to SceneBase.
 */
using UnityEngine;

public class MirrorWorld05 : SceneBase
{
    public UsableObject mirrorPortalUsable;
    public UsableObject medicineItemUsable;

    public UsableObject pistolBulletUsable;
    public UsableObject rifleBulletUsable;

    public GameObject medicineItem;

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

        // The bullet usables have no model reference here, so only the medicine model is hidden.
        if (medicineItemUsable.Deactivated)
        {
            medicineItem.SetActive(false);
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

        if (selectedObject == mirrorPortalUsable.gameObject)
        {
            // UseDelay goes straight to SceneChange instead of through SuperInvoke.Run.
            mirrorPortalUsable.CanBeUsed = false;
            SceneChange(new Vector3(-3.89f, 0.3f, 4.98f), 90, "Map_StorageRoom", mirrorPortalUsable.UseDelay());
        }
        else if(selectedObject == medicineItemUsable.gameObject)
        {
            // The flag is set immediately; the model is hidden and the item granted only after
            // UseDelay.
            medicineItemUsable.Deactivated = true;

            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                medicineItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.Medicine);
            }, medicineItemUsable.UseDelay());
        }
        else if(selectedObject == pistolBulletUsable.gameObject)
        {
            pistolBulletUsable.Deactivated = true;

            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                // The count argument is 6 for pistol bullets here and 4 for rifle bullets in the
                // next branch.
                Player.Instance.FoundNewInventoryItem(ItemCode.PistolBullet, 6);
            }, pistolBulletUsable.UseDelay());
        }
        else if (selectedObject == rifleBulletUsable.gameObject)
        {
            rifleBulletUsable.Deactivated = true;

            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.RifleBullet, 4);
            }, rifleBulletUsable.UseDelay());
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
    /// Like the overrides around it, this only forwards to SceneBase.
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
