/*
 * Scene logic for a cellar room where the player picks up a bear trap and four rifle bullets, and
 * taken items stay hidden on later loads. Using a pickup clears its CanBeUsed flag at once. After
 * the item's use delay, the pickup is marked deactivated, its model is hidden and the item goes
 * into the inventory. On load, deactivated pickups are hidden again and the scene is recorded as
 * visited for ACH_JAILBIRD. The remaining overrides only call SceneBase.
 */
using UnityEngine;
using UnityEngine.UI;
using JacobGames.SuperInvoke;

public class CellarD : SceneBase
{
    // Public props set from editor
    public GameObject trapItem;
    public GameObject rifleBulletsObject;
    public UsableObject trapItemUsable;
    public UsableObject rifleBulletsUsable;

    // ========================================
    // Monobehaviour methods
    // ========================================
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

    // ========================================
    // Class methods
    // ========================================
    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        if (selectedObject == trapItemUsable.gameObject)
        {
            // CanBeUsed is cleared before the delayed pickup is scheduled, so the object is
            // already marked unusable while the use delay runs.
            trapItemUsable.CanBeUsed = false;

            SuperInvoke.Run(() =>
            {
                // Deactivated is set only inside the delayed callback, and
                // ApplyStateAfterLoadedItems reads it to keep the trap hidden on later loads.
                trapItemUsable.Deactivated = true;
                trapItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.BearTrap);
            }, trapItemUsable.UseDelay());
        }
        else if (selectedObject == rifleBulletsUsable.gameObject)
        {
            rifleBulletsUsable.CanBeUsed = false;

            SuperInvoke.Run(() =>
            {
                rifleBulletsUsable.Deactivated = true;
                rifleBulletsObject.SetActive(false);
                // The whole stack of 4 bullets is granted in one call.
                Player.Instance.FoundNewInventoryItem(ItemCode.RifleBullet, 4);
            }, rifleBulletsUsable.UseDelay());
        }
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        // The deactivated flags are restored from the save before this runs, so hiding the models
        // here rebuilds what the player already took.
        if (trapItemUsable.Deactivated)
        {
            trapItem.SetActive(false);
        }

        if (rifleBulletsUsable.Deactivated)
        {
            rifleBulletsObject.SetActive(false);
        }

        // Track map as visited if has never ends in this scene
        if (!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_JAILBIRD", ObjectID))
        {
            ScenesVisitedAchievementHelper.SaveVisitedScene();
        }
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // CellarD adds no keys of its own, so the state stored under ObjectID holds only what the
        // base class put into currentState.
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
