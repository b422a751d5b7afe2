/*
 * Runs one mirror-world scene. Once saved items have loaded, it spawns a crawler at the spawn
 * point nearest the player unless "CrawlerTrapped" is in the player's persistent memory, records
 * the scene for "ACH_MIRROR_MASTER", and hides the arrow pickup if it was already taken.
 * InspectOrUseObject sends clicks on two portals to delayed scene changes and a click on the
 * arrows to a delayed inventory grant. Saving stores the inherited currentState under ObjectID.
 */
using UnityEngine;
using JacobGames.SuperInvoke;

public class MirrorWorld06 : SceneBase
{
    public Transform[] crawlerSpawnPoints;
    public GameObject crawlerMirrorWorldPrefab;

    public UsableObject crossbowArrowsUsableObject;
    public GameObject crossbowArrowsItem;

    [Header("Portal Usables")]
    public UsableObject portalUsableToMw8;
    public UsableObject portalUsableToMw10;

    // Awake is called when the script instance is being loaded
    public override void Awake() 
    {
        base.Awake();

        // Set after base.Awake has run, so the inherited flag marks this as a mirror-world scene.
        isMirrorWorldScene = true;
    }

    // Use this for initialization
    public override void Start() 
    {
        base.Start();
    }

    protected override void ApplyStateAfterLoadedItems() 
    {
        base.ApplyStateAfterLoadedItems();

        // The crawler reappears on every load until "CrawlerTrapped" exists in persistent memory.
        // This scene only reads that key.
        if (!Player.Instance.IsExistsInPersistentMemory("CrawlerTrapped")) {
            SpawnCrawler();
        }

        if (!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_MIRROR_MASTER", ObjectID)) {
            ScenesVisitedAchievementHelper.SaveVisitedScene();
        }

        // Deactivated is set as soon as the arrows are used, so this hides the model of a pickup
        // that was already taken.
        if (crossbowArrowsUsableObject.Deactivated) {
            crossbowArrowsItem.SetActive(false);
        }
    }

    // Update is called once per frame
    public override void Update() 
    {
        base.Update();
    }

    public override void InspectOrUseObject(GameObject selectedObject) 
    {
        base.InspectOrUseObject(selectedObject);

        // Each portal is made unusable first. SceneChange then gets a fixed position and a fixed
        // float for the target map, plus the portal's UseDelay().
        if (selectedObject == portalUsableToMw8.gameObject) {
            portalUsableToMw8.CanBeUsed = false;
            SceneChange(new Vector3(-37.8f, 20.41f, -54f), 29f, "Map_MirrorWorld08", portalUsableToMw8.UseDelay());
        } else if (selectedObject == portalUsableToMw10.gameObject) {
            portalUsableToMw10.CanBeUsed = false;
            SceneChange(new Vector3(19.83f, 7.24f, 17.44f), -139.1f, "Map_MirrorWorld10", portalUsableToMw10.UseDelay());
        } else if (selectedObject == crossbowArrowsUsableObject.gameObject) {
            // Deactivated is set at once, before the delay. Hiding the model and granting the 6
            // arrows wait until UseDelay() has passed.
            crossbowArrowsUsableObject.Deactivated = true;
            SuperInvoke.Run(() => {
                crossbowArrowsItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.CrossbowArrow, 6);
            }, crossbowArrowsUsableObject.UseDelay());
        }
    }

    private void SpawnCrawler() 
    {
        // The nearest point is looked up twice, once for position and once for rotation. Nothing
        // moves the player between the two calls, so both return the same Transform.
        Instantiate(crawlerMirrorWorldPrefab, ClosestCrawlerSpawnPoint().position, Quaternion.Euler(ClosestCrawlerSpawnPoint().localEulerAngles));

        // Rumble happens only when controller vibration is enabled.
        if (Player.Instance.GetControllerVibration.enabled) {
            Player.Instance.GetControllerVibration.DoVibration(true, true, 0.3f, 1f);
        }
    }

     private Transform ClosestCrawlerSpawnPoint() 
     {
        // Compares squared distances, which avoids a square root. Example: with the player at the
        // origin, points at (3,4,0) and (1,1,1) give 25 and 3, so the second wins. Strict < keeps
        // the earlier of two equally near points, and an empty array returns null.
        Transform bestTarget = null;
        float closestDistanceSqr = Mathf.Infinity;
        Vector3 currentPosition = Player.Instance.transform.position;
        foreach(Transform potentialTarget in crawlerSpawnPoints) {
            Vector3 directionToTarget = potentialTarget.position - currentPosition;
            float dSqrToTarget = directionToTarget.sqrMagnitude;
            if(dSqrToTarget < closestDistanceSqr) {
                closestDistanceSqr = dSqrToTarget;
                bestTarget = potentialTarget;
            }
         }

        return bestTarget;
     }

     #region State related methods

     /// <summary>
     /// Adds nothing to SceneBase loading; this scene keeps no fields of its own in saved state.
     /// </summary>
     public override void LoadState() 
     {
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        // Stores currentState under this scene's ObjectID after base.SaveStateToMemory has run.
        base.SaveStateToMemory();
        GameState.SaveState(ObjectID, currentState);
    }
    #endregion

    #region Inherited/Helper methods

    // Called when item has been changed
    public override void PlayerSelectedItemChanged() 
    {

    }

    /// <summary>
    /// Every override from here down only forwards to SceneBase. PlayerSelectedItemChanged, above,
    /// does nothing at all.
    /// </summary>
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
