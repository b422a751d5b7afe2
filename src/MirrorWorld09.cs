/*
 * Runs a mirror-world scene with a switch that rotates mirrors and traps the crawler on an island.
 * Using the switch the first time tweens the switch hand, replaces the crawler with one behind the
 * island mirror, and after fixed delays marks it trapped and makes it ignore the player. A
 * coroutine plays the mirror animation and keeps the switch and one portal blocked until the
 * crawler is on the island, then flips and persists the rotation. isCrawlerOnTheIsland travels
 * through the scene's saved state, while the rotation is read from the player's persistent memory.
 * Six portals and an arrow pickup are handled as simple delayed actions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JacobGames.SuperInvoke;

public class MirrorWorld09 : SceneBase
{
    public GameObject switchHand;
    public UsableObject switchUsable;
    public Animator rotatingMirrorsAnimator;

    public Transform[] crawlerSpawnPoints;
    public Transform crawlerIslandSpawnPoint;
    public Transform crawlerIslandBehindMirrorSpawnPoint;
    public GameObject crawlerMirrorWorldPrefab;
    /// <summary>
    /// At most one crawler is tracked: SpawnCrawler destroys the previous clone before creating the
    /// next.
    /// </summary>
    private GameObject crawlerClone;

    public UsableObject crossbowArrowsUsableObject;
    public GameObject crossbowArrowsItem;

    [Header("Portal Usables")]
    public UsableObject portalUsableToMw10;
    public UsableObject portalUsableToMw10WoodenFloor;
    public UsableObject portalUsableToMw8;
    public UsableObject portalUsableToMw8RockFloor;
    public UsableObject portalUsableToMw8Side;
	public UsableObject portalUsableToMw8Table;

    [Header("Audio")]
    public AudioClip mirrorRotationSoundClip;
    public AudioClip switchSoundClip;


    /// <summary>
    /// Read on load from "MW9MirrorRotated" in persistent memory, and flipped only at the end of
    /// RotateMirrors.
    /// </summary>
    private bool isMirrorRotated;
    /// <summary>
    /// Restored by LoadState from "CrawlerOnIsland", and set true 9 seconds after the island
    /// crawler spawns.
    /// </summary>
    private bool isCrawlerOnTheIsland;

    private AudioSource mirrorRotationSound;
    private AudioSource switchSound;

    // Awake is called when the script instance is being loaded
    public override void Awake()
    {
        base.Awake();

        isMirrorWorldScene = true;

        mirrorRotationSound = rotatingMirrorsAnimator.gameObject.AddComponent<AudioSource>();
        // Clips are assigned here, and mixer groups are assigned in Start.
        mirrorRotationSound.clip = mirrorRotationSoundClip;

        switchSound = switchHand.gameObject.AddComponent<AudioSource>();
        switchSound.clip = switchSoundClip;
    }

    // Use this for initialization
    public override void Start() 
    {
        base.Start();

        mirrorRotationSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        switchSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
    }

    protected override void ApplyStateAfterLoadedItems() 
    {
        base.ApplyStateAfterLoadedItems();

        if (Player.Instance.IsExistsInPersistentMemory("MW9MirrorRotated")) {
            // Without the key, the field keeps its default of false, so the mirror starts
            // unrotated.
            isMirrorRotated = (bool)Player.Instance.GetFromPersistentMemory("MW9MirrorRotated");
        }

        if (isMirrorRotated) {
            rotatingMirrorsAnimator.SetBool("IsMirrorRotated", true);
            // The switch hand's Z angle mirrors the state: +25° when rotated, -25° when not. These
            // are the same angles UseSwitch tweens to.
            switchHand.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 25f));
        } else {
            rotatingMirrorsAnimator.SetBool("IsMirrorRotated", false);
            switchHand.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -25f));
        }

        // Unlike the other mirror scenes, a crawler is spawned here on every load. It goes on the
        // island once trapped, and at the nearest spawn point otherwise.
        if (isCrawlerOnTheIsland) {
            SpawnCrawler(crawlerIslandSpawnPoint);
        } else {
            SpawnCrawler(ClosestCrawlerSpawnPoint());
        }

        if (!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_MIRROR_MASTER", ObjectID)) {
            ScenesVisitedAchievementHelper.SaveVisitedScene();
        }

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

        // Each portal disables itself before the delayed SceneChange to its fixed destination in
        // scene 08 or 10.
        if (selectedObject == portalUsableToMw10.gameObject) {
            portalUsableToMw10.CanBeUsed = false;
            SceneChange(new Vector3(-9.11f, -0.46f, 13.9f), 86f, "Map_MirrorWorld10", portalUsableToMw10.UseDelay());
        } else if (selectedObject == portalUsableToMw10WoodenFloor.gameObject) {
            portalUsableToMw10WoodenFloor.CanBeUsed = false;
            SceneChange(new Vector3(-1.99f, 7.06f, -3.6f), 7f, "Map_MirrorWorld10", portalUsableToMw10WoodenFloor.UseDelay());
        } else if (selectedObject == portalUsableToMw8.gameObject) {
            portalUsableToMw8.CanBeUsed = false;
            SceneChange(new Vector3(-23.95f, 10.9f, -51.78f), -20f, "Map_MirrorWorld08", portalUsableToMw8.UseDelay());
        } else if (selectedObject == portalUsableToMw8RockFloor.gameObject) {
            portalUsableToMw8RockFloor.CanBeUsed = false;
            SceneChange(new Vector3(-24.7f, 9.39f, -31.7f), -193f, "Map_MirrorWorld08", portalUsableToMw8RockFloor.UseDelay());
        } else if (selectedObject == portalUsableToMw8Side.gameObject) {
            portalUsableToMw8Side.CanBeUsed = false;
            SceneChange(new Vector3(-30.9f, 9.5f, -38.9f), 56f, "Map_MirrorWorld08", portalUsableToMw8Side.UseDelay());
        } else if (selectedObject == portalUsableToMw8Table.gameObject) {
            portalUsableToMw8Table.CanBeUsed = false;
            SceneChange(new Vector3(-39.5f, 6f, -30f), 246f, "Map_MirrorWorld08", portalUsableToMw8Table.UseDelay());
        } else if (selectedObject == switchUsable.gameObject) {
            // UseSwitch handles the hand, the sound and the crawler swap. RotateMirrors runs
            // alongside as a coroutine and takes care of blocking, the animation and the state
            // flip.
            UseSwitch();
            StartCoroutine(RotateMirrors());
        } else if (selectedObject == crossbowArrowsUsableObject.gameObject) {
            // Marked taken at once; the model is hidden and 6 arrows are granted after UseDelay().
            crossbowArrowsUsableObject.Deactivated = true;
            SuperInvoke.Run(() => {
                crossbowArrowsItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.CrossbowArrow, 6);
            }, crossbowArrowsUsableObject.UseDelay());
        }
    }

    private void UseSwitch()
    {
        switchSound.Play();

        // Only when rotating away from the unrotated state, and only while the crawler is still
        // free, is the crawler removed and respawned behind the island mirror 4 seconds later.
        if (!isMirrorRotated) {
            LeanTween.rotateZ(switchHand, 25f, 1.5f);

            if (!isCrawlerOnTheIsland) {
                KillCrawlerClone();
                SuperInvoke.Run(() => {
                    SpawnCrawlerOnIsland();
                }, 4f);
            }
        } else {
            LeanTween.rotateZ(switchHand, -25f, 1.5f);
        }

        // Rumbles only when controller vibration is enabled.
        if (Player.Instance.GetControllerVibration.enabled) {
            Player.Instance.GetControllerVibration.DoVibration(false, true, 0.35f, 1.5f);
        }
    }

    private void SpawnCrawlerOnIsland() 
    {
        // SpawnCrawler destroys the current clone before placing the new one at the spot behind
        // the mirror.
        SpawnCrawler(crawlerIslandBehindMirrorSpawnPoint);

        // Timeline from this spawn: at 9 seconds the crawler counts as on the island and
        // "CrawlerTrapped" is stored, and at 11 seconds it ignores the player. From the switch
        // click that is 13 and 15 seconds.
        SuperInvoke.Run(() => {
            isCrawlerOnTheIsland = true;
            Player.Instance.PushToPersistentMemory("CrawlerTrapped", true);
        }, 9f);

        SuperInvoke.Run(() => {
            crawlerClone.GetComponent<CrawlerMirrorWorld>().IgnorePlayer = true;
        }, 11f);
    }

    /// <summary>
    /// Blocks the switch and the plain portal to scene 08 while the mirrors move;
    /// UnblockMirrorAndSwitchUse reverses exactly these two.
    /// </summary>
    private void BlockMirrorAndSwitchUse()
    {
        switchUsable.CanBeUsed = false;
        portalUsableToMw8.CanBeUsed = false;
    }

    private void UnblockMirrorAndSwitchUse()
    {
        switchUsable.CanBeUsed = true;
        portalUsableToMw8.CanBeUsed = true;
    }


    private IEnumerator RotateMirrors()
    {                       
        mirrorRotationSound.Play();

        rotatingMirrorsAnimator.SetTrigger("RotateMirror");

        BlockMirrorAndSwitchUse();

        // Waits the current animator state's length minus 3 seconds. Example: a 10-second state
        // gives a 7-second wait.
        yield return new WaitForSeconds(rotatingMirrorsAnimator.GetCurrentAnimatorStateInfo(0).length - 3f);

        // Polls once per frame. After the first trapping it passes at once, and otherwise it holds
        // everything until SpawnCrawlerOnIsland's 9-second callback sets the flag.
        while (!isCrawlerOnTheIsland) {
            yield return null;
        }

        UnblockMirrorAndSwitchUse();

        // The rotation flips only after the wait, so isMirrorRotated still holds the old value
        // while UseSwitch and the animation run.
        if (isMirrorRotated) {
            isMirrorRotated = false;
        } else {
            isMirrorRotated = true;
        }

        rotatingMirrorsAnimator.SetBool("IsMirrorRotated", isMirrorRotated);
        Debug.Log("Mirror is rotated: " + isMirrorRotated);
        // Persists the new value under the key that ApplyStateAfterLoadedItems reads on the next
        // load.
        Player.Instance.PushToPersistentMemory("MW9MirrorRotated", isMirrorRotated);

        yield return null;
    }

    private void SpawnCrawler(Transform spawnPoint) 
    {
        // Destroying first keeps only one crawler in the scene. Unity's Destroy takes effect at
        // the end of the frame.
        KillCrawlerClone();
        crawlerClone = Instantiate(crawlerMirrorWorldPrefab, spawnPoint.position, Quaternion.Euler(spawnPoint.localEulerAngles));

        if (Player.Instance.GetControllerVibration.enabled) {
            Player.Instance.GetControllerVibration.DoVibration(true, true, 0.3f, 1f);
        }
    }

    private void KillCrawlerClone()
    {
        if (crawlerClone != null) {
            Destroy(crawlerClone);
        }
    }

     private Transform ClosestCrawlerSpawnPoint() 
     {
        // Finds the spawn point with the smallest squared distance to the player. Example: points
        // 1 and 3 units away score 1 and 9, so the first is chosen. Ties keep the earlier entry,
        // and an empty array returns null.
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
        base.LoadState();

        // savedState is null when nothing was saved for this scene. In that case
        // isCrawlerOnTheIsland keeps its default of false.
        if (savedState != null) {
            isCrawlerOnTheIsland = (bool)savedState["CrawlerOnIsland"];
        }
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        // Both values are added after the base save has filled currentState. Only
        // "CrawlerOnIsland" is read back in LoadState; the rotation is restored from persistent
        // memory instead.
        currentState.Add("MW9_MirrorRotation", isMirrorRotated);
        currentState.Add("CrawlerOnIsland", isCrawlerOnTheIsland);

        GameState.SaveState(ObjectID, currentState);
    }
    #endregion

    #region Inherited/Helper methods

    // Called when item has been changed
    public override void PlayerSelectedItemChanged() 
    {

    }

    /// <summary>
    /// Like the overrides after it, this only calls the SceneBase version.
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
