using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JacobGames.SuperInvoke;
using Rewired;
using UnityEngine.UI;

/// <summary>
/// Library room with three small candles, a big candle, three attacking books and two notes that
/// drop from the first two books. The books attack once all three small candles are out and the big
/// candle has been snuffed; relighting any candle kills them.
/// </summary>
public class Library3 : SceneBase
{
    [SerializeField]
    public GameObject pen;
    public UsableObject  penUsableObject;
    public UsableObject pergamenUsable;
    public UsableObject ladderUsabble;
    public UsableObject bookshelfUsable;
    public UsableObject candle_1_UsableObject;
    public UsableObject candle_2_UsableObject;
    public UsableObject candle_3_UsableObject;
    public UsableObject luggageUsableObject;
    public GameObject candle_1, candle_2, candle_3;
    public GameObject booksEnemy1, booksEnemy2, booksEnemy3;
    public GameObject note1, note2;
    public UsableObject note1Usable, note2Usable;
    public SmoothLight[] lights;
    public Ladder ladder;
    public CameraViewTriggerMultipleCollider topCamCollider;
    public PlayerDetectorCollider ladderBackCollider,ladderTopBackCollider;
    public Transform ladderWaypoint, ladderTopWaypoint;
    public GameObject cameraPath;
    public CameraViewTriggerMultipleCollider defaultCamView;
    public SceneChanger[] sceneChangersTop, sceneChangersDown;

    private bool isBooksAttacking;
    private bool isCandleBigOff;
    private bool shouldDisplayOneLiner;
    private bool book1Died, book2Died, book3Died;
    private bool isPlayerBehindLadder, isTopPlayerBehindLadder;
    private bool isShakespeareNarrationPlayed;

    private float currentIntesity;
    //AUdio
    public AudioClip candleFire, candleBlow, candleOffSnuffer;

    
    Coroutine firstVisitCutsceneCoroutine;
    Coroutine skipCutsceneCheckerCoroutine;
    
    Animator playerAnimator;

    /// <summary>
    /// Lowered by 3 for each book killed in this room.
    /// </summary>
    public int attackRandom = 15;
    public bool booksAlive = true;
    private int gotNotesInThisLibrary;
    /// <summary>
    /// The cutscene camera path stays off until a first visit starts the cutscene.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        cameraPath.SetActive(false);

        if (Player.Instance != null)
        {
            playerAnimator = Player.Instance.GetComponent<Animator>();
        }
    }

    public override void Start()
    {
        base.Start();


        ladderBackCollider.AddActionForPlayerEnters(() =>
        {
            isPlayerBehindLadder = true;
        });
        
        ladderBackCollider.AddActionForPlayerExit(() =>
        {
            isPlayerBehindLadder = false;
        });
        
        ladderTopBackCollider.AddActionForPlayerEnters(() =>
        {
            isTopPlayerBehindLadder = true;
        });
        
        ladderTopBackCollider.AddActionForPlayerExit(() =>
        {
            isTopPlayerBehindLadder = false;
        });
    }


    /// <summary>
    /// Notes that are still uncollected can only be used once their book has died, so a reload
    /// restores that gate from the loaded book flags. Each note's usable is also moved onto its
    /// note object.
    /// </summary>
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        if (penUsableObject.Deactivated)
        {
            pen.SetActive(false);
        }
        
        if (note1Usable.Deactivated)
        {
            note1.SetActive(false);
        }
        else
        {
            note1Usable.CanBeUsed = book1Died;
            note1Usable.gameObject.transform.position= note1.transform.position;
        }

        if (note2Usable.Deactivated)
        {
            note2.SetActive(false);
        }
        else
        {
            note2Usable.CanBeUsed = book2Died;
            note2Usable.gameObject.transform.position = note2.transform.position;
        }

        if (isFirstVisitOnScene)
        {
            firstVisitCutsceneCoroutine = StartCoroutine(CutScene());
            skipCutsceneCheckerCoroutine = StartCoroutine(SkipCutsceneChecker());
        }
    }

    public override void Update()
    {
        base.Update();

        // booksAlive makes this run only once, on the frame all three books are dead.
        if (book1Died && book2Died && book3Died && booksAlive)
        {
            booksAlive = false;
            GameManager.Instance.DeactivateCursorLight();
            foreach (var light in lights)
            {
                light.gameObject.SetActive(true);
            }
        }
        
        // isBooksAttacking is set at the start of BookAttack, so only one attack coroutine starts
        // while the candles stay out.
        if (!candle_1.activeSelf && !candle_2.activeSelf && !candle_3.activeSelf && isCandleBigOff && !isBooksAttacking && booksAlive )
        {
            StartCoroutine(BookAttack());
        }
        if (isBooksAttacking)
        {
            // KillBooks clears isBooksAttacking at once, so lighting a candle starts it only once
            // per attack.
            if (candle_1.activeSelf || candle_2.activeSelf || candle_3.activeSelf)
            {
                StartCoroutine(KillBooks());
            }

        }

        // The floor is split at y = 10: below it only the lower scene changers can fire, above it
        // only the upper ones. Both arrays must hold at least two entries.
        if (Player.Instance.transform.position.y < 10f)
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

        // The candles switch to torch use while the torch is out, so the interaction matches the
        // light source.
        if (Player.Instance.torchObject.activeSelf)
        {
            candle_1_UsableObject.useMode = UsableObjectUseMode.TorchFire;
            candle_2_UsableObject.useMode = UsableObjectUseMode.TorchFire;
            candle_3_UsableObject.useMode = UsableObjectUseMode.TorchFire;
        }
        else
        {
            candle_1_UsableObject.useMode = UsableObjectUseMode.NormalUse;
            candle_2_UsableObject.useMode = UsableObjectUseMode.NormalUse;
            candle_3_UsableObject.useMode = UsableObjectUseMode.NormalUse;
        }

        // Climbing from behind the ladder goes through PrepareToClimb, which walks the player to
        // the waypoint first.
        ladderUsabble.CanBeUsed = !isPlayerBehindLadder;

    }
    
    /// <summary>
    /// Runs after animation, so during the climb animations the player's x and z are pinned to the
    /// ladder line and only y can change.
    /// </summary>
    private void LateUpdate()
    {
        if (Player.Instance.IsClimbingOnLadder)
        {
            if (playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("climbingLadder_climbingDown") ||
                playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("climbingLadder_climbing"))
            {
                Player.Instance.transform.position =
                    new Vector3(-6.1f, Player.Instance.transform.position.y, -5.4f);
            }
        }
    }
    private void LightsOn()
    {
        candle_3_UsableObject.CanBeUsed = true;
        foreach (var light in lights)
        {
            var lightt = light;
            GameManager.Instance.DeactivateCursorLight();
        }
    }
    
    /// <summary>
    /// Blocks input and swaps in the camera path for the full 13 s. SkipCutsceneChecker undoes the
    /// same steps if the player skips.
    /// </summary>
    IEnumerator CutScene()
    {
        GameManager.Instance.DisableUserControl();
        DisableCamViewColliders();
        cameraPath.SetActive(true);
        yield return new WaitForSeconds(13f);
        EnableCamViewColliders();
        cameraPath.SetActive(false);
        GameManager.Instance.EnableUserControl();
        StopCoroutine(skipCutsceneCheckerCoroutine);
        yield return null;
    }

    /// <summary>
    /// Waits for a skip, then stops the cutscene and restores the cameras and control that CutScene
    /// would have restored. It also forces the default view so the camera does not stay on the
    /// path.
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
            cameraPath.SetActive(false);
            EnableCamViewColliders();
            defaultCamView.ForcedActivation();
            GameManager.Instance.EnableUserControl();
        }

        yield return null;
    }

    /// <summary>
    /// Only books that are still alive are respawned, so an attack after a reload brings back only
    /// the survivors.
    /// </summary>
    private void SpawnBooks()
    {
        if (!book1Died)
        {
            booksEnemy1.SetActive(true);
        }

        if (!book2Died)
        {
            booksEnemy2.SetActive(true);
        }

        if (!book3Died)
        {
            booksEnemy3.SetActive(true);
        }
        
        MusicManager.Instance.PlayEnemyArrivedEffect();
    }
    /// <summary>
    /// The flag is set before the first yield so Update does not start a second attack on the next
    /// frame. The books appear 2 s after the narration begins.
    /// </summary>
    IEnumerator BookAttack()
    {
        isBooksAttacking = true;
        PlayNarration("IAlwaysSaid", 3f);
        yield return new WaitForSeconds(2f);
        SpawnBooks();
        yield return null;
    }
    /// <summary>
    /// Hit strength 1000 is used so each hit kills its book. The hits are staggered at 1 s, 0.75 s
    /// and 1 s under the full camera view, and the per-area cameras come back 2 s after the last
    /// hit.
    /// </summary>
    IEnumerator KillBooks()
    {
        isBooksAttacking = false;
        yield return new WaitForSeconds(1f);
        SwitchToFullCameraView();
        booksEnemy1.gameObject.GetComponent<Book>().GetHit(transform.position, 1000);
        yield return new WaitForSeconds(.75f);
        booksEnemy2.gameObject.GetComponent<Book>().GetHit(transform.position, 1000);
        yield return new WaitForSeconds(1f);
        booksEnemy3.gameObject.GetComponent<Book>().GetHit(transform.position, 1000);
        yield return new WaitForSeconds(2f);
        EnableCamViewColliders();
        yield return null;
    }

    private void SwitchToFullCameraView()
    {
        DisableCamViewColliders();
        defaultCamView.gameObject.SetActive(true);
        defaultCamView.ForcedActivation();
    }
    
    /// <summary>
    /// Each pickup grants the lowest-numbered diary note the player lacks, so the item depends on
    /// what was collected elsewhere. The advisor hint fires on the second pickup in this room.
    /// </summary>
    private void CheckForNotes()
    {
        if (!Player.Instance.HasPlayerItem(ItemCode.DiaryNote1))
        {
            Player.Instance.FoundNewInventoryItem(ItemCode.DiaryNote1);
        }else if (!Player.Instance.HasPlayerItem(ItemCode.DiaryNote2))
        {
            Player.Instance.FoundNewInventoryItem(ItemCode.DiaryNote2);
        }else if (!Player.Instance.HasPlayerItem(ItemCode.DiaryNote3))
        {
            Player.Instance.FoundNewInventoryItem(ItemCode.DiaryNote3);
        }
       
        gotNotesInThisLibrary++;

        if (gotNotesInThisLibrary == 2)
        {
            ActivateAdvisorBibleWithDelay(2f);
        }
    }
    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);
        
        // Fire is sampled when the object is used, not when the delayed action runs.
        var hasFire = false;

        if (Player.Instance.torchObject.activeSelf || Player.Instance.IsSelectedItemCodeEquals(ItemCode.Matches))
        {
            hasFire = true;
        }
        
        // Deactivated is set at once so the note cannot be used twice during the use delay.
        if (selectedObject == note1Usable.gameObject)
        {
            note1Usable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                note1.SetActive(false);
                CheckForNotes();
            }, note1Usable.UseDelay());
            AchievementsManager.ProgressAchievement("ACH_LORE_MASTER", 2f);
        }
        
        if (selectedObject == note2Usable.gameObject)
        {
            note2Usable.Deactivated = true;

            SuperInvoke.Run(() =>
            {
                note2.SetActive(false);
                CheckForNotes();
            },note2Usable.UseDelay());
            AchievementsManager.ProgressAchievement("ACH_LORE_MASTER", 2f);
        }
        
        if (selectedObject == penUsableObject.gameObject)
        {
            penUsableObject.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.PenWithoutBlood);
                pen.SetActive(false);
            }, penUsableObject.UseDelay());
        }

        if (selectedObject == pergamenUsable.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                Player.Instance.ReadItem(ItemCode.PergamenAtLibrary);
                shouldDisplayOneLiner = true;
            }, pergamenUsable.UseDelay());
        }
        
        if (selectedObject == bookshelfUsable.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                PlayNarration("TooMuchToHandle");
            }, bookshelfUsable.UseDelay());
        }
        
        if (selectedObject == candle_1_UsableObject.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                if (hasFire)
                {
                    candle_1.SetActive(true);
                    CandleFireSound(candle_1_UsableObject.gameObject);
                }
                else if (candle_1.activeSelf)
                {
                    if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.CandleSnuffer))
                    {
                        CandleBlowSnufferSound(candle_1_UsableObject.gameObject);
                    }
                    else
                    {
                        CandleBlowSound(candle_1_UsableObject.gameObject);
                    }
                    SuperInvoke.Run(() =>
                    {
                        candle_1.SetActive(false);
                    }, 0.2f);
                }
            }, candle_1_UsableObject.UseDelay());
        }

        if (selectedObject == candle_2_UsableObject.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                if (hasFire)
                {
                    candle_2.SetActive(true);
                    CandleFireSound(candle_2_UsableObject.gameObject);
                }
                else if (candle_2.activeSelf)
                {
                    if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.CandleSnuffer))
                    {
                        CandleBlowSnufferSound(candle_2_UsableObject.gameObject);
                    }
                    else
                    {
                        CandleBlowSound(candle_2_UsableObject.gameObject);
                    }
                    SuperInvoke.Run(() =>
                    {
                        candle_2.SetActive(false);
                    }, 0.2f);
                }
            }, candle_2_UsableObject.UseDelay());
        }
        // The big candle cannot be put out by blowing. The blow sound plays and it relights after
        // UseDelay(0.5f). Only the candle snuffer puts it out for good, which arms the book attack
        // and uses up the snuffer. The lighting branch runs 0.5 s earlier than the other candles.
        if (selectedObject == candle_3_UsableObject.gameObject)
        {
            SuperInvoke.Run(() =>
            {
                if (hasFire)
                {
                    candle_3.SetActive(true);
                    CandleFireSound(candle_3_UsableObject.gameObject);
                }
                else if (candle_3.activeSelf)
                {
                    SuperInvoke.Run(() =>
                    {
                        candle_3.SetActive(false);
                    }, 0.2f);
                }
            }, candle_3_UsableObject.UseDelay() - 0.5f);
            if (!Player.Instance.IsSelectedItemCodeEquals(ItemCode.CandleSnuffer))
            {
                CandleBlowSound(candle_3_UsableObject.gameObject);
                SuperInvoke.Run(() =>
                {
                    if (!candle_3.activeSelf)
                    {
                        candle_3.SetActive(true);
                    }
                }, candle_3_UsableObject.UseDelay(.5f));
            }
            else
            {
                CandleBlowSnufferSound(candle_3_UsableObject.gameObject);
                isCandleBigOff = true;
                candle_3_UsableObject.Deactivated = true;
                Player.Instance.Inventory.RemoveSelectedItem();
            }
        }
        if (selectedObject == luggageUsableObject.gameObject)
        {
            luggageUsableObject.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.PistolBullet, 6);
            }, luggageUsableObject.UseDelay());
        }

        // Behind the ladder the player first walks to a waypoint. The top waypoint gets a longer
        // head start, 4 s against 2 s. After 3 s the top camera is forced on if a climb is under
        // way.
        if (selectedObject == ladderUsabble.gameObject)
        {
            Player.Instance.UseNoneInHand();
            if (!ladder.ShouldClimbDown)
            {
                if (isPlayerBehindLadder)
                {
                    StartCoroutine(PrepareToClimb(ladderWaypoint.transform.position, 2f));
                }
                else
                {
                    ladder.Climb();
                }
            }
            else
            {
                if (isTopPlayerBehindLadder)
                {
                    StartCoroutine(PrepareToClimb(ladderTopWaypoint.transform.position, 4f));
                }
                else
                {
                    ladder.Climb();
                }
            }

           
            SuperInvoke.Run(() =>
            {
                if (Player.Instance.IsClimbingOnLadder)
                {
                    topCamCollider.ForcedActivation();
                }
            }, 3f);
        }
    }

    /// <summary>
    /// If direct movement is active, the nav agent is turned on so the player can walk to the
    /// waypoint. The climb starts only after the delay and once the player is in use range, which
    /// may mean waiting many frames.
    /// </summary>
    private IEnumerator PrepareToClimb(Vector3 pos, float climbDelay = 1f)
    {
        Player.Instance.IsPreparingToAdjustPosition = true;
        if (Player.Instance.IsDirectCharacterMovement)
        {
            Player.Instance.GetAgent().enabled = true;
        }
        Player.Instance.GetAgent().ResetPath();
        Player.Instance.SetAgentDestinationPos(pos);
        yield return new WaitForSeconds(climbDelay);
        while (!ladderUsabble.IsPlayerCloseToUse())
        {
            yield return null;
        }
        Player.Instance.UseSceneUsableObject(ladderUsabble, true);
        ladder.Climb();
        yield return null;
    }
    private void CandleBlowSound(GameObject obj)
    {
        var candleSfxObj = obj.GetComponent<AudioSource>();
        candleSfxObj.clip = candleBlow;
        candleSfxObj.Play();
    }

    private void CandleBlowSnufferSound(GameObject obj)
    {
        var candleSfxObj = obj.GetComponent<AudioSource>();
        candleSfxObj.clip = candleOffSnuffer;
        candleSfxObj.Play();
    }

    private 
        void CandleFireSound(GameObject obj)
    {
        var candleSfxObj = obj.GetComponent<AudioSource>();
        candleSfxObj.clip = candleFire;
        candleSfxObj.Play();
    }
    
    /// <summary>
    /// Every key must be present in savedState, because the casts throw on a missing entry.
    /// </summary>
    public override void LoadState()
    {
        base.LoadState();
        if (savedState != null)
        {
            candle_1.SetActive((bool)savedState["Candle_1"]);
            candle_2.SetActive((bool)savedState["Candle_2"]);
            candle_3.SetActive((bool)savedState["Candle_3"]);
            book1Died = (bool) savedState["Book1_Died"];
            book2Died = (bool) savedState["Book2_Died"];
            book3Died = (bool) savedState["Book3_Died"];
            isCandleBigOff = (bool) savedState["BigCandle"];
        }
    }

    /// <summary>
    /// Keys must match those read in LoadState. Add throws if a key is already in currentState.
    /// </summary>
    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        currentState.Add("Candle_1",candle_1.activeSelf);
        currentState.Add("Candle_2",candle_2.activeSelf);
        currentState.Add("Candle_3",candle_3.activeSelf);
        currentState.Add("Book1_Died",book1Died);
        currentState.Add("Book2_Died",book2Died);
        currentState.Add("Book3_Died",book3Died);
        currentState.Add("BigCandle",isCandleBigOff);

        GameState.SaveState(ObjectID,currentState);
    }

    public override void PlayerSelectedItemChanged()
    {

    }
    public override void InventoryModeOff()
    {
        base.InventoryModeOff();
     
        if (shouldDisplayOneLiner)
        {
            PlayNarration("TheKnowledgeHunt");
            shouldDisplayOneLiner = false;
        }
    }

    public override void InventoryModeOn()
    {
        base.InventoryModeOn();
    }

    /// <summary>
    /// Book 3 drops no note. Notes 1 and 2 are moved to the dead book's note position and become
    /// usable.
    /// </summary>
    public override void EnemyDied(EnemyBase enemy)
    {
        base.EnemyDied(enemy);

        if (enemy.ObjectID == "Book_Enemy_1")
        {
            note1Usable.gameObject.transform.position= note1.transform.position;
            note1Usable.CanBeUsed = true;
            book1Died = true;
            attackRandom -= 3;
            ToucheShakespeare();
        }

        if (enemy.ObjectID == "Book_Enemy_2")
        {
            note2Usable.gameObject.transform.position= note2.transform.position;
            note2Usable.CanBeUsed = true;
            book2Died = true;
            attackRandom -= 3;
            ToucheShakespeare();
        }

        if (enemy.ObjectID == "Book_Enemy_3")
        {
            book3Died = true;
            attackRandom -= 3;
            ToucheShakespeare();
        }

    }

    /// <summary>
    /// Plays only while another narration is playing, and at most once per scene instance because
    /// the flag is not saved.
    /// </summary>
    private void ToucheShakespeare()
    {
        if (IsNarrationPlaying() && !isShakespeareNarrationPlayed)
        {
            PlayNarration("ToucheShakespeare");
            isShakespeareNarrationPlayed = true;
        }
    }
    
    /// <summary>
    /// The candles show the use cursor only when the player holds a fire source. The big candle
    /// also shows it for the snuffer.
    /// </summary>
    public override  bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {
        if (usableObject == candle_1_UsableObject || usableObject == candle_2_UsableObject )
        {
            return Player.Instance.ItemInHand == ItemCode.Torch || 
                   Player.Instance.IsSelectedItemCodeEquals(ItemCode.Matches);
        }
        if (usableObject == candle_3_UsableObject)
        {
            return Player.Instance.ItemInHand == ItemCode.Torch || 
                   Player.Instance.IsSelectedItemCodeEquals(ItemCode.Matches)
                   || Player.Instance.IsSelectedItemCodeEquals(ItemCode.CandleSnuffer); 
        }
        
        return false;
    }

    /// <summary>
    /// Random enemies only appear after the secret lab has been visited and all books are dead,
    /// with a 6 in 10 chance: Range(0, 10) greater than 3.
    /// </summary>
    protected override bool ShouldSpawnRandomEnemy()
    {
        if (GameState.IsSceneVisitedAlready("Map_SecretLab") && book1Died && book2Died && book3Died)
        {
            return UnityEngine.Random.Range(0, 10) > 3;
        }

        return false;
    }

    public override void LeavingScene()
    {
        base.LeavingScene();
        CancelAdvisorBible();
    }
}
