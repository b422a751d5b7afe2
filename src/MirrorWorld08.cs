/*
 * Runs a mirror-world hub scene with seven portals to scenes 06, 07 and 09, a letter pickup and a
 * chest that holds crossbow gear. The crawler's spawn depends on which spawn point is nearest the
 * player. If it is crawlerSpawnPoints[2], the crawler does not appear on load but springs out when
 * the chest is opened, with no attack delay, and the portal back to scene 06 is locked. Opening
 * the chest gives its reward only while no crawler object exists. The chest stays open across
 * loads through its Deactivated flag.
 */
using UnityEngine;
using JacobGames.SuperInvoke;

public class MirrorWorld08 : SceneBase
{
    public Transform[] crawlerSpawnPoints;
    public GameObject crawlerMirrorWorldPrefab;
    /// <summary>
    /// Its Deactivated flag is set only once the reward is given, and on load that flag keeps the
    /// lid open.
    /// </summary>
    public UsableObject chestUsableObject;

    public UsableObject letterUsable;
    public GameObject letterItem;

    public GameObject chestTop;

    /// <summary>
    /// Activated in Awake; StopMirrorBlockEffectEmition stops it when the chest is used or the
    /// chest ambush spawns.
    /// </summary>
    public GameObject mirrorBlockParticleEffect;

    [Header("Portal Usables")]
    public UsableObject portalUsableToMw6;
    public UsableObject portalUsableToMw7;
    public UsableObject portalUsableToMw7Horizontal;
    public UsableObject portalUsableToMw9;
    public UsableObject portalUsableToMw9Barrel;
    public UsableObject portalUsableToMw9Side;
    public UsableObject portalUsableToMw9Box;

    AudioSource chestOpeningSoundEffect;

    /// <summary>
    /// Set only by SpawnCrawler. It stays null when no crawler spawned here, and Unity's == also
    /// treats it as null after the crawler is destroyed.
    /// </summary>
    private GameObject crawlerClone;

    // Awake is called when the script instance is being loaded
    public override void Awake() 
    {
        base.Awake();

        isMirrorWorldScene = true;

        mirrorBlockParticleEffect.SetActive(true);

        // The source is added in Awake and given its clip and mixer group in Start, so it exists
        // before Start uses it.
        chestOpeningSoundEffect = chestTop.AddComponent<AudioSource>();
    }

    // Use this for initialization
    public override void Start() 
    {
        base.Start();

        chestOpeningSoundEffect.clip = MusicManager.Instance.doorOpen;
        chestOpeningSoundEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
    }

    protected override void ApplyStateAfterLoadedItems() 
    {
        base.ApplyStateAfterLoadedItems();

        // Index 2 is the chest ambush point. When it is nearest, the spawn is held back for the
        // chest click, and either check requires at least three spawn points.
        if (!Player.Instance.IsExistsInPersistentMemory("CrawlerTrapped") && ClosestCrawlerSpawnPoint() != crawlerSpawnPoints[2]) {
            SpawnCrawler();
        }

        if (chestUsableObject.Deactivated) {
            // Sets the lid straight to the 20° Z angle that the opening tween ends on.
            chestTop.transform.rotation = Quaternion.Euler(0f, 0f, 20f);
        }

        if (!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_MIRROR_MASTER", ObjectID)) {
            ScenesVisitedAchievementHelper.SaveVisitedScene();
        }

        // Deactivated is set inside the delayed pickup callback, so the letter hides on load only
        // once the pickup has finished.
        if (letterUsable.Deactivated) {
            letterItem.SetActive(false);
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

        // Each portal is first made unusable, then SceneChange runs with fixed destination values
        // and the portal's UseDelay().
        if (selectedObject == portalUsableToMw6.gameObject) {
            portalUsableToMw6.CanBeUsed = false;
            SceneChange(new Vector3(-10.4f, 7f, 3.33f), 52f, "Map_MirrorWorld06", portalUsableToMw6.UseDelay());

        } else if (selectedObject == portalUsableToMw7.gameObject) {
            portalUsableToMw7.CanBeUsed = false;
            SceneChange(new Vector3(-1.95f, 10.9f, 21.9f), 198f, "Map_MirrorWorld07", portalUsableToMw7.UseDelay());

        } else if (selectedObject == portalUsableToMw7Horizontal.gameObject) {
            portalUsableToMw7Horizontal.CanBeUsed = false;
            SceneChange(new Vector3(1.17f, 10.83f, 8.158f), 138f, "Map_MirrorWorld07", portalUsableToMw7Horizontal.UseDelay());

        } else if (selectedObject == portalUsableToMw9.gameObject) {
            portalUsableToMw9.CanBeUsed = false;
            SceneChange(new Vector3(2.52f, 6.3f, -14.94f), 0f, "Map_MirrorWorld09", portalUsableToMw9.UseDelay());

        } else if (selectedObject == portalUsableToMw9Barrel.gameObject) {
            portalUsableToMw9Barrel.CanBeUsed = false;
            SceneChange(new Vector3(0.5f, 6.305f, -15.36f), 44.5f, "Map_MirrorWorld09", portalUsableToMw9Barrel.UseDelay());

        } else if (selectedObject == portalUsableToMw9Side.gameObject) {
            portalUsableToMw9Side.CanBeUsed = false;
            SceneChange(new Vector3(-18.8f, 11.5f, -5.1f), 116f, "Map_MirrorWorld09", portalUsableToMw9Side.UseDelay());

        } else if (selectedObject == portalUsableToMw9Box.gameObject) {
            portalUsableToMw9Box.CanBeUsed = false;
            SceneChange(new Vector3(-3.25f, 4.45f, 3.7f), 83.7f, "Map_MirrorWorld09", portalUsableToMw9Box.UseDelay());

        } else if (selectedObject == letterUsable.gameObject) {
            // Unlike the chest, only CanBeUsed is cleared at once. Hiding the model, granting the
            // letter and setting Deactivated all wait for UseDelay().
            letterUsable.CanBeUsed = false;
            SuperInvoke.Run(() => {
                letterItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.MirrorWorld08ChestLetter);
                letterUsable.Deactivated = true;
            }, letterUsable.UseDelay());

        } else if (selectedObject == chestUsableObject.gameObject) {
            chestUsableObject.CanBeUsed = false;

            // This is the other half of the load-time check. A crawler deferred because index 2
            // was nearest is spawned now, on the first chest click.
            if (!Player.Instance.IsExistsInPersistentMemory("CrawlerTrapped") && ClosestCrawlerSpawnPoint() == crawlerSpawnPoints[2]) {
                SpawnCrawler();
            }

            // Called here too, so the particles stop on every chest use, not only during the
            // ambush.
            StopMirrorBlockEffectEmition();

            // Opens the lid, plays the sound and makes the chest usable again. The chest stays
            // clickable, so the reward check can run again on a later click.
            SuperInvoke.Run(() => {
                LeanTween.rotateZ(chestTop, 20f, 1f);
                chestOpeningSoundEffect.Play();
                chestUsableObject.CanBeUsed = true;
                if (Player.Instance.GetControllerVibration.enabled) {
                    Player.Instance.GetControllerVibration.DoVibration(true, false, 0.15f, 0.75f);
                }
            }, chestUsableObject.UseDelay());

            // The reward goes out only while crawlerClone is null, meaning no crawler was spawned
            // here or it was destroyed. Redemption sheet music is added only if the player lacks
            // it and has more than 10 deaths. Deactivated is set only on this path.
            SuperInvoke.Run(() => {
                if (crawlerClone == null) {
                    Player.Instance.FoundNewInventoryItem(ItemCode.Crossbow);
                    Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.CrossbowArrow, 3, 0.5f);

                    if (!Player.Instance.HasPlayerItem(ItemCode.SheetMusicRedemption) && GameState.GetDeathCounter() > 10) {
                        Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.SheetMusicRedemption, 1, 0.8f);
                    }

                    chestUsableObject.Deactivated = true;
                }
            }, chestUsableObject.UseDelay(1f));
        }
    }

    private void SpawnCrawler() 
    {
        // Keeps a reference so the chest reward can check whether this crawler still exists.
        crawlerClone = Instantiate(crawlerMirrorWorldPrefab, ClosestCrawlerSpawnPoint().position, Quaternion.Euler(ClosestCrawlerSpawnPoint().localEulerAngles));

        if (Player.Instance.GetControllerVibration.enabled) {
            Player.Instance.GetControllerVibration.DoVibration(true, true, 0.3f, 1f);
        }

        // At the chest point, an unopened chest makes the crawler attack with zero delay, and the
        // portal to scene 06 is locked in either case.
        if (ClosestCrawlerSpawnPoint() == crawlerSpawnPoints[2]) {
            if (!chestUsableObject.Deactivated) {
                crawlerClone.GetComponent<CrawlerMirrorWorld>().attackDelay = 0;
                StopMirrorBlockEffectEmition();
            }

            portalUsableToMw6.CanBeUsed = false;
          }
    }

    private Transform ClosestCrawlerSpawnPoint() 
    {
        // Returns the spawn point with the least squared distance to the player. Example: squared
        // distances 9, 16 and 4 pick the third. The strict < keeps the earlier entry on ties, and
        // an empty array gives null.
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

     private void StopMirrorBlockEffectEmition()
     {
         // Collects the particle systems on the effect and its children. Looping is turned off
         // before Stop.
         ParticleSystem[] particleSystems = mirrorBlockParticleEffect.GetComponentsInChildren<ParticleSystem>();

         foreach (ParticleSystem particleSystem in particleSystems)
         {
             particleSystem.loop = false;
             particleSystem.Stop();
         }
     }


     #region State related methods

     public override void LoadState() 
     {
        // Nothing scene-specific to load; chest and letter state come through their usable
        // objects.
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // currentState is saved under ObjectID after the base save.
        GameState.SaveState(ObjectID, currentState);
    }
    #endregion

    #region Inherited/Helper methods

    // Called when item has been changed
    public override void PlayerSelectedItemChanged() 
    {

    }

    /// <summary>
    /// This and the remaining overrides only call the SceneBase implementation.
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
