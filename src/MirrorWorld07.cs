/*
 * Runs a mirror-world scene with two portals, and both lead to "Map_MirrorWorld08". After loaded
 * items are applied, it spawns a crawler at the spawn point nearest the player unless
 * "CrawlerTrapped" is in persistent memory. It also records the visit for "ACH_MIRROR_MASTER" when
 * that is not yet stored. Any other click goes only to the base handler, and saving writes
 * currentState under ObjectID.
 */
using UnityEngine;
using JacobGames.SuperInvoke;

public class MirrorWorld07 : SceneBase
{
    public Transform[] crawlerSpawnPoints;
    public GameObject crawlerMirrorWorldPrefab;

    [Header("Portal Usables")]
    public UsableObject portalUsableToMw8;
    public UsableObject portalUsableToMw8Island;

    // Awake is called when the script instance is being loaded
    public override void Awake() 
    {
        base.Awake();

        // Flags the scene as mirror-world after the base setup has run.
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

        // The crawler spawns on every load until "CrawlerTrapped" is stored elsewhere.
        if (!Player.Instance.IsExistsInPersistentMemory("CrawlerTrapped")) {
            SpawnCrawler();
        }

        // The visit is saved only when IsSceneVisited reports this ObjectID missing for the
        // achievement, so repeat loads skip the write.
        if (!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_MIRROR_MASTER", ObjectID)) {
            ScenesVisitedAchievementHelper.SaveVisitedScene();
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

        // Both branches target the same scene, but they pass different positions and floats. Each
        // disables its portal before the delayed SceneChange.
        if (selectedObject == portalUsableToMw8.gameObject) {
            portalUsableToMw8.CanBeUsed = false;
            SceneChange(new Vector3(-10.89f, 9.44f, -34.9f), 253f, "Map_MirrorWorld08", portalUsableToMw8.UseDelay());

        } else if (selectedObject == portalUsableToMw8Island.gameObject) {
            portalUsableToMw8Island.CanBeUsed = false;
            SceneChange(new Vector3(-41.49f, 5.68f, -29.68f), 169f, "Map_MirrorWorld08", portalUsableToMw8Island.UseDelay());

        }
    }

    private void SpawnCrawler() 
    {
        // Both ClosestCrawlerSpawnPoint calls see the same player position, so position and
        // rotation come from one Transform.
        Instantiate(crawlerMirrorWorldPrefab, ClosestCrawlerSpawnPoint().position, Quaternion.Euler(ClosestCrawlerSpawnPoint().localEulerAngles));

        // Vibrates only if the player's controller vibration component is enabled.
        if (Player.Instance.GetControllerVibration.enabled) {
            Player.Instance.GetControllerVibration.DoVibration(true, true, 0.3f, 1f);
        }
    }

     private Transform ClosestCrawlerSpawnPoint() 
     {
        // Picks the spawn point with the smallest squared distance to the player. Example:
        // distances of 2 and 5 units give 4 and 25, so the 2-unit point wins. Ties keep the
        // earlier array entry, and an empty array yields null.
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

     public override void LoadState() 
     {
        // No extra state to restore beyond SceneBase.
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // Called after the base save so that whatever the base put in currentState is written
        // under ObjectID.
        GameState.SaveState(ObjectID, currentState);
    }
    #endregion

    #region Inherited/Helper methods

    // Called when item has been changed
    public override void PlayerSelectedItemChanged() 
    {

    }

    /// <summary>
    /// This override and the ones after it only call the SceneBase version.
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
