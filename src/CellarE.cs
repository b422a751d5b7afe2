/*
 * Scene logic for a cellar boss fight and the mirror portal it unlocks. Opening the chest grants
 * medicine and, after 2 s, spawns the boss: doors close, chains tween in, torches die and bones
 * dissolve. When vasesDestroyed reaches 10 while the boss is alive, Update starts BossDead.
 * BossDead fades the boss, throws golden glasses toward the player, opens the mirror portal to
 * Map_MirrorWorldLimboPrison and autosaves. The portal flag and the corridor door flag are saved
 * under ObjectID and read back in LoadState. ApplyStateAfterLoadedItems then rebuilds the doors,
 * portal and dead-boss layout, and starts the intro cutscene on a first visit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BeautifulDissolves;
using JacobGames.SuperInvoke;

public class CellarE : SceneBase
{
    // Public props set from editor
    // Cellar E props
    public GameObject monsterBoss;
    public GameObject[] bones;
    public GameObject bonesFragmentsRemaining;
    public GameObject monsterSpawnEffect;
    public GameObject monsterDieEffect;
    public UsableObject chestUsable;
    public UsableObject medicineUsableObject;
    public GameObject medicineItem;
    public GameObject chainTargetToConnect;
    public GameObject[] chainTarget;
    public Transform[] bezierPath;
    public GameObject[] vase;
    public ParticleSystem[] torchEffect;
    public GameObject[] torchLights;
    public GameObject sceneChanger;
    public Chain[] chain;
    public Door[] door;
    public CameraViewTriggerMultipleCollider fullViewCam;
    public GameObject force;
    public GameObject checstEffect;
    public GameObject chestTop;
    /// <summary>
    /// Public counter read by Update but not changed anywhere in this class; the death sequence
    /// starts only when it equals exactly 10 while the boss is alive.
    /// </summary>
    public int vasesDestroyed;
    public RuntimeAnimatorController cutsceneAnimController;
    public MeshRenderer mirrorGlass;
    public MeshRenderer mirrorRenderingGlass;
    public UsableObject portalLimboPrisonUsable;
    public GameObject sandEffectMirror;
    public UsableObject rifleBulletUsable;
    public GameObject goldenGlasses;

    // Private props
    private bool isPortalLimboPrisonActive;
    /// <summary>
    /// Set true by SpawnMonster and false on the first line of BossDead. It is not saved, so it
    /// starts false after every load.
    /// </summary>
    private bool isBossAlive;
    private bool isChanMoveFinished;
    /// <summary>
    /// Saved as DoorUnlockedFromCorridorToCellar. It becomes true when the player arrives with a
    /// crossbow from a scene other than the mirror world, and it decides whether the doors stay
    /// open on a return from the mirror world.
    /// </summary>
    private bool isUnlockedTheDoorFromCorridor;
    private Coroutine moveChain;
    private AudioSource chestOpeningSoundEffect;
    private AudioSource mouseSoundEffect;
    /// <summary>
    /// The cutscene and skip-checker handles are kept so that whichever finishes first can stop the
    /// other.
    /// </summary>
    private Coroutine firstVisitCutsceneCoroutine;
    private Coroutine skipCutsceneCheckerCoroutine;
    /// <summary>
    /// Captured in Awake before anything moves the glasses, so each throw starts from the same
    /// point.
    /// </summary>
    private Vector3 goldenGlassesInitPos;

    // ========================================
    // Monobehaviour methods
    // ========================================
    public override void Awake()
    {
        base.Awake();

        // The chest's own AudioSource is created here, and its clip and mixer group are assigned
        // in Start.
        chestOpeningSoundEffect = chestUsable.gameObject.AddComponent<AudioSource>();
        goldenGlassesInitPos = goldenGlasses.transform.position;
    }

    public override void Start()
    {
        base.Start();

        chestOpeningSoundEffect.clip = MusicManager.Instance.doorOpen;
        chestOpeningSoundEffect.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

        if (isFirstVisitOnScene)
        {
            PlayNarration("EverythingSeems", 1f);
        }
    }

    public override void Update()
    {
        base.Update();

        // This check runs every frame. BossDead clears isBossAlive at once, so the coroutine
        // starts only once even though the counter stays at 10.
        if (isBossAlive && vasesDestroyed == 10)
        {
            StartCoroutine(BossDead());
        }
    }

    // ========================================
    // Class methods
    // ========================================
    private void SwitchToFullCamView()
    {
        // Camera-view colliders stay off until CutSceneBossSpawn, SkipCutsceneChecker or
        // BossDead's delayed call turns them back on.
        DisableCamViewColliders();
        fullViewCam.gameObject.SetActive(true);
        fullViewCam.ForcedActivation();
    }

    /// <summary>
    /// Timeline: full view, then after 2 s the arrival sound plays, both doors slam and the force
    /// object and chains are enabled. Each chain target then tweens for 5 s. At 6 s after the
    /// tweens start, the torches fade, the bones dissolve and the spawn effect appears.
    /// </summary>
    private IEnumerator MoveChainToMonster()
    {
        SwitchToFullCamView();
        yield return new WaitForSeconds(2f);
        MusicManager.Instance.PlayEnemyArrivedEffect();

        door[0].CloseHard(1f); door[1].CloseHard(1f);
        force.SetActive(true);

        EnableChains();

        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(true, true, 0.25f, 3f);
        }

        for (int i = 0; i < chainTarget.Length; i++)
        {
            GameObject iter = chainTarget[i];

            // The target local Z comes from the spawn effect's world X. OnComplete fires once per
            // chain target, so ChainMoveFinish runs chainTarget.Length times.
            LeanTween.moveLocalZ(chainTarget[i], monsterSpawnEffect.transform.position.x, 5f)
                     .setEaseInQuart().setOnComplete(ChainMoveFinish);
        }

        yield return new WaitForSeconds(6f);
        TorchEffectOff();
        FadeOutBones();
        monsterSpawnEffect.SetActive(true);

        SwitchToFullCamView();
        yield return null;
    }

    private void FadeOutBones()
    {
        for (int i = 0; i < bones.Length; i++)
        {
            GameObject iter = bones[i];
            iter.GetComponent<DissolveOnSpawn>().enabled = true;
        }
    }

    private void TorchEffectOff()
    {
        for (int i = 0; i < torchEffect.Length; i++)
        {
            ParticleSystem iter = torchEffect[i];
            // Turning off loop lets the live particles run out rather than vanish, and doubling
            // the playback speed makes them run out sooner.
            iter.loop = false;
            iter.playbackSpeed = 2;
        }

        for (int i = 0; i < torchLights.Length; i++)
        {
            GameObject iter = torchLights[i];
            iter.GetComponent<RFX4_LightCurves>().enabled = true;
        }
    }

    /// <summary>
    /// Called at the end of each chain tween. The chains' crawlerNeck is pointed at
    /// chainTargetToConnect only while the boss is alive, but monsterBoss is activated on every
    /// call.
    /// </summary>
    private void ChainMoveFinish()
    {
        isChanMoveFinished = true;

        if (isChanMoveFinished && isBossAlive)
        {
            for (int i = 0; i < chain.Length; i++)
            {
                Chain iter = chain[i];
                iter.crawlerNeck = chainTargetToConnect.transform;
            }
        }

        monsterBoss.SetActive(true);
    }

    private void EnableChains()
    {
        for (int i = 0; i < chain.Length; i++)
        {
            Chain iter = chain[i];

            iter.EnableEmissionDelayed(5f);

            iter.gameObject.SetActive(true);
        }
    }

    private void DestroyChains()
    {
        for (int i = 0; i < chain.Length; i++)
        {
            Chain iter = chain[i];
            iter.DestroyMarkerLight();
        }
    }

    public void ShakeChains()
    {
        // The connect point shakes to y 4.5 over 0.6 s. Then, 1.5 s after the call, it settles to
        // y 2.17 over 0.2 s.
        LeanTween.moveY(chainTargetToConnect, 4.5f, 0.6f).setEaseShake();

        SuperInvoke.Run(() =>
        {
            LeanTween.moveY(chainTargetToConnect, 2.17f, 0.2f);
        }, 1.5f);
    }

    /// <summary>
    /// Timing from the start: bone fragments appear and attacks stop; at 1 s vibration; at 2 s the
    /// death effect replaces the spawn effect and the mirror sand starts; at 2.5 s the glasses
    /// throw and the boss fade begin; at 4.5 s the portal opens and the boss hides; at 7.5 s the
    /// flag, autosave and music change run, and colliders return 4 s later.
    /// </summary>
    private IEnumerator BossDead()
    {
        isBossAlive = false;
        bonesFragmentsRemaining.SetActive(true);

        monsterBoss.GetComponent<BossCellarE>().StopBossAttack();

        yield return new WaitForSeconds(1f);
        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(true, true, 0.6f, 1f);
        }

        yield return new WaitForSeconds(1f);
        monsterDieEffect.SetActive(true);
        monsterSpawnEffect.SetActive(false);
        sandEffectMirror.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(ThrowAndFindGoldenGlasses());

        var smr = monsterBoss.GetComponentInChildren<SkinnedMeshRenderer>();
        MakeSkinnedTransparent(smr, 2f, 0.2f);

        yield return new WaitForSeconds(2f);
        ActivateLimboPrisonPortal();
        monsterBoss.SetActive(false);

        yield return new WaitForSeconds(3f);
        Player.Instance.PushToPersistentMemory("CellarEBossDead", true);
        // The last saved game is deleted before the Autosave slot is written.
        GameState.DeleteLastSavedGame();
        GameManager.Instance.SaveGameToDisk("Autosave", false);
        MusicManager.Instance.FadeOutAndStopCombatThemeMusic();
        MusicManager.Instance.PlayInGameBgMusic();
        EnableCamViewCollidersWithDelay(4f);
        yield return null;
    }

    public bool IsBossAlive()
    {
        if (isBossAlive)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Static layout for a load after the chest was opened: torches, torch lights, bones and vases
    /// are hidden and only the bone fragments remain. It does not touch the boss, doors or portal.
    /// </summary>
    private void BossDeadState()
    {
        for (int i = 0; i < torchEffect.Length; i++)
        {
            ParticleSystem iter = torchEffect[i];
            iter.gameObject.SetActive(false);
        }

        for (int i = 0; i < torchLights.Length; i++)
        {
            GameObject iter = torchLights[i];
            iter.SetActive(false);
        }

        for (int i = 0; i < bones.Length; i++)
        {
            GameObject iter = bones[i];
            iter.gameObject.SetActive(false);
        }
        bonesFragmentsRemaining.SetActive(true);

        for (int i = 0; i < vase.Length; i++)
        {
            GameObject iter = vase[i];
            iter.SetActive(false);
        }
    }

    /// <summary>
    /// Blocks the scene exit before the fight starts. isBossAlive is set right after the coroutine
    /// starts, well before the first ChainMoveFinish call reads it about 7 s later.
    /// </summary>
    private void SpawnMonster()
    {
        sceneChanger.SetActive(false);
        sceneChanger.GetComponent<SceneChanger>().IsBlockedToActivate = true;
        moveChain = StartCoroutine(MoveChainToMonster());
        isBossAlive = true;
        DisablePlayerFlashbacking = true;
    }

    // ========================================
    //  Cutscenes
    // ========================================
    private IEnumerator CutSceneBossSpawn()
    {
        // An Animator is added to the main camera only for this cutscene. It is destroyed at the
        // end of this coroutine, or one second after a skip.
        var camAnim = Camera.main.gameObject.AddComponent<Animator>();
        camAnim.runtimeAnimatorController = cutsceneAnimController;

        DisableCamViewColliders();
        GameManager.Instance.DisableUserControl();
        camAnim.SetTrigger("StartCutScene");

        // After 10 s, control and the camera-view colliders are restored.
        yield return new WaitForSeconds(10f);

        GameManager.Instance.EnableUserControl();
        if (camAnim != null)
        {
            Destroy(camAnim);
        }
        EnableCamViewColliders();
        fullViewCam.ForcedActivation();
        // Stopping the checker here means a skip press after the cutscene has ended does nothing.
        StopCoroutine(skipCutsceneCheckerCoroutine);
        yield return null;
    }

    private IEnumerator SkipCutsceneChecker()
    {
        // Polls GameManager.Skip once per frame until it returns true.
        while (!GameManager.Instance.Skip())
        {
            yield return null;
        }

        // The handle is never cleared, but the cutscene stops this checker when it ends, so this
        // branch only runs for a skip during the cutscene.
        if (firstVisitCutsceneCoroutine != null)
        {
            var camAnim = Camera.main.gameObject.GetComponent<Animator>();
            StopCoroutine(firstVisitCutsceneCoroutine);
            EnableCamViewColliders();
            fullViewCam.ForcedActivation();

            GameManager.Instance.EnableUserControl();
            yield return new WaitForSeconds(1f);
            if (camAnim != null)
            {
                Destroy(camAnim);
            }
        }
        yield return null;
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        // The chest is deactivated immediately. The sound plays after 1 s and the lid rotates to
        // -12 degrees. The boss spawns at 2 s and the medicine is granted at 2.5 s.
        if (selectedObject == chestUsable.gameObject)
        {
            chestUsable.Deactivated = true;
            chestOpeningSoundEffect.PlayDelayed(1f);
            checstEffect.SetActive(true);
            LeanTween.rotateX(chestTop, -12f, 1f);

            Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.Medicine, 2.5f);

            SuperInvoke.Run(() =>
            {
                SpawnMonster();
            }, 2f);
        }
        else if (selectedObject == medicineUsableObject.gameObject)
        {
            medicineUsableObject.Deactivated = true;

            SuperInvoke.Run(() =>
            {
                medicineItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.Medicine);
            }, medicineUsableObject.UseDelay());
        }
        else if (selectedObject == goldenGlasses)
        {
            goldenGlasses.GetComponent<UsableObject>().Deactivated = true;

            PlayNarration("TheShards", 1f);

            SuperInvoke.Run(() =>
            {
                goldenGlasses.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.GoldenGlasses);
            }, goldenGlasses.GetComponent<UsableObject>().UseDelay());

            // Queued 7 s ahead; LeavingScene cancels it.
            ActivateAdvisorBibleWithDelay(7f);
        }
        else if (selectedObject == rifleBulletUsable.gameObject)
        {
            rifleBulletUsable.Deactivated = true;

            SuperInvoke.Run(() =>
            {
                // Grants 6 bullets. Unlike the other pickups, no model is hidden here.
                Player.Instance.FoundNewInventoryItem(ItemCode.RifleBullet, 6);
            }, rifleBulletUsable.UseDelay());
        }
        else if (selectedObject == portalLimboPrisonUsable.gameObject)
        {
            // An open portal blocks reuse, takes the empowered mirror out of the player's hand if
            // held, then changes scene after the use delay. A closed portal answers with "Nothing"
            // when the empowered mirror is selected or demon mode is on, and with a random mirror
            // phrase otherwise.
            if (isPortalLimboPrisonActive)
            {
                portalLimboPrisonUsable.CanBeUsed = false;

                SuperInvoke.Run(() =>
                {
                    if (Player.Instance.ItemInHand == ItemCode.EmpoweredMirror)
                    {
                        Player.Instance.UseNoneInHand();
                        Player.Instance.SetHandObjects();
                    }
                    LimboPrisonSceneChange();
                }, portalLimboPrisonUsable.UseDelay());
            }
            else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror) || Player.Instance.IsDemonMode)
            {
                PlayNarration("Nothing");
            }
            else
            {
                PlayRandomMirrorPortalPhrase(1f);
            }
        }
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        // A deactivated chest is taken to mean the fight is over, so the dead-boss layout and the
        // lid angle from the opening tween are restored.
        if (chestUsable.Deactivated)
        {
            BossDeadState();
            chestTop.transform.rotation = Quaternion.Euler(-12f, 0f, 0f);
        }

        if (medicineUsableObject.Deactivated)
        {
            medicineItem.SetActive(false);
        }

        // Track map as visited if has never ends in this scene
        if (!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_JAILBIRD", ObjectID))
        {
            ScenesVisitedAchievementHelper.SaveVisitedScene();
        }

        // To play the cutscene only the first time
        if (isFirstVisitOnScene)
        {
            // isFirstVisitOnScene limits the cutscene and its skip checker to the first visit.
            firstVisitCutsceneCoroutine = StartCoroutine(CutSceneBossSpawn());
            skipCutsceneCheckerCoroutine = StartCoroutine(SkipCutsceneChecker());
        }

        // An open portal is rebuilt, and otherwise the doors are unlocked. The mirror-world check
        // below can still lock them: returning from Map_MirrorWorldLimboPrison with
        // isUnlockedTheDoorFromCorridor false calls LockDoor.
        if (isPortalLimboPrisonActive)
        {
            ActivateLimboPrisonPortal();
        }

        if (!isPortalLimboPrisonActive)
        {
            UnlockDoor();
        }

        if (IsComingFromMirrorWorld())
        {
            if (isUnlockedTheDoorFromCorridor)
            {
                UnlockDoor();
            }
            else
            {
                LockDoor();
            }
        }
        else
        {
            // Arriving from any other scene with a crossbow opens the doors and records it, so a
            // later return from the mirror world keeps them open.
            if (HasCrossbowItem())
            {
                UnlockDoor();
                isUnlockedTheDoorFromCorridor = true;
            }
        }
    }

    private void LockDoor()
    {
        door[0].SetOpenedClosedState(false);
        door[1].SetOpenedClosedState(false);
        sceneChanger.SetActive(false);
        sceneChanger.GetComponent<SceneChanger>().IsBlockedToActivate = true;
    }

    private void UnlockDoor()
    {
        door[0].SetOpenedClosedState(true);
        door[1].SetOpenedClosedState(true);
        sceneChanger.SetActive(true);
        sceneChanger.GetComponent<SceneChanger>().IsBlockedToActivate = false;
    }

    private bool IsComingFromMirrorWorld()
    {
        if (PersistentStateHelper.PreviousSceneName == "Map_MirrorWorldLimboPrison")
        {
            return true;
        }

        return false;
    }

    private bool HasCrossbowItem()
    {
        if (Player.Instance.HasPlayerItem(ItemCode.Crossbow))
        {
            return true;
        }
        return false;
    }

    private void ActivateLimboPrisonPortal()
    {
        // The flag is set before the fades finish, so InspectOrUseObject treats the portal as open
        // straight away.
        RemoveEmission(mirrorGlass, 0.75f);
        MakeTransparent(mirrorGlass, 1.5f, 0);
        MakeTransparent(mirrorRenderingGlass, 1f, 0);
        isPortalLimboPrisonActive = true;
    }

    private void LimboPrisonSceneChange()
    {
        // The start position and Y rotation are stored before navigating, ready for the target
        // scene.
        PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(4.04f, 8.02f, -8.41f);
        PersistentStateHelper.TargetScenePlayerStartYRotation = 0f;
        Player.Instance.NavigateToScene("Map_MirrorWorldLimboPrison");
    }

    // ========================================
    // Saved state and events methods
    // ========================================
    public override void LoadState()
    {
        base.LoadState();

        // savedState is null when nothing was saved for this scene. The casts expect both keys,
        // and SaveStateToMemory writes both of them.
        if (savedState != null)
        {
            isPortalLimboPrisonActive = (bool)savedState["PortalLimboPrison"];
            isUnlockedTheDoorFromCorridor = (bool)savedState["DoorUnlockedFromCorridorToCellar"];
        }
    }

    public override void SaveStateToMemory()
    {
        // Your save of state here
        base.SaveStateToMemory();

        // These key names must match the ones read in LoadState.
        currentState.Add("PortalLimboPrison", isPortalLimboPrisonActive);
        currentState.Add("DoorUnlockedFromCorridorToCellar", isUnlockedTheDoorFromCorridor);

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

    public override void LeavingScene()
    {
        base.LeavingScene();

        // Cancels the advisor bible queued by the glasses pickup so it does not fire after
        // leaving.
        CancelAdvisorBible();
    }

    /// <summary>
    /// Resets the glasses and locks control. It then tweens them for 0.7 s to a point 2 units from
    /// the player toward the boss, at height 1. After 2.5 s the player uses them, and control
    /// returns 1 s later.
    /// </summary>
    private IEnumerator ThrowAndFindGoldenGlasses()
    {
        goldenGlasses.transform.position = goldenGlassesInitPos;
        GameManager.Instance.DisableUserControl();
        Player.Instance.TurnTo(goldenGlasses.transform.position);
        goldenGlasses.SetActive(true);
        // Example: player at (0,0,0) and boss at (3,0,4) give direction (0.6,0,0.8), times 2 is
        // (1.2,0,1.6), and setting y to 1 gives (1.2,1,1.6).
        Vector3 targetPos = (Player.Instance.transform.position +
            (monsterBoss.transform.position - Player.Instance.transform.position).normalized * 2f);
        targetPos.Set(targetPos.x, 1, targetPos.z);
        LeanTween.move(goldenGlasses, targetPos, 0.7f);

        yield return new WaitForSeconds(2.5f);
        Player.Instance.UseSceneUsableObject(goldenGlasses.GetComponent<UsableObject>());

        yield return new WaitForSeconds(1f);
        GameManager.Instance.EnableUserControl();
    }
}
