/*
 * Handles a scene's two pickups. Inspecting the medicine or ammo usable marks it deactivated at
 * once; after its use delay, the medicine object is hidden and medicine is added to the inventory,
 * or six pistol bullets are added. After a load, a deactivated medicine usable hides the medicine
 * object again, and the scene is recorded as visited for the achievement if it is not listed yet.
 */
using JacobGames.SuperInvoke;
using UnityEngine;

public class CellarB : SceneBase
{
    #region Public Fields

    [Header("Objects")]
    /// <summary>
    /// Medicine items
    /// </summary>
    public UsableObject medicineUsableObject;
    /// <summary>
    /// Ammo
    /// </summary>
    public UsableObject ammoUsable;
    /// <summary>
    /// Medicine item object
    /// </summary>
    public GameObject medicineItem;
    #endregion
    private static System.Action tb;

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

        /* Inspect medicine */
        if (selectedObject == medicineUsableObject.gameObject)
        {
            // Set before the delay. ApplyStateAfterLoadedItems later reads this same flag to
            // decide whether medicineItem stays hidden.
            medicineUsableObject.Deactivated = true;

            SuperInvoke.Run(
            () =>
            {
                medicineItem.SetActive(false);

                // Add medicine to inventory
                Player.Instance.FoundNewInventoryItem(ItemCode.Medicine);

            }, medicineUsableObject.UseDelay());
        }
        else if(selectedObject == ammoUsable.gameObject)
        {
            ammoUsable.Deactivated = true;

            SuperInvoke.Run(
            () =>
            {
                // Adds six bullets in one call. The ammo usable has no separate world object to
                // hide, so only its Deactivated flag changes.
                Player.Instance.FoundNewInventoryItem(ItemCode.PistolBullet, 6);

            }, ammoUsable.UseDelay());
        }
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        // The medicine object's visibility is restored only through this flag. SaveStateToMemory
        // stores no key of its own for it.
        if (medicineUsableObject.Deactivated)
        {
            /* Remove medicine from the floor */
            medicineItem.SetActive(false);
        }

        // Update visited scenes
        if (!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_JAILBIRD", ObjectID))
        {
            // Add scene ObjectID to visited scenes list and save it
            ScenesVisitedAchievementHelper.SaveVisitedScene();
        }

    }

    public override void SaveStateToMemory()
    {
        // The base call fills currentState. This scene adds no entries before it is stored.
        base.SaveStateToMemory();

        /* Save objectID and current state in GameState */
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
