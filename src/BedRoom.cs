/*
 * Runs the bedroom scene around a seated zombie lady who sings while the player solves the room:
 * putting the doll into the bed, or killing her, makes a key drop that opens the wardrobe, which
 * gives the mirror and the bell. Awake records her starting pose and attaches four audio sources
 * to her, and Start routes them to the effects mixer and starts the attack-type loop, the delayed
 * song and the hit reaction. AttackPlayer, reached from a hit or from a 40-second timer scheduled
 * after loading, makes her stand up and fight unless the doll is already in the bed.
 * PutDollIntoBed and GoAndSitBack calm her and drop the key, and the saved doll, key and stand-up
 * count are restored on the next visit.
 */
using System.Collections;
using JacobGames.SuperInvoke;
using UnityEngine;

public class BedRoom : SceneBase
{
    /* Public GameObjects */

    public GameObject flowerUsable;
    public GameObject wardrobeUsable;
    public GameObject bedUsable;
    public GameObject keyUsable;
    public UsableObject noteUsable;
    public UsableObject zombieUsable;
    public UsableObject knightUsable;
    public GameObject noteItem;
    public GameObject dollInBed;
    public GameObject book;

    public Zombie zombieLady;

    private Vector3 initialZombiePos;
    private Quaternion initialZombieRot;

    private AudioSource mommysHere;
    private AudioSource lalaSong;
    private AudioSource runAudioEffect;
    private AudioSource keyFallen;

    public AudioClip mommysHereClip;
    public AudioClip lalaSongClip;
    public AudioClip runnnClip;
    public AudioClip keyFallenClip;

    public CameraViewTriggerMultipleCollider zombieKeyDroppingCamCollider;
    public CameraViewTriggerMultipleCollider enteringDefaultCamView;
    public CameraViewTriggerMultipleCollider bedCamView;
    public Transform enteringCutsceneStartCamView;

    /// <summary>
    /// Counts stand-ups across visits; it is saved and loaded, so reaching 2 can happen over two
    /// separate visits.
    /// </summary>
    private int zombieLadyStandUpTimes = 0;

    /// <summary>
    /// Kept so SkipCutsceneChecker can stop the cutscene, and so the cutscene can stop the checker
    /// once it ends by itself.
    /// </summary>
    private Coroutine firstVisitCutsceneCoroutine;
    private Coroutine skipCutsceneCheckerCoroutine;

    public override void Awake()
    {
        base.Awake();

        if (zombieLady != null)
        {
            initialZombiePos = zombieLady.transform.position;
            initialZombieRot = zombieLady.transform.rotation;
            zombieLady.CurrentScene = this;
        }
        // The sources sit on the zombie's own object, so the songs and effects play from her
        // position.
        mommysHere = zombieLady.gameObject.AddComponent<AudioSource>();
        mommysHere.clip = mommysHereClip;
        lalaSong = zombieLady.gameObject.AddComponent<AudioSource>();
        lalaSong.clip = lalaSongClip;
        runAudioEffect = zombieLady.gameObject.AddComponent<AudioSource>();
        runAudioEffect.clip = runnnClip;
        keyFallen = zombieLady.gameObject.AddComponent<AudioSource>();
        keyFallen.clip = keyFallenClip;
    }

    public override void Start()
    {
        base.Start();

        mommysHere.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        lalaSong.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        runAudioEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        keyFallen.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;        

        StartCoroutine(ChangeAttackTypes());

        Invoke("PlayLalaSong", 1.5f);

        // A hit reaction that only starts an attack when she is not already in a melee attack, so
        // repeated hits do not restart it.
        zombieLady.SetHitNotificationAction(() =>
        {
            if (!zombieLady.IsMeleeAttackPlayerRunning)
            {
                lalaSong.Stop();
                book.SetActive(false);
                zombieLady.IgnorePlayer = false;
                AttackPlayer();
            }
        });
    }

    /// <summary>
    /// Runs 1.5 seconds after Start through Invoke; the song replaces the background music only
    /// while she is alive.
    /// </summary>
    void PlayLalaSong()
    {
        if (zombieLady != null && zombieLady.IsAlive)
        {
            lalaSong.Play();
            MusicManager.Instance.FadeOutAndStopMusic();
        }
    }

    public override void Update()
    {
        base.Update();

        if (zombieLady != null)
        {
            // Whenever she is attacking or in a melee attack, any pause on her attack is lifted
            // every frame.
            if (zombieLady.IsAttacking || zombieLady.IsMeleeAttackPlayerRunning)
            {
                zombieLady.UnPauseAttacking();
            }
        }
    }

    /// <summary>
    /// Every 2 seconds, while she is not attacking, picks animator AttackType 0 or 1 (the upper
    /// bound is exclusive), then waits a further 2 seconds, so a new type is picked about every 4
    /// seconds; the loop ends once she is gone or dead.
    /// </summary>
    IEnumerator ChangeAttackTypes()
    {
        while (zombieLady != null && zombieLady.IsAlive)
        {
            if (!zombieLady.IsAttacking)
            {
                int attackType = Random.Range(0, 2);

                zombieLady.Animator.SetInteger("AttackType", attackType);
                yield return new WaitForSeconds(2f);
            }
            yield return new WaitForSeconds(2f);
        }
    }


    void AttackPlayer()
    {
        // With the doll in the bed she is pacified, so neither a hit nor the 40-second timer
        // starts a fight.
        if (!dollInBed.activeSelf)
        {
            if (zombieLady != null && zombieLady.IsAlive)
            {
                zombieUsable.CanBeUsed = false;
                zombieLady.IgnorePlayer = false;
                lalaSong.Stop();
                MusicManager.Instance.PlayInGameBgMusic();
                // This Play overload takes a delay counted in samples, so the run effect starts a
                // little after the call.
                runAudioEffect.Play(50000);

                // A seated zombie first slides off the chair for 1.2 seconds and stands up, and
                // only attacks 2 seconds later; a standing one attacks at once.
                if (zombieLady.IsSitting)
                {
                    book.SetActive(false);
                    LeanTween.move(zombieLady.gameObject, new Vector3(12.4f, 0.8666663f, -8.9f), 1.2f);
                    ZombieLadyStandUp();
                    zombieLady.DelayedAttackPlayer(2f);
                    PlayNarration("IToldYouToBringDemonHunterSuff", 3f);
                }
                else
                {
                    zombieLady.AttackPlayer();
                }
            }
        }
    }

    /// <summary>
    /// The second stand-up, which can also come from an earlier visit through the saved count,
    /// brings in the advisor bible.
    /// </summary>
    void ZombieLadyStandUp()
    {
        zombieLady.StandUp();
        zombieLadyStandUpTimes++;
        Debug.Log(string.Format("ZombiLady Stand Up: {0} :Times", zombieLadyStandUpTimes));
        if (zombieLadyStandUpTimes == 2)
        {
            ActivateAdvisorBible();
        }
    }

    /// <summary>
    /// Walks her back to the chair with user control disabled until she sits. Each pass re-sends
    /// the destination and waits 0.1 seconds; while she is more than 1 unit from the chair point it
    /// waits another 0.1 seconds and tries again. Within 1 unit the agent is turned off so the
    /// tweens can rotate her back to the recorded rotation and move her to the recorded seat, then
    /// the key drops, the achievement is granted and the song resumes, matching the seated branch
    /// of PutDollIntoBed.
    /// </summary>
    IEnumerator GoAndSitBack()
    {
        GameManager.Instance.DisableUserControl();
        
        while (!zombieLady.IsSitting)
        {
            zombieLady.IgnorePlayer = true;
            zombieLady.StopMeleeAttackPlayer();

            zombieLady.SetAgentDestination(new Vector3(12.4f, 0.8666663f, -9.39f));
            zombieLady.Agent.stoppingDistance = 0.5f;
            SetZombieToDeafultLayer();
            zombieUsable.Deactivated = true;
            yield return new WaitForSeconds(0.1f);
            MusicManager.Instance.FadeOutAndStopCombatThemeMusic();
            if (Vector3.Distance(zombieLady.transform.position, new Vector3(12.4f, 0.8666663f, -9.39f)) > 1)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                zombieLady.Agent.enabled = false;

                LeanTween.rotate(zombieLady.gameObject, initialZombieRot.eulerAngles, 1f);
                yield return new WaitForSeconds(1f);

                LeanTween.move(zombieLady.gameObject, initialZombiePos, 1f);
                zombieLady.SitDown();
                SetZombieToDeafultLayer();
                yield return new WaitForSeconds(1f);

                book.SetActive(true);
                keyFallen.Play();
                keyUsable.SetActive(true);
                MusicManager.Instance.PlayInGameBgMusic();
                AchievementUnlock("ACH_BEDROOM_ZOMBIE_LADY", 0f);
                CancelAdvisorBible();
                lalaSong.Play();

                
                EnableCamViewCollidersWithDelay(2f);

                
            }            
        }
        GameManager.Instance.EnableUserControl();
        
    }



    /// <summary>
    /// Dispatches on the object the player used; the base call runs first, and each branch below
    /// handles one object in the room.
    /// </summary>
    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        if (selectedObject == flowerUsable)
        {
            PlayNarration("SmellsLikeHoney");
        }
        else if (selectedObject == wardrobeUsable)
        {
            UsableObject wardrobeUsableObject = wardrobeUsable.GetComponent<UsableObject>();

            if (wardrobeUsableObject.Deactivated)
            {
                PlayNarration("Empty");
            }
            else
            {
                // Only Key1 opens the wardrobe. Marking it deactivated right away makes a second
                // use before the delay ends report it as empty instead of unlocking it twice.
                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key1))
                {
                    PlayUnlockDoorSoundEffect(0.3f);
                    wardrobeUsableObject.Deactivated = true;
                    SuperInvoke.Run(() => { FoundMirror(); }, wardrobeUsableObject.UseDelay());

                }
                else
                {
                    PlayWrongItemUsePhrase();
                    PlayLockedDoorSoundEffect(0.5f);
                }
            }
        }
        else if (selectedObject == bedUsable)
        {
            UsableObject bedUsableObject = bedUsable.GetComponent<UsableObject>();

            if (!bedUsableObject.Deactivated)
            {
                // A doll used on the bed is placed after the bed's use delay; any other item gives
                // the empty-bed line.
                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Doll))
                {
                    bedUsableObject.Deactivated = true;
                    SuperInvoke.Run(() => { PutDollIntoBed(); }, bedUsableObject.UseDelay());

                }
                else
                {
                    PlayNarration("EmptyBed");
                }
            }
        }
        else if (selectedObject == keyUsable)
        {
            UsableObject keyUsableObject = keyUsable.GetComponent<UsableObject>();
            // Both flags are set before the delay so the key cannot be picked up twice while the
            // pickup is pending.
            keyUsableObject.CanBeUsed = false;
            keyUsableObject.Deactivated = true;

            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.Key1);
                keyUsable.SetActive(false);
            }, keyUsableObject.UseDelay());
        }
        else if (selectedObject == noteUsable.gameObject)
        {
            noteUsable.Deactivated = true;

            SuperInvoke.Run(() =>
            {
                noteItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.NoteForBell);
            }, noteUsable.UseDelay());
        }
        else if (selectedObject == zombieUsable.gameObject)
        {
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Doll))
            {
                PlayNarration("DollAndZombieLady");

                // Giving the doll to the zombie redirects it to the bed: after a 2-second use
                // delay, if the bed has not already taken the doll, the camera switches to the bed
                // view for 6 seconds and the doll is placed.
                UsableObject bedUsableObject = bedUsable.GetComponent<UsableObject>();
                SuperInvoke.Run(() =>
                {
                    if (!bedUsableObject.Deactivated)
                    {
                        DisableCamViewColliders();
                        bedCamView.gameObject.SetActive(true);
                        bedCamView.ForcedActivation();

                        EnableCamViewCollidersWithDelay(6f);

                        PutDollIntoBed();
                        // PutDollIntoBed may already remove the selected doll, so this second call
                        // only removes a doll that is still selected.
                        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Doll))
                        {
                            Player.Instance.Inventory.RemoveSelectedItem();
                        }
                    }
                }, bedUsableObject.UseDelay(2f));
            }
            else
            {
                // Without the doll, the line depends on whether she has already been calmed with
                // the doll.
                if (dollInBed.activeSelf)
                {
                    PlayNarration("ZombiLady");
                }
                else
                {
                    PlayNarration("ZombiLadyWhom");
                }
            }
        }
        else if (selectedObject == knightUsable.gameObject)
        {
            PlayNarration("LooksScary", knightUsable.UseDelay());
        }
    }

    /// <summary>
    /// Takes the doll out of the inventory if it is selected, shows it in the bed and locks the bed
    /// and zombie so neither can be used again. After 1.5 seconds, if she is still alive, her
    /// lullaby gives way to the mommy's-here line and the camera cuts to the key-dropping view. If
    /// she is seated the key drops 1 second later; if she stood up earlier she is walked back first
    /// through GoAndSitBack.
    /// </summary>
    void PutDollIntoBed()
    {
        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Doll))
        {
            Player.Instance.Inventory.RemoveSelectedItem();
        }

        dollInBed.SetActive(true);
        SetZombieToDeafultLayer();
        zombieUsable.Deactivated = true;
        UsableObject bedUsableObject = bedUsable.GetComponent<UsableObject>();
        bedUsableObject.CanBeUsed = false;
        bedUsableObject.Deactivated = true;


        

        SuperInvoke.Run(() =>
        {
            if (zombieLady != null && zombieLady.IsAlive)
            {
                lalaSong.Stop();
                mommysHere.Play();
                MusicManager.Instance.PlayInGameBgMusic();

                if (zombieLady != null && zombieLady.IsAlive)
                    {
                    DisableCamViewColliders();
                    zombieKeyDroppingCamCollider.gameObject.SetActive(true);
                    zombieKeyDroppingCamCollider.ForcedActivation();                    

                    if (zombieLady.IsSitting)
                    {
                        SuperInvoke.Run(() =>
                        {
                            keyFallen.Play();
                            keyUsable.SetActive(true);
                            MusicManager.Instance.PlayInGameBgMusic();
                            AchievementUnlock("ACH_BEDROOM_ZOMBIE_LADY", 0f);
                            CancelAdvisorBible();
                                                        
                            EnableCamViewCollidersWithDelay(1.5f);
                        }, 1f);
                    }
                    else
                    {
                        StartCoroutine(GoAndSitBack());
                    }
                }
            }

        }, 1.5f);
    }


    void FoundMirror()
    {
        // The key is used up by the wardrobe only if it is still the selected item when the delay
        // ends.
        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key1))
        {
            Player.Instance.Inventory.RemoveSelectedItem();            
        }

        Player.Instance.FoundNewInventoryItem(ItemCode.Mirror);
        // The bell arrives 0.75 seconds after the mirror, so the two items are reported one after
        // the other.
        Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.Bell, 0.75f);
    }

    public override void LoadState()
    {
        base.LoadState();

        // A saved state restores the doll, the key on the floor and the stand-up count under the
        // same keys SaveStateToMemory writes; with none saved, the key starts hidden until she
        // drops it.
        if (savedState != null)
        {
            dollInBed.SetActive((bool)savedState["DollInBed"]);
            keyUsable.SetActive((bool)savedState["KeyOnGround"]);
            zombieLadyStandUpTimes = (int)savedState["ZombieLadyStandUpTimes"];
        }
        else
        {
            keyUsable.SetActive(false);
        }

    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        if (noteUsable.Deactivated)
        {
            noteItem.SetActive(false);
        }

        // A zombie calmed on an earlier visit is moved to the default layer again.
        if (dollInBed.activeSelf && (zombieLady != null && zombieLady.IsAlive))
        {
            SetZombieToDeafultLayer();            
                 
        }

        // Only a first visit plays the entry cutscene; otherwise the attack is scheduled straight
        // away, 40 seconds out, and AttackPlayer itself skips it if the doll is in the bed.
        if (isFirstVisitOnScene)
        {
            firstVisitCutsceneCoroutine = StartCoroutine(FirstVisitCutscene());
            skipCutsceneCheckerCoroutine = StartCoroutine(SkipCutsceneChecker());
        }
        else
        {
            Invoke("AttackPlayer", 40f);
        }
    }

    /// <summary>
    /// Moves her and all her children, inactive ones included, to the default layer.
    /// </summary>
    void SetZombieToDeafultLayer()
    {
        foreach (var child in zombieLady.GetComponentsInChildren<Transform>(true))
        {
            child.gameObject.layer = LayerHelper.DefaultLayer;
        }
    }

    /// <summary>
    /// Starts the camera at the cutscene view, waits 1.5 seconds, plays the two lines and waits
    /// until they finish, then moves the camera to the room's default view over 3 seconds. At the
    /// end it stops the skip checker so a later skip press cannot enable control or schedule the
    /// attack a second time.
    /// </summary>
    IEnumerator FirstVisitCutscene()
    {
        GameManager.Instance.DisableUserControl();

        DisableCamViewColliders();

        Camera.main.transform.position = enteringCutsceneStartCamView.position;
        Camera.main.transform.rotation = enteringCutsceneStartCamView.rotation;

        yield return new WaitForSeconds(1.5f);

        PlayNarrationSequence(new string[] { "NotSurprised", "ZombiLadyWhom" });
        while (IsNarrationPlaying())
        {
            yield return null;
        }

        LeanTween.move(Camera.main.gameObject, enteringDefaultCamView.camTransform.position, 3f).setEaseInOutQuad();
        LeanTween.rotate(Camera.main.gameObject, enteringDefaultCamView.camTransform.rotation.eulerAngles, 3f);
        yield return new WaitForSeconds(3f);

        EnableCamViewColliders();
        GameManager.Instance.EnableUserControl();


        StopCoroutine(skipCutsceneCheckerCoroutine);

        Invoke("AttackPlayer", 40f);
    }

    /// <summary>
    /// Polls for a skip every frame. On a skip it stops the cutscene, cancels the running camera
    /// tweens and moves the camera to the default view in 1 second, then does the same closing
    /// steps as the cutscene: colliders on, control back, attack in 40 seconds.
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

            LeanTween.cancel(Camera.main.gameObject);

            LeanTween.move(Camera.main.gameObject, enteringDefaultCamView.camTransform.position, 1f).setEaseInOutQuad();
            LeanTween.rotate(Camera.main.gameObject, enteringDefaultCamView.camTransform.rotation.eulerAngles, 1f);

            EnableCamViewColliders();
            GameManager.Instance.EnableUserControl();
            Invoke("AttackPlayer", 40f);
        }        

        yield return null;
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        // Uses activeInHierarchy, so an object under an inactive parent is saved as hidden.
        currentState.Add("DollInBed", dollInBed.activeInHierarchy);
        currentState.Add("KeyOnGround", keyUsable.activeInHierarchy);

        currentState.Add("ZombieLadyStandUpTimes", zombieLadyStandUpTimes);

        GameState.SaveState(ObjectID, currentState);
    }

    public override void InventoryModeOn()
    {
        base.InventoryModeOn();
    }

    public override void InventoryModeOff()
    {
        base.InventoryModeOff();
    }

    /// <summary>
    /// Selecting the bell here only gives a narration line after 2 seconds.
    /// </summary>
    public override void PlayerSelectedItemChanged()
    {
        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Bell))
        {
            PlayNarration("ServantDoesntHearRinging", 2f);
        }
    }

    public override void EnemyDied(EnemyBase enemy)
    {
        if (enemy == zombieLady)
        {
            // Drop key from zombie
            keyUsable.transform.position = new Vector3(zombieLady.transform.position.x, keyUsable.transform.position.y, zombieLady.transform.position.z);


            SuperInvoke.Run(() =>
            {
                keyFallen.Play();
                keyUsable.SetActive(true);
                MusicManager.Instance.PlayInGameBgMusic();
                CancelAdvisorBible();
            }, 3f);

        }
    }

    /// <summary>
    /// Defers the unlock through a coroutine so it can wait for the delay and any playing
    /// narration.
    /// </summary>
    void AchievementUnlock(string achievementID, float delay = 0f)
    {
        StartCoroutine(DoAchievemenUnlock(delay, achievementID));
    }

    IEnumerator DoAchievemenUnlock(float delay, string achievementID)
    {
        yield return new WaitForSeconds(delay);
        while (IsNarrationPlaying())
        {
            yield return null;
        }

        // Unlocks only if not already unlocked, so repeating the key drop grants it at most once.
        if (!AchievementsManager.IsAchievementUnlocked(achievementID))
        {
            AchievementsManager.AchievementUnlocked(achievementID);
        }

        yield return null;
    }
}
