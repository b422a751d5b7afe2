/*
 * Runs the second library scene around a haunted letter. Reading the letter summons a ghost, and
 * writing on it with the bloody quill marks the letter corrected on the ghost and shows the
 * rewritten version. The blood pool turns the dry quill into the bloody one, most other props only
 * play narration lines, and a bullet pickup is tracked by its Deactivated flag. On a first visit
 * below y 3, a camera cutscene runs alongside a checker coroutine that lets the player skip it,
 * and each of the two can stop the other. Ghost spawns and the achievement unlock both wait for
 * the current narration to finish.
 */
using JacobGames.SuperInvoke;
using System.Collections;
using UnityEngine;

public class Library2 : SceneBase
{
    public GameObject libraryGhost;
    public UsableObject letterUsableObject, bloodUsableObject,
        bigPictureUsable, trophyUsable, pictureModernUsable,
        pictureDarkUsable, ropeUsable, boxUsable, bookUpUsable,
        bulletsUsable, inkBottleUsable;
    public GameObject letterObject, pistolBulletsItem;

    public GameObject hangingCameraCollider;
    public CameraViewTriggerMultipleCollider defaultCamView;

    public ParticleSystem blackScreenParticle;

    public GameObject cutSceneCamPath;
    public int spawnedTimes;
    public SceneChanger[] sceneChangersTop, sceneChangersDown;
    private bool isBlackScreenPlayedEffect;
    private bool isUnfinishedLoveStoryPlayed;
    LibraryGhost ghost;

    bool ropeUsed;

    Coroutine spawnGhostRutin;

    public AudioSource letterRewriteSound;
    Coroutine firstVisitCutsceneCoroutine;
    Coroutine skipCutsceneCheckerCoroutine;
    public override void Awake()
    {
        base.Awake();
        // Caches the ghost component; the letter logic reads and sets its flags directly.
        ghost = libraryGhost.GetComponent<LibraryGhost>();
    }

    public override void Start()
    {
        base.Start();
        libraryGhost.SetActive(false);

        letterUsableObject.CanBeUsed = true;

        // Same floor rule as the first library: below y 2 both upper changers are blocked,
        // otherwise both lower ones are. Each array needs at least two entries.
        if(Player.Instance.transform.position.y < 2)
        {
            sceneChangersTop[0].IsBlockedToActivate = true;
            sceneChangersTop[1].IsBlockedToActivate = true;
            sceneChangersDown[0].IsBlockedToActivate = false;
            sceneChangersDown[1].IsBlockedToActivate = false;
        }
        else
        {
            sceneChangersTop[0].IsBlockedToActivate = false;
            sceneChangersTop[1].IsBlockedToActivate = false;
            sceneChangersDown[0].IsBlockedToActivate = true;
            sceneChangersDown[1].IsBlockedToActivate = true;
        }
    }


    public override void Update()
    {
        base.Update();
    }
    /// <summary>
    /// Locks input and camera colliders for the 12-second camera path. It restores them a tenth of
    /// a second after the path object is disabled, then stops the skip checker because nothing is
    /// left to skip.
    /// </summary>
    IEnumerator LetterCutScene()
    {
        GameManager.Instance.DisableUserControl();
        DisableCamViewColliders();

        cutSceneCamPath.SetActive(true);
        cutSceneCamPath.GetComponent<CameraPathAnimator>().Play();

        yield return new WaitForSeconds(12f);

        cutSceneCamPath.SetActive(false);

        yield return new WaitForSeconds(.1f);
        EnableCamViewColliders();
        GameManager.Instance.EnableUserControl();

        StopCoroutine(skipCutsceneCheckerCoroutine);

        yield return null;
    }

    /// <summary>
    /// Polls Skip every frame. On a skip it stops the cutscene, restores the camera colliders and
    /// user control, and forces the default camera view.
    /// </summary>
    IEnumerator SkipCutsceneChecker()
    {
        while (!GameManager.Instance.Skip())
        {
            yield return null;
        }
        if (firstVisitCutsceneCoroutine != null)
        {
            StopCoroutine(firstVisitCutsceneCoroutine);
            cutSceneCamPath.SetActive(false);
            EnableCamViewColliders();
            defaultCamView.ForcedActivation();
            GameManager.Instance.EnableUserControl();
        }

        yield return null;
    }


    /// <summary>
    /// Swaps the default camera trigger for the hanging camera collider for 18 seconds, then swaps
    /// them back.
    /// </summary>
    public void HangingCamera()
    {
        hangingCameraCollider.SetActive(true);
        defaultCamView.gameObject.SetActive(false);
        SuperInvoke.Run(() =>
        {
            hangingCameraCollider.SetActive(false);
            defaultCamView.gameObject.SetActive(true);
        }, 18f);
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        if (selectedObject == bulletsUsable.gameObject)
        {
            bulletsUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.PistolBullet, 6);
                pistolBulletsItem.SetActive(false);

            }, bulletsUsable.UseDelay());
        }
        else if (selectedObject == bloodUsableObject.gameObject)
        {
            // With the dry quill selected, the blood pool is used up and the bloody quill is
            // granted after the delay. With no item selected it only plays narration, and any
            // other item gets the wrong-item phrase.
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.PenWithoutBlood))
            {
                PlayNarration("ItIsCoveredWithBlood", bloodUsableObject.UseDelay());
                bloodUsableObject.Deactivated = true;
                SuperInvoke.Run(() =>
                {
                    Player.Instance.FoundNewInventoryItem(ItemCode.PenWithBlood);
                    Player.Instance.Inventory.RemoveSelectedItem();
                }, bloodUsableObject.UseDelay());
            }
            else if(Player.Instance.Inventory.SelectedItem == null)
            {
                PlayNarration("Blood", bloodUsableObject.UseDelay());
            }
            else
            {
                PlayWrongItemUsePhrase();

            }
        }
        else if (selectedObject == letterUsableObject.gameObject)
        {
            // While the ghost has not died, clicking the letter reads it and summons the ghost.
            // The letter stays unusable until DoSpawnGhost enables it again.
            if (!ghost.isGhostDied)
            {
                ghost.isAlive = true;
                letterUsableObject.CanBeUsed = false;

                // The black screen delay is n minus 1.5: 4.5 s on the first read, when the love
                // story line plays at 2 s, and 1 s on later reads. The played flag is set below,
                // after n is chosen, so the first read still gets 6.
                float n = 0;
                if(isUnfinishedLoveStoryPlayed)
                {
                    n = 2.5f;
                }
                else
                {
                    n = 6f;
                }
                if (!ghost.isLetterCorrected && !isUnfinishedLoveStoryPlayed)
                {
                    PlayNarration("UnfinishedLoveStory", 2f);
                    isUnfinishedLoveStoryPlayed = true;
                }

                SuperInvoke.Run(() =>
                {
                    // The flag makes this effect play only once across reads, unless the quill
                    // branch clears it.
                    if (!isBlackScreenPlayedEffect)
                    {
                        blackScreenParticle.Play();
                        isBlackScreenPlayedEffect = true;
                    }
                }, n - 1.5f);


                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.PenWithoutBlood))
                {
                    PlayNarration("TheQuillPenIsDry", 1f);
                }

                // Writing with the bloody quill finishes the letter. The usable is deactivated,
                // the ghost's running coroutines stop, and the pen is removed. The rewritten
                // letter is then shown for reading after 1 s, with narration at 2.5 s, and user
                // control is disabled here.
                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.PenWithBlood))
                {
                    letterUsableObject.Deactivated = true;
                    ghost.StopAllCoroutines();

                    ghost.isLetterCorrected = true;
                    ghost.shouldRead = true;

                    Player.Instance.Inventory.RemoveSelectedItem();
                    letterRewriteSound.PlayDelayed(1f);

                    SuperInvoke.Run(() =>
                    {
                        Player.Instance.FoundInventoryItemJustForRead(ItemCode.LibraryLetterRewritten);
                    }, 1);

                    PlayNarration("LetMeHelpYou", 2.5f);

                    GameManager.Instance.DisableUserControl();
                    SuperInvoke.Run(() =>
                    {
                        // The flag is cleared first so that the black screen plays again at 5 s
                        // even if this read already played it.
                        isBlackScreenPlayedEffect = false;
                        if (!isBlackScreenPlayedEffect)
                        {
                            blackScreenParticle.Play();
                            isBlackScreenPlayedEffect = true;
                        }
                    }, 5);

                }
                else
                {
                    SuperInvoke.Run(() =>
                    {
                        Player.Instance.FoundInventoryItemJustForRead(ItemCode.LibraryLetterOriginal);
                    }, 1);
                }

                SpawnGhost(2f);
            }
            else
            {
                // Once the ghost has died, the letter becomes an ordinary pickup of the rewritten
                // version.
                letterUsableObject.Deactivated = true;
                SuperInvoke.Run(() =>
                {
                    Player.Instance.FoundNewInventoryItem(ItemCode.LibraryLetterRewritten);
                    letterObject.SetActive(false);
                }, 1);
            }

        }

        //Scene usable
        if (selectedObject == bigPictureUsable.gameObject)
        {
            PlayNarration("HeLooksHappy", bigPictureUsable.UseDelay());
        }
        else if (selectedObject == trophyUsable.gameObject)
        {
            PlayNarration("IHaventSeenAnythingLikeThis", trophyUsable.UseDelay());
        }
        else if (selectedObject == pictureModernUsable.gameObject)
        {
            PlayNarration("IDontReallyLikeModernArt", pictureModernUsable.UseDelay());
        }
        else if (selectedObject == pictureDarkUsable.gameObject)
        {
            PlayNarration("VeryDarkThemePortrait", pictureDarkUsable.UseDelay());
        }
        else if (selectedObject == ropeUsable.gameObject)
        {
            // The first rope use plays one line, and every later use plays the other.
            if (!ropeUsed)
            {
                PlayNarration("Gallows", ropeUsable.UseDelay());
                ropeUsed = true;
            }
            else
            {
                PlayNarration("IfYouWantToScareSomeone", ropeUsable.UseDelay());

            }
        }
        else if (selectedObject == boxUsable.gameObject)
        {
            PlayNarration("JustAnOldWoodenBox", boxUsable.UseDelay());
        }
        else if (selectedObject == bookUpUsable.gameObject)
        {
            PlayNarration("BookOfReflections", bookUpUsable.UseDelay());
        }
        else if (selectedObject == inkBottleUsable.gameObject)
        {
            PlayNarration("NoInkIsLeft", inkBottleUsable.UseDelay());
        }
    }

    /// <summary>
    /// Stopping any pending spawn first means repeated reads within the delay produce a single
    /// spawn, timed from the latest read.
    /// </summary>
    void SpawnGhost(float delayToSpawn = 0f)
    {
        if(spawnGhostRutin != null)
        {
            StopCoroutine(spawnGhostRutin);
        }
        spawnGhostRutin = StartCoroutine(DoSpawnGhost(delayToSpawn));
    }

    /// <summary>
    /// After the delay it waits for narration to finish. It then shows and spawns the ghost, counts
    /// the spawn, records it in persistent memory and makes the letter usable again.
    /// </summary>
    IEnumerator DoSpawnGhost(float delay)
    {
        yield return new WaitForSeconds(delay);

        while(IsNarrationPlaying())
        {
            yield return null;
        }

        libraryGhost.SetActive(true);
        ghost.SpawnGhost(2);
        spawnedTimes++;
        Player.Instance.PushToPersistentMemory("GhostSpawnedInLib2", true);
        letterUsableObject.CanBeUsed = true;
        yield return null;
    }

    public override void PlayerSelectedItemChanged()
    {

    }

    public void PlayNarrationIShouldRewrite()
    {
        PlayNarration("IShouldRewrite", 1f);
    }

    public void PlayNarrationTheGhostIsObsessed()
    {
        PlayNarration("TheGhostIsObsessed");
    }

    public void PlayNarrationYouPoorSoul()
    {
        PlayNarration("YouPoorSoul");
        AchievementUnlock("ACH_LOVE_DOCTOR", 1f);
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
        // A deactivated letter means the letter was finished or taken, so its object is hidden and
        // the ghost is destroyed shortly after load.
        if (letterUsableObject.Deactivated)
        {
            letterObject.SetActive(false);
            if (ghost.gameObject != null)
            {
                Destroy(ghost.gameObject, 0.1f);
            }
        }

        if(bulletsUsable.Deactivated)
        {
            pistolBulletsItem.SetActive(false);
        }
        // The first-visit cutscene runs only for a player who enters below y 3, started together
        // with its skip checker.
        if (isFirstVisitOnScene)
        {
            if(Player.Instance.transform.position.y < 3f)
            {
                firstVisitCutsceneCoroutine = StartCoroutine(LetterCutScene());
                skipCutsceneCheckerCoroutine = StartCoroutine(SkipCutsceneChecker());
            }
        }
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        GameState.SaveState(ObjectID, currentState);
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
    /// Only the letter asks for the use cursor, and only while either quill is selected.
    /// </summary>
    public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {
        if(usableObject == letterUsableObject)
        {
            return Player.Instance.IsSelectedItemCodeEquals(ItemCode.PenWithoutBlood)|| Player.Instance.IsSelectedItemCodeEquals(ItemCode.PenWithBlood);
        }
        else
        {
            return false;
        }

    }
    protected override bool ShouldSpawnRandomEnemy()
    {
        // Random enemies need both a secret lab visit and a deactivated letter. Then values 4 to 9
        // of Range(0, 10) pass, a 60 percent chance.
        if (GameState.IsSceneVisitedAlready("Map_SecretLab") && letterUsableObject.Deactivated)
        {
            return UnityEngine.Random.Range(0, 10) > 3;
        }
        else
        {
            return false;
        }
    }
    void AchievementUnlock(string achievementID, float delay = 0)
    {
        StartCoroutine(DoAchievemenUnlock(delay, achievementID));
    }
    /// <summary>
    /// Waits the delay and then the current narration, and calls the unlock only if the achievement
    /// is not already unlocked.
    /// </summary>
    IEnumerator DoAchievemenUnlock(float delay, string achievementID)
    {
        yield return new WaitForSeconds(delay);

        while (IsNarrationPlaying())
        {
            yield return null;
        }

        if (!AchievementsManager.IsAchievementUnlocked(achievementID))
        {
            AchievementsManager.AchievementUnlocked(achievementID);
        }
        yield return null;
    }
}
