/*
 * Runs one puzzle scene in the mirror world: it plays an intro cutscene, reacts to the player
 * using chests, wardrobes, shard pickups, switches, portals and a broken mirror, and ends in a
 * scripted finale. Each colour switch advances two portal state counters. Those counters decide
 * which portals may be entered and whether the finale can start. Placing the five mirror shards
 * raises placedShardsCount, and each placement plays dialogue. The finale needs all five shards,
 * the EmpoweredMirror2 item and the portal states b2=2, e1=2, g1=1; it then chains
 * AssembledMirrorCut, WalkToBenedictus, DefeatNarration and McCormick, and ends by showing the
 * chapter-end canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using TMPro;
using JacobGames.SuperInvoke;
using Rewired;

/// <summary>
/// Scene controller that drives the puzzle state and the cutscenes described above; most behaviour
/// is entered through InspectOrUseObject and the coroutines it starts.
/// </summary>
public class MirrorWorldWell : SceneBase
{
    #region Object Declarations & Object-related Variables

    /// <summary>
    /// The object that takes mirror shards and, once all five are placed, can start the finale
    /// while the player holds EmpoweredMirror2.
    /// </summary>
    public UsableObject brokenMirrorUsable;
    public UsableObject chest1Usable, chest2Usable, chest3Usable;
    public UsableObject wardrobe1Usable, wardrobe2Usable;
    public UsableObject mirrorShard1stUsable, mirrorShard2ndUsable, mirrorShard3rdUsable, mirrorShard4thUsable, mirrorShard5thUsable;
    public UsableObject benedictusUsable;
    public GameObject benedictusSitting;

    [Header("DEV")]
    public bool giveMirrorShardItems;

    public GameObject mirrorShard1stItem;
    public GameObject mirrorShard2ndItem, mirrorShard3rdItem, mirrorShard4thItem, mirrorShard5thItem;
    public GameObject medicineItem;

    public UsableObject medicineUsable;

    public GameObject chest1lid;
    public GameObject chest2lid;
    public GameObject chest3lid;
    /// <summary>
    /// Indexed by shard number minus one, so it needs at least five entries in shard order;
    /// PlaceBrokenMirrorShard activates entry selectedShard - 1.
    /// </summary>
    public GameObject[] brokenMirrorShards;
    public AudioSource mirrorAssemblySound;
    public GameObject brokenMirrorEffect;
    public GameObject cutEffect;

    public CameraViewTriggerMultipleCollider fullCamView;
    public CameraViewTriggerMultipleCollider brokenCamView;
    public CameraViewTriggerMultipleCollider startCutCamView;

    /// <summary>
    /// Trigger area whose enter and exit callbacks, registered in Start, swap which usables are
    /// enabled.
    /// </summary>
    public PlayerDetectorCollider f1PlayerDetector;
    public Transform padreDialoguePos;
    public Transform padreDialoguePosWaypoint;
    public GameObject mcCormick;
    public GameObject goldenGlasses;
    public GameObject droppedItems;
    public GameObject mcCormickGlassesHand;
    public Animator mcCormickAnimator;

    public AudioClip mirrorRotationSoundClip;
    public AudioClip switchSoundClip;
    public AudioSource electricSound, bigImpactSound;
    public AudioSource endDialogueMusic, endCreditsMusic;
    public AudioSource mcCormcikSpawnSound;
    public AudioSource benedictusChanting;
    #endregion

    #region Switch
    [Header("Switches")]
    [Header("")]
    public GameObject switchYellowHand;
    public UsableObject switchYellowUsable;
    public GameObject switchRedHand;
    public UsableObject switchRedUsable;
    public GameObject switchPurpleHand;
    public UsableObject switchPurpleUsable;
    #endregion
    #region Portal
    [Header("Portals")]
    [Header("")]
    public UsableObject[] portalUsables;
    public Transform[] portalDestinationPositions;
    /// <summary>
    /// Cyclic counters advanced by SwitchMirrorState. b2 and e1 cycle 0→1→2→0 and the others cycle
    /// 0→1→0. They are public so the inspector can show them.
    /// </summary>
    public int b1PortalState, b2PortalState, c1PortalState, e1PortalState, f2PortalState, g1PortalState;
    /// <summary>
    /// Cached in Awake from fixed indices of portalUsables (2, 3, 4, 8, 11, 12).
    /// </summary>
    UsableObject b1Portal, b2Portal, c1Portal, e1Portal, f2Portal, g1Portal;

    /// <summary>
    /// Derived from the portal states by CheckPortalStateUseRestriction and read by
    /// InspectOrUseObject to block portal use.
    /// </summary>
    bool isB1PortalsCanBeUsed, isB2PortalsCanBeUsed, isEPortalsCanBeUsed;
    #endregion

    #region States
    /// <summary>
    /// Counts placements, not shard identities; it is raised before the narration coroutine reads
    /// it, so the first placement plays case 1.
    /// </summary>
    int placedShardsCount;
    float rotateSpeed = 1f;
    #endregion

    #region Sounds
    AudioSource mirrorRotationSound;
    AudioSource switchSound;
    #endregion

    public GameObject mirrorGlassBroken, evilPadre, mirrorTrailEffect, mirrorTrailEffectTarget, brokenMirrorPortalEffect;
    public Animator cameraAnimator;
    public ParticleSystem blackScreenParticle;
    public GameObject[] startCutExplodeShards;

    public GameObject dialgoueLookTarget, endOfChapter1Canvas;

    public bool shouldSpawnEnemy;
    Coroutine enemySpwanerRutin;
    Coroutine changeCamRutin;

    /// <summary>
    /// Entries are removed in EnemyDied when a dying enemy's ObjectID is present.
    /// </summary>
    List<string> spawnedEnemyIDs;

    /// <summary>
    /// Handles for the first-visit cutscene and its skip watcher, so each one can stop the other.
    /// </summary>
    Coroutine firstVisitCutsceneCoroutine,skipCutsceneCheckerCoroutine;

    public override void Awake()
    {
        base.Awake();
        // The fixed indices tie these fields to the inspector order of portalUsables; reordering
        // that array changes which portals the switches and locks affect.
        b1Portal = portalUsables[2];
        b2Portal = portalUsables[3];
        c1Portal = portalUsables[4];
        e1Portal = portalUsables[8];
        f2Portal = portalUsables[11];
        g1Portal = portalUsables[12];

        // Hides finale and effect objects so that only the cutscenes later turn them on.
        cutEffect.SetActive(false);
        brokenMirrorEffect.SetActive(false);
        benedictusSitting.SetActive(false);
        droppedItems.SetActive(false);
        startCutCamView.gameObject.SetActive(false);
        mcCormick.SetActive(false);
        isMirrorWorldScene = true;
        spawnedEnemyIDs = new List<string>();
    }
    public override void Start()
    {
        base.Start();
        // While the player stands inside the f1 area, portal 10, the first shard and chest 3
        // become usable, and wardrobe 1 and the red switch are disabled; leaving reverses all five
        // flags.
        f1PlayerDetector.AddActionForPlayerEnters(() =>
        {
            portalUsables[10].CanBeUsed = true;
            wardrobe1Usable.CanBeUsed = false; switchRedUsable.CanBeUsed = false;
            mirrorShard1stUsable.CanBeUsed = true; chest3Usable.CanBeUsed = true;
        });
        f1PlayerDetector.AddActionForPlayerExit(() =>
        {
            portalUsables[10].CanBeUsed = false;
            wardrobe1Usable.CanBeUsed = true; switchRedUsable.CanBeUsed = true;
            mirrorShard1stUsable.CanBeUsed = false; chest3Usable.CanBeUsed = false;
        });
    }
    /// <summary>
    /// Runs once saved item state is applied: it restores item visibility and chest lids,
    /// recomputes portal locks from the current state counters, and then starts the intro cutscene.
    /// </summary>
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        // A pickup whose usable was already deactivated by a saved use stays hidden.
        mirrorShard5thItem.SetActive(!mirrorShard5thUsable.Deactivated);
        medicineItem.SetActive(!medicineUsable.Deactivated);
        // Recomputing here keeps portal locks consistent with state counters that were set before
        // this point.
        CheckPortalStateUseRestriction();

        // Disabling the lid Animator on an already-used chest stops it from replaying its default
        // state, so the lid stays as the scene left it.
        if (chest1Usable.Deactivated) chest1lid.GetComponent<Animator>().enabled = false;
        if (chest2Usable.Deactivated) chest2lid.GetComponent<Animator>().enabled = false;
        if (chest3Usable.Deactivated) chest3lid.GetComponent<Animator>().enabled = false;

        // The player starts outside the f1 area, so these usables begin disabled until the
        // detector's enter callback turns them on.
        mirrorShard1stUsable.CanBeUsed = false; chest3Usable.CanBeUsed = false;
        portalUsables[10].CanBeUsed = false;
        StartCoroutine(StartCutScene());
    }
    public override void Update()
    {
        base.Update();

        if (giveMirrorShardItems)
        {
            GiveMirrorShardItems();
            giveMirrorShardItems = false;
        }

        // While a narration whose id starts with "Benedictus:" is playing, the chant fades toward
        // silence; otherwise a playing chant fades back toward 0.65.
        if (IsNarrationPlaying() && !string.IsNullOrEmpty(currentNarrationId) && currentNarrationId.StartsWith("Benedictus:"))
        {
            // Lerp toward 0 removes a fraction 2·deltaTime of the current volume each frame; at 60
            // fps from 0.65 that is 0.65·(1−0.033) ≈ 0.629 after one frame.
            benedictusChanting.volume = Mathf.Lerp(benedictusChanting.volume, 0f, 2f * Time.deltaTime);
        }
        else if (benedictusChanting.isPlaying)
        {
            benedictusChanting.volume = Mathf.Lerp(benedictusChanting.volume, 0.65f, 1f * Time.deltaTime);
        }
    }
    /// <summary>
    /// The 10-second zoom-out that follows the intro; at its end it restores control and camera
    /// triggers and stops the skip watcher, which would otherwise keep polling.
    /// </summary>
    IEnumerator CutSceneFirst()
    {
        cameraAnimator.SetTrigger("ZoomOut");
        DisableCamViewColliders();
        GameManager.Instance.DisableUserControl();
        yield return new WaitForSeconds(10.0f);
        GameManager.Instance.EnableUserControl();
        cameraAnimator.enabled = false;
        EnableCamViewColliders();
        // skipCutsceneCheckerCoroutine is assigned right after this coroutine starts, so it is set
        // by the time the 10-second wait ends.
        StopCoroutine(skipCutsceneCheckerCoroutine);
        yield return null;
    }
    /// <summary>
    /// Polls Skip every frame. When Skip succeeds it stops the zoom-out and applies the same
    /// restoration CutSceneFirst would have done, so both paths leave the scene in the same state.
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
            EnableCamViewColliders();
            GameManager.Instance.EnableUserControl();
            cameraAnimator.enabled = false;
        }
        yield return null;
    }

    /// <summary>
    /// The base handler runs first, then an if/else chain handles the specific usable. After the
    /// chain, the portal lock check runs for every selected object, whichever branch ran.
    /// </summary>
    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        #region Actions
        // Each switch colour advances a different pair of portal counters; see SwitchMirrorState.
        if (selectedObject == switchYellowUsable.gameObject)
        {
            SwitchMirrorState("yellow");
        }
        else if (selectedObject == switchRedUsable.gameObject)
        {
            SwitchMirrorState("red");
        }
        else if (selectedObject == switchPurpleUsable.gameObject)
        {
            SwitchMirrorState("purple");
        }

        else if (selectedObject == chest1Usable.gameObject)
        {
            // Marking the usable Deactivated before the delayed reward is what
            // ApplyStateAfterLoadedItems later reads to keep the lid still.
            chest1Usable.Deactivated = true;
            chest1lid.GetComponent<Animator>().SetBool("Open", true);
            chest1lid.GetComponentInChildren<AudioSource>().Play();
            // The reward is granted after the usable's use delay, so the inventory change lines up
            // with the interaction instead of happening at the click.
            SuperInvoke.Run(() => { Player.Instance.FoundNewInventoryItem(ItemCode.CrossbowArrow, 1); }, chest1Usable.UseDelay(0f));
        }
        else if (selectedObject == chest2Usable.gameObject)
        {
            chest2Usable.Deactivated = true;
            chest2lid.GetComponent<Animator>().SetBool("Open", true);
            chest2lid.GetComponentInChildren<AudioSource>().Play();
            SuperInvoke.Run(() => { Player.Instance.FoundNewInventoryItem(ItemCode.PistolBullet, 1); }, chest2Usable.UseDelay(0f));
        }
        else if (selectedObject == chest3Usable.gameObject)
        {
            chest3Usable.Deactivated = true;
            chest3lid.GetComponent<Animator>().SetBool("Open", true);
            chest3lid.GetComponentInChildren<AudioSource>().Play();
            SuperInvoke.Run(() => { Player.Instance.FoundNewInventoryItem(ItemCode.RifleBullet, 1); }, chest3Usable.UseDelay(0f));
        }

        else if (selectedObject == wardrobe1Usable.gameObject)
        {
            wardrobe1Usable.Deactivated = true;
            SuperInvoke.Run(() => { Player.Instance.FoundNewInventoryItem(ItemCode.PistolBullet, 1); }, wardrobe1Usable.UseDelay(0f));
        }
        else if (selectedObject == wardrobe2Usable.gameObject)
        {
            wardrobe2Usable.Deactivated = true;
            SuperInvoke.Run(() => { Player.Instance.FoundNewInventoryItem(ItemCode.Medicine); }, wardrobe2Usable.UseDelay(0f));
        }
        else if (selectedObject == mirrorShard1stUsable.gameObject)
        {
            mirrorShard1stUsable.Deactivated = true;
            // The pickup is hidden inside the same delayed call as the reward, so it disappears at
            // the moment the item is granted.
            SuperInvoke.Run(() => { Player.Instance.FoundNewInventoryItem(ItemCode.MirrorShard_1); mirrorShard1stItem.SetActive(false); }, mirrorShard1stUsable.UseDelay(0f));
        }
        else if (selectedObject == mirrorShard2ndUsable.gameObject)
        {
            mirrorShard2ndUsable.Deactivated = true;
            SuperInvoke.Run(() => { Player.Instance.FoundNewInventoryItem(ItemCode.MirrorShard_2); mirrorShard2ndItem.SetActive(false); }, mirrorShard2ndUsable.UseDelay(0f));
        }
        else if (selectedObject == mirrorShard3rdUsable.gameObject)
        {
            mirrorShard3rdUsable.Deactivated = true;
            SuperInvoke.Run(() => { Player.Instance.FoundNewInventoryItem(ItemCode.MirrorShard_3); mirrorShard3rdItem.SetActive(false); }, mirrorShard3rdUsable.UseDelay(0f));
        }
        else if (selectedObject == mirrorShard4thUsable.gameObject)
        {
            mirrorShard4thUsable.Deactivated = true;
            SuperInvoke.Run(() => { Player.Instance.FoundNewInventoryItem(ItemCode.MirrorShard_4); mirrorShard4thItem.SetActive(false); }, mirrorShard4thUsable.UseDelay(0f));
        }
        else if (selectedObject == mirrorShard5thUsable.gameObject)
        {
            mirrorShard5thUsable.Deactivated = true;
            SuperInvoke.Run(() => { Player.Instance.FoundNewInventoryItem(ItemCode.MirrorShard_5); mirrorShard5thItem.SetActive(false); }, mirrorShard5thUsable.UseDelay(0f));
        }
        else if (selectedObject == medicineUsable.gameObject)
        {
            medicineUsable.Deactivated = true;
            SuperInvoke.Run(() => { Player.Instance.FoundNewInventoryItem(ItemCode.Medicine, 1); medicineItem.SetActive(false); }, medicineUsable.UseDelay(0f));
        }

        else if (selectedObject == benedictusUsable.gameObject)
        {
            // Benedictus reacts only to EmpoweredMirror2; any other selection plays the refusal
            // line at once, with no delay.
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror2))
            {
                PlayNarration("IFeelItAbsorbing", benedictusUsable.UseDelay(0f));
            }
            else
            {
                PlayNarration("ItIsOfNoUse");
            }
        }

        else if (selectedObject == brokenMirrorUsable.gameObject)
        {
            // The broken-mirror camera is shown for 4 seconds whatever item is held.
            ActivateCamView(brokenCamView, 4f);
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror2))
            {
                // With EmpoweredMirror2 and five shards placed, a fully solved puzzle starts the
                // finale and returns early; otherwise a trail effect shows that something is
                // missing. With fewer than five shards, the broken-mirror flash plays.
                if (placedShardsCount == 5)
                {
                    if (IsFinalCutSceneReady()) { StartCoroutine(AssembledMirrorCut()); return; }
                    else InstantiateMirrorTrail();
                }
                else
                {
                    MirrorBrokenEffect();
                }
            }
            // Also reached when EmpoweredMirror2 is held; no shard is selected then, so this only
            // plays the broken-mirror line while fewer than five shards are placed.
            PlaceBrokenMirrorShard();
        }
        #endregion

        // Entering a locked b1, b2, e1 or index-9 portal plays the rejection effect. Every other
        // selection, including non-portals, goes to UsePortal, which teleports only on a portal
        // match.
        if (((selectedObject == b1Portal.gameObject && !isB1PortalsCanBeUsed)
                || (selectedObject == b2Portal.gameObject && !isB2PortalsCanBeUsed)
                || (selectedObject == e1Portal.gameObject && !isEPortalsCanBeUsed)
                || (selectedObject == portalUsables[9].gameObject && !isEPortalsCanBeUsed)))
        {
            PlayDisabledPortalEffect();
        }
        else
        {
            UsePortal(selectedObject);
        }
    }
    /// <summary>
    /// Maps the selected inventory item to shard numbers 1–5, or 0 when no shard is held. A held
    /// shard raises the count, starts its narration, and after the mirror's use delay removes the
    /// item and shows that shard's piece.
    /// </summary>
    void PlaceBrokenMirrorShard()
    {
        int selectedShard = 0;
        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.MirrorShard_1)) selectedShard = 1;
        else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.MirrorShard_2)) selectedShard = 2;
        else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.MirrorShard_3)) selectedShard = 3;
        else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.MirrorShard_4)) selectedShard = 4;
        else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.MirrorShard_5)) selectedShard = 5;

        if (selectedShard != 0)
        {
            // The counter rises before the delayed removal, so the narration coroutine started
            // next already sees the new count.
            placedShardsCount += 1;
            StartCoroutine(PlayPlacingShardsNarrations());
            SuperInvoke.Run(() =>
            {
                Player.Instance.Inventory.RemoveSelectedItem();
                mirrorAssemblySound.Play();
                brokenMirrorShards[selectedShard - 1].SetActive(true);
            }, brokenMirrorUsable.UseDelay(0f));
        }
        else
        {
            // Without a shard, the "broken mirror" line plays only while the mirror is still
            // incomplete.
            if (placedShardsCount != 5) PlayNarration("ThisIsABroken", brokenMirrorUsable.UseDelay(0f));
        }
    }
    /// <summary>
    /// Blocks mirror use and stops enemy attacks while the dialogue for the current
    /// placedShardsCount plays, then restores both once narration ends. A count outside 1–5 plays
    /// nothing and only waits.
    /// </summary>
    IEnumerator PlayPlacingShardsNarrations(float delay = 1.5f)
    {
        brokenMirrorUsable.CanBeUsed = false;
        StopEnemyAttack();
        switch (placedShardsCount)
        {
            case 1:
                PlayNarrationSequence(delay, "YourTime", "Benedictus:GoAwayDeep");
                break;
            case 2:
                PlayNarrationSequence(delay, "YourMadness", "Benedictus:YouDoNotKnowWhat");
                break;
            case 3:
                PlayNarrationSequence(delay, "ImGettingCloser", "Benedictus:WhatAreYouTalking");
                break;
            case 4:
                PlayNarrationSequence(delay, "IBegGod", "Benedictus:YouDoNotUnderstand");
                break;
            case 5:
                // The fifth placement plays a five-line exchange instead of the two lines of
                // earlier placements.
                PlayNarrationSequence(delay, "HeSendsHis", "Benedictus:AlexanderDoNotDo", "YouWillNotBlind", "Benedictus:ImJustFight", "BeCastFrom");
                break;
        }
        while (IsNarrationPlaying())
        {
            yield return null;
        }
        brokenMirrorUsable.CanBeUsed = true;
        StartEnemyAttack();
        yield return null;
    }

    /// <summary>
    /// Intro: it locks input and camera triggers, runs the "Intro" camera animation, throws the
    /// shard objects upward after 2 seconds, and plays the opening dialogue. It then starts the
    /// chant, the zoom-out and the skip watcher together.
    /// </summary>
    IEnumerator StartCutScene()
    {
        GameManager.Instance.DisableUserControl();
        DisableCamViewColliders();
        cameraAnimator.enabled = true;
        cameraAnimator.SetTrigger("Intro");
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < startCutExplodeShards.Length; i++)
        {
            // Each shard needs a Rigidbody. Turning off kinematic mode and turning on gravity lets
            // the upward impulse of 100 launch it, and gravity brings it back down.
            Rigidbody rb = startCutExplodeShards[i].GetComponent<Rigidbody>();
            rb.useGravity = true;
            rb.isKinematic = false;
            rb.AddRelativeForce(Vector3.up * 100f, ForceMode.Impulse);
        }
        yield return new WaitForSeconds(2f);
        PlayNarrationSequence("YouWillNotRun", "Benedictus:GoAwayAlexander");
        while (IsNarrationPlaying())
        {
            yield return null;
        }
        benedictusChanting.Play();
        // The zoom-out handle is stored before the skip watcher starts, because the watcher checks
        // it to decide whether to stop it.
        firstVisitCutsceneCoroutine = StartCoroutine(CutSceneFirst());
        skipCutsceneCheckerCoroutine = StartCoroutine(SkipCutsceneChecker());
        yield return null;
    }

    void InstantiateMirrorTrail()
    {
        // The trail starts at the mirror and aims at mirrorTrailEffectTarget; the instance is
        // destroyed after 4 seconds.
        GameObject trail = Instantiate(mirrorTrailEffect, brokenMirrorUsable.gameObject.transform.position, Quaternion.identity);
        trail.GetComponentInChildren<RFX4_ParticleTrail>().Target = mirrorTrailEffectTarget;
        trail.SetActive(true);
        Destroy(trail, 4f);
    }
    /// <summary>
    /// Finale part one: it locks input and hides the HUD, waits for any narration, plays a 3-second
    /// cut effect and impact, removes all enemies, and moves the player to the waypoint. It then
    /// swaps Benedictus to his sitting form, switches music and starts WalkToBenedictus.
    /// </summary>
    IEnumerator AssembledMirrorCut()
    {
        DisableCamViewColliders();
        GameManager.Instance.DisableUserControl();
        GameManager.Instance.GetInGameCanvas().HUDDisabled = true;
        evilPadre.SetActive(true);
        mirrorGlassBroken.SetActive(true);
        Player.Instance.TurnTo(dialgoueLookTarget.gameObject);
        while (IsNarrationPlaying())
        {
            yield return null;
        }
        benedictusChanting.Stop();
        cutEffect.SetActive(true);
        yield return new WaitForSeconds(3f);
        bigImpactSound.Play();
        blackScreenParticle.Play();
        yield return new WaitForSeconds(1f);

        // Stopping the spawner before destroying enemies keeps new ones from appearing after the
        // sweep.
        DestroyEnemiesAndStopSpawner();
        cutEffect.SetActive(false);
        yield return new WaitForSeconds(4f);
        // The teleport waits 1 second internally, so the objects swapped below change while the
        // screen is still dark from the black-screen particle.
        StartCoroutine(PortalChangePlayerPosition(padreDialoguePosWaypoint));
        droppedItems.SetActive(true);
        g1Portal.gameObject.SetActive(false);
        cameraAnimator.enabled = true;
        benedictusUsable.gameObject.SetActive(false);
        benedictusSitting.SetActive(true);
        mirrorGlassBroken.SetActive(false);
        evilPadre.SetActive(false);
        StartCoroutine(WalkToBenedictus());
        MusicManager.Instance.FadeOutAndStopCombatThemeMusic();
        MusicManager.Instance.FadeOutAndStopMusic();
        endDialogueMusic.Play();
        yield return new WaitForSeconds(2f);
        yield return null;
    }
    /// <summary>
    /// Clears shouldSpawnEnemy and stops the spawner coroutine when one is set, then destroys every
    /// EnemyBase found in the scene.
    /// </summary>
    void DestroyEnemiesAndStopSpawner()
    {
        shouldSpawnEnemy = false;
        if (enemySpwanerRutin != null) StopCoroutine(enemySpwanerRutin);
        foreach (var item in FindObjectsOfType<EnemyBase>())
        {
            Destroy(item.gameObject);
        }
    }
    /// <summary>
    /// Expects every EnemyBase to also have a Zombie component; GetComponent would otherwise return
    /// null here and in StartEnemyAttack.
    /// </summary>
    void StopEnemyAttack()
    {
        foreach (var item in FindObjectsOfType<EnemyBase>())
        {
            Zombie zombie = item.GetComponent<Zombie>();
            zombie.StopThrowing();
            zombie.StopMeleeAttackPlayer();
        }
    }
    /// <summary>
    /// Resumes attacks by marking every zombie as throwing again; melee is not re-enabled here.
    /// </summary>
    void StartEnemyAttack()
    {
        foreach (var item in FindObjectsOfType<EnemyBase>())
        {
            Zombie zombie = item.GetComponent<Zombie>();
            zombie.isThrowingZombie = true;
        }
    }
    /// <summary>
    /// Finale dialogue: each step starts a narration, sets the Benedictus or player Animator
    /// "Dialogue" integer, waits until narration ends, and then moves the camera Animator "State"
    /// (2 through 7) to the next shot. It finishes by starting McCormick.
    /// </summary>
    IEnumerator DefeatNarration()
    {
        Animator beneAnimator = benedictusSitting.GetComponent<Animator>();
        GameManager.Instance.DisableUserControl();
        PlayNarrationSequence("Benedictus:YouFool", "WillNotLet");
        beneAnimator.SetInteger("Dialogue", 1);
        while (IsNarrationPlaying()) yield return null;
        cameraAnimator.SetInteger("State", 2);
        PlayNarrationSequence("Benedictus:SandroYouWere1", "Benedictus:SandroYouWere2", "Benedictus:SandroYouWere3");
        beneAnimator.SetInteger("Dialogue", 2);
        while (IsNarrationPlaying()) yield return null;
        cameraAnimator.SetInteger("State", 3);

        // Player Dialogue values 1 and 10 select poses in the player's Animator and must exist
        // there.
        Player.Instance.SetAnimatorIntParameter("Dialogue", 1);
        PlayNarration("WhatAreYouTalking");
        while (IsNarrationPlaying()) yield return null;
        beneAnimator.SetInteger("Dialogue", 1);
        PlayNarration("Benedictus:WhenYouWereAKid1");
        while (IsNarrationPlaying()) yield return null;
        cameraAnimator.SetInteger("State", 4);

        PlayNarration("Benedictus:WhenYouWereAKid2");
        beneAnimator.SetInteger("Dialogue", 3);
        while (IsNarrationPlaying()) yield return null;
        cameraAnimator.SetInteger("State", 5);

        PlayNarration("Benedictus:WhenYouWereAKid3");
        beneAnimator.SetInteger("Dialogue", 2);
        while (IsNarrationPlaying()) yield return null;
        cameraAnimator.SetInteger("State", 2);

        PlayNarrationSequence("But", "Benedictus:NoWeWereSo");
        while (IsNarrationPlaying()) yield return null;
        cameraAnimator.SetInteger("State", 6);

        Player.Instance.SetAnimatorIntParameter("Dialogue", 10);
        PlayNarrationSequence("YouWantedToo", "Benedictus:IJustWantedToStop", "WhoDoNotDie1");
        while (IsNarrationPlaying()) yield return null;
        PlayNarration("WhoDoNotDie2");
        Player.Instance.FireAnimatorTrigger("Pray");
        while (IsNarrationPlaying()) yield return null;
        cameraAnimator.SetInteger("State", 7);
        StartCoroutine(McCormick());
        yield break;
    }
    /// <summary>
    /// Closing sequence, driven by fixed waits: 3 s, the spawn sound, 6.5 s, McCormick appears and
    /// walks for 3 s, 3 s, camera state 8, 3 s, bend and glasses swap. After the narration, credits
    /// music plays for 18 s before the chapter-end canvas appears.
    /// </summary>
    IEnumerator McCormick()
    {
        brokenMirrorPortalEffect.SetActive(true);
        endDialogueMusic.Stop();
        bigImpactSound.Play();
        yield return new WaitForSeconds(3f);
        mcCormcikSpawnSound.Play();
        yield return new WaitForSeconds(1f);
        yield return new WaitForSeconds(5.5f);
        mcCormick.SetActive(true);
        Animator rootAnimator = mcCormick.GetComponent<Animator>();
        mcCormickAnimator.SetBool("Walk", true);
        rootAnimator.SetTrigger("Walk");
        yield return new WaitForSeconds(3f);
        mcCormickAnimator.SetBool("Walk", false);
        yield return new WaitForSeconds(3f);
        cameraAnimator.SetInteger("State", 8);
        yield return new WaitForSeconds(3f);
        mcCormickAnimator.SetTrigger("Bend");
        // The player turns toward the glasses before they are hidden and the copy in McCormick's
        // hand is shown, so the pickup appears to happen in view.
        Player.Instance.TurnTo(goldenGlasses);
        yield return new WaitForSeconds(1f);
        goldenGlasses.SetActive(false);
        mcCormickGlassesHand.SetActive(true);
        yield return new WaitForSeconds(1f);
        PlayNarration("McCormick");
        while (IsNarrationPlaying())
        {
            yield return null;
        }
        endCreditsMusic.Play();
        cameraAnimator.SetInteger("State", 9);
        yield return new WaitForSeconds(18f);
        ShowEndOfChapter1Canvas();
        yield return null;
    }

    #region Mirror State
    /// <summary>
    /// Advances the two portal counters for the given colour, wrapping b2 and e1 after 2 and the
    /// others after 1. It starts the camera change, then after 2 seconds triggers "SwitchState" on
    /// both portal Animators and animates the switch handle.
    /// </summary>
    void SwitchMirrorState(string switchColor)
    {
        GameObject hand = new GameObject();
        GameObject targetPortal = new GameObject();
        GameObject targetPortal2 = new GameObject();

        if (switchColor == "yellow")
        {
            targetPortal = b1Portal.gameObject;
            // Example for yellow from b1=0, b2=0: one press gives b1=1, b2=1, so both B portals
            // unlock. A second press gives b1=0, b2=2, which locks b2 but keeps b1 usable.
            b1PortalState += 1;
            if (b1PortalState > 1) b1PortalState = 0;
            targetPortal2 = b2Portal.gameObject;
            b2PortalState += 1;
            if (b2PortalState > 2) b2PortalState = 0;
            hand = switchYellowHand;
        }
        else if (switchColor == "red")
        {
            targetPortal = f2Portal.gameObject;
            f2PortalState += 1;
            if (f2PortalState > 1) f2PortalState = 0;
            targetPortal2 = g1Portal.gameObject;
            g1PortalState += 1;
            if (g1PortalState > 1) g1PortalState = 0;
            hand = switchRedHand;
        }
        else if (switchColor == "purple")
        {
            targetPortal = c1Portal.gameObject;
            c1PortalState += 1;
            if (c1PortalState > 1) c1PortalState = 0;
            targetPortal2 = e1Portal.gameObject;
            e1PortalState += 1;
            if (e1PortalState > 2) e1PortalState = 0;
            hand = switchPurpleHand;
        }

        // Only the red switch uses the timed camera return; the others wait until the player walks
        // away.
        if (switchColor == "red") changeCamRutin = StartCoroutine(ChangeToFullCamView(true));
        else changeCamRutin = StartCoroutine(ChangeToFullCamView());
        SuperInvoke.Run(() =>
        {
            targetPortal.GetComponent<Animator>().SetTrigger("SwitchState");
            targetPortal2.GetComponent<Animator>().SetTrigger("SwitchState");
            StartCoroutine(PlayMirrorRotateSound(targetPortal));
            UseSwitch(hand);
        }, 2f);
        // Locks and the correct-state check use the new counters right away, while the portal
        // animations run 2 seconds later.
        CheckPortalStateUseRestriction();
        CheckPortalGroupCorrectState();
        // Invoke calls by method name, so renaming MirrorBrokenEffect silently breaks this
        // 5-second flash.
        Invoke("MirrorBrokenEffect", 5f);
    }
    /// <summary>
    /// Adds an AudioSource to the portal object when it has none, or reuses the existing one, then
    /// plays the rotation clip for 3 seconds.
    /// </summary>
    IEnumerator PlayMirrorRotateSound(GameObject go)
    {
        if (go.gameObject.GetComponent<AudioSource>() == null)
        {
            mirrorRotationSound = go.gameObject.AddComponent<AudioSource>();
        }
        else
        {
            mirrorRotationSound = go.gameObject.GetComponent<AudioSource>();
        }

        mirrorRotationSound.clip = mirrorRotationSoundClip;
        mirrorRotationSound.Play();
        yield return new WaitForSeconds(3f);
        mirrorRotationSound.Stop();
        yield return null;
    }
    /// <summary>
    /// Finale part two: after the stand-up animation, it re-enables the NavMeshAgent and walks the
    /// player to padreDialoguePos. Within 2 units of it, the path is cleared, DefeatNarration
    /// starts and the player turns to the look target.
    /// </summary>
    IEnumerator WalkToBenedictus()
    {
        yield return new WaitForSeconds(1f);
        cameraAnimator.SetInteger("State", 1);
        Player.Instance.FireAnimatorTrigger("StandUp");
        yield return new WaitForSeconds(2f);
        NavMeshAgent agent = Player.Instance.GetAgent();
        yield return new WaitForSeconds(3f);
        // PortalChangePlayerPosition may have left the agent disabled, and SetDestination needs it
        // enabled.
        if (!agent.enabled) agent.enabled = true;
        Player.Instance.IsPreparingToAdjustPosition = true;
        agent.SetDestination(padreDialoguePos.transform.position);
        // The loop has no timeout, so it waits until the player reaches the 2-unit radius.
        while (Vector3.Distance(Player.Instance.transform.position, padreDialoguePos.transform.position) > 2f)
        {
            yield return null;
        }
        GameManager.Instance.DisableUserControl();
        agent.ResetPath();
        StartCoroutine(DefeatNarration());
        yield return new WaitForSeconds(2f);
        Player.Instance.TurnTo(dialgoueLookTarget);
        yield return new WaitForSeconds(1f);
        Player.Instance.IsPreparingToAdjustPosition = false;
        yield return null;
    }
    #endregion
    /// <summary>
    /// Public so Invoke can call it by name. It flashes the broken-mirror effect for 5 seconds only
    /// while fewer than five shards are placed.
    /// </summary>
    public void MirrorBrokenEffect()
    {
        if (placedShardsCount < 5)
        {
            brokenMirrorEffect.SetActive(true);
            DisableSceneObjectWithDelay(brokenMirrorEffect, 5f);
        }
    }
    #region Mirror + Portal Logics
    /// <summary>
    /// Each lock depends on the other portal's counter: b2 is open only when b1 is 1, b1 is open
    /// when b2 is 1 or 2, and both E portals are open when e1 is not 0.
    /// </summary>
    void CheckPortalStateUseRestriction()
    {
        isB2PortalsCanBeUsed = (b1PortalState == 1);
        isB1PortalsCanBeUsed = (b2PortalState > 0);
        isEPortalsCanBeUsed = !(e1PortalState == 0);
    }
    void CheckPortalGroupCorrectState()
    {
        // Plays a random hint when the yellow pair sits at 1/1 or when e1 is 1; this is checked
        // after every switch press.
        if ((b1PortalState == 1 && b2PortalState == 1) || (e1PortalState == 1))
        {
            PlayCorrectPortalStateRandomNarration();
        }
    }
    bool IsFinalCutSceneReady()
    {
        // All four conditions must hold. For example, b2=2, e1=2 and five shards still fail while
        // g1=0, until one red press makes g1=1.
        if (b2PortalState == 2 && e1PortalState == 2 && g1PortalState == 1 && placedShardsCount == 5)
        {
            return true;
        }
        return false;
    }
    void PlayCorrectPortalStateRandomNarration()
    {
        // The integer overload of Range excludes its maximum, so rand is 0, 1 or 2, and exactly
        // one line plays with a 2-second delay.
        int rand = UnityEngine.Random.Range(0, 3);
        if (rand == 0)
        {
            PlayNarration("ThatLooksLike", 2f);
        }
        if (rand == 1)
        {
            PlayNarration("IHaveToCage", 2f);
        }
        if (rand == 2)
        {
            PlayNarration("Alright", 2f);
        }
    }
    /// <summary>
    /// Fires particles on both B portals if either B lock is closed and on both E portals (e1 and
    /// index 9) if the E lock is closed. The electric sound and the "nothing" line play in every
    /// case.
    /// </summary>
    void PlayDisabledPortalEffect()
    {
        if (!isB1PortalsCanBeUsed || !isB2PortalsCanBeUsed)
        {
            ParticleSystem prtc1 = b1Portal.gameObject.GetComponent<ParticleSystem>();
            ParticleSystem prtc2 = b2Portal.gameObject.GetComponent<ParticleSystem>();

            prtc1.Play();
            prtc2.Play();
        }

        if (!isEPortalsCanBeUsed)
        {
            ParticleSystem prtc1 = e1Portal.gameObject.GetComponent<ParticleSystem>();
            ParticleSystem prtc2 = portalUsables[9].gameObject.GetComponent<ParticleSystem>();

            prtc1.Play();
            prtc2.Play();
        }
        electricSound.Play();
        PlayNothingNarration();
    }
    #endregion

    #region Cameras
    /// <summary>
    /// Shows the given camera at once, with the camera triggers off, and both re-enables the
    /// triggers and disables the camera after the same delay.
    /// </summary>
    void ActivateCamView(CameraViewTriggerMultipleCollider cam, float disableDelay)
    {
        DisableCamViewColliders();
        cam.gameObject.SetActive(true);
        cam.ForcedActivation();
        EnableCamViewCollidersWithDelay(disableDelay);
        DisableSceneObjectWithDelay(cam.gameObject, disableDelay);
    }
    /// <summary>
    /// Locks input and shows the full-room camera for 1.5 s, then stands the player up and returns
    /// control. With reactivateCamView it waits a fixed 3.5 s; otherwise it checks once per second
    /// until IsPlayerMoved holds. It then restores the trigger cameras.
    /// </summary>
    IEnumerator ChangeToFullCamView(bool reactivateCamView = false)
    {
        GameManager.Instance.DisableUserControl();
        DisableCamViewColliders();
        fullCamView.gameObject.SetActive(true);
        fullCamView.ForcedActivation();
        yield return new WaitForSeconds(1.5f);
        Player.Instance.SetStand();
        // The comparison position is taken after SetStand, so the standing pose itself does not
        // count as movement.
        Vector3 initStandingPos = Player.Instance.transform.position;
        GameManager.Instance.EnableUserControl();
        if (!reactivateCamView)
            while (!IsPlayerMoved(initStandingPos))
                yield return new WaitForSeconds(1f);
        else
            yield return new WaitForSeconds(3.5f);
        fullCamView.DeActivateThis();
        EnableCamViewColliders();
        fullCamView.gameObject.SetActive(false);
    }
    /// <summary>
    /// Rounds x and z to one decimal and reports movement only when both differ. From (2.04, 5.0)
    /// to (2.3, 5.0), z is unchanged, so the result is false.
    /// </summary>
    bool IsPlayerMoved(Vector3 initPos)
    {
        Vector3 curPos = Player.Instance.transform.position;
        if (System.Math.Round(initPos.x, 1) == System.Math.Round(curPos.x, 1) || System.Math.Round(initPos.z, 1) == System.Math.Round(curPos.z, 1))
        {
            return false;
        }
        return true;
    }
    #endregion

    /// <summary>
    /// Plays the switch clip on the handle's AudioSource, adding one if needed, tweens the handle's
    /// Z rotation to +25 or −25 over 1.5 s, and vibrates the controller when vibration is enabled.
    /// </summary>
    void UseSwitch(GameObject s)
    {
        if (s.gameObject.GetComponent<AudioSource>() == null)
        {
            switchSound = s.gameObject.AddComponent<AudioSource>();
        }
        else
        {
            switchSound = s.gameObject.GetComponent<AudioSource>();
        }

        switchSound.clip = switchSoundClip;
        switchSound.Play();

        if ((int)s.transform.rotation.z == -25)
        {
            LeanTween.rotateZ(s, +25, 1.5f);
        }
        else
        {
            LeanTween.rotateZ(s, -25, 1.5f);
        }
        if (Player.Instance.GetControllerVibration.enabled) Player.Instance.GetControllerVibration.DoVibration(false, true, 0.35f, 1.5f);
    }
    /// <summary>
    /// Scans portalUsables for the selected object and starts a teleport to the destination at the
    /// same index. Selecting b2, e1 or g1 while holding EmpoweredMirror2 and a solved puzzle starts
    /// the finale instead of teleporting.
    /// </summary>
    void UsePortal(GameObject selectedPortal)
    {
        for (int i = 0; i < portalUsables.Length; i++)
        {
            // This compares the selected GameObject with the GameObjects of the b2, e1 and g1
            // portals.
            if (selectedPortal == b2Portal.gameObject ||
                selectedPortal == e1Portal.gameObject ||
                selectedPortal == g1Portal.gameObject)

            {
                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror2))
                {
                    if (IsFinalCutSceneReady())
                    {
                        StartCoroutine(AssembledMirrorCut());
                        return;
                    }
                }
                else
                {
                    PlayWrongItemUsePhrase(0f);
                }
            }

            if (selectedPortal == portalUsables[i].gameObject)
            {
                StartCoroutine(PortalChangePlayerPosition(portalDestinationPositions[i]));
            }
        }
    }
    /// <summary>
    /// When the player moves by navigation, the path is cleared and the agent disabled so that
    /// setting the transform directly is not undone by the agent. The move happens after 1 second,
    /// and the agent is enabled again afterwards.
    /// </summary>
    IEnumerator PortalChangePlayerPosition(Transform pos)
    {
        NavMeshAgent agent = Player.Instance.GetAgent();
        if (!Player.Instance.IsDirectCharacterMovement)
        {
            agent.ResetPath();
            agent.enabled = false;
        }
        yield return new WaitForSeconds(1f);
        Player.Instance.transform.position = pos.position;
        // The player takes the yaw of the destination transform, in degrees.
        Player.Instance.transform.rotation = Quaternion.Euler(0f, pos.eulerAngles.y, 0f);
        if (!Player.Instance.IsDirectCharacterMovement)
        {
            agent.enabled = true;
        }
        yield return null;
    }
    /// <summary>
    /// Locks input, spawns the chapter-end canvas at the origin, and deletes all saved games, so
    /// the finished chapter cannot be reloaded from an earlier save.
    /// </summary>
    void ShowEndOfChapter1Canvas()
    {
        GameManager.Instance.DisableUserControl();
        Instantiate(endOfChapter1Canvas, new Vector3(0f, 0f, 0f), Quaternion.identity);
        GameState.DeleteAllSavedGames();
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    /// <summary>
    /// Writes this scene's currentState into GameState under its ObjectID after the base class has
    /// saved.
    /// </summary>
    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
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

    /// <summary>
    /// Removes the dead enemy's ObjectID from the tracked list when it is present; the Contains
    /// check makes a missing ID do nothing.
    /// </summary>
    public override void EnemyDied(EnemyBase enemy)
    {
        base.EnemyDied(enemy);
        if(spawnedEnemyIDs.Contains(enemy.ObjectID)) spawnedEnemyIDs.Remove(enemy.ObjectID);
    }

    public override void PlayerChangedToDemonMode()
    {
        base.PlayerChangedToDemonMode();
    }
    public override void PlayerChangedToNormalMode()
    {
        base.PlayerChangedToNormalMode();
    }
    /// <summary>
    /// The use cursor is shown only over the broken mirror, and only when a mirror shard or
    /// EmpoweredMirror2 is selected; every other usable returns false.
    /// </summary>
    public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {
        if (usableObject == brokenMirrorUsable)
        {
            return Player.Instance.IsSelectedItemCodeEquals(ItemCode.MirrorShard_1) || Player.Instance.IsSelectedItemCodeEquals(ItemCode.MirrorShard_2) || Player.Instance.IsSelectedItemCodeEquals(ItemCode.MirrorShard_3) ||
                Player.Instance.IsSelectedItemCodeEquals(ItemCode.MirrorShard_4) || Player.Instance.IsSelectedItemCodeEquals(ItemCode.MirrorShard_5) || Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror2);
        }
        return false;
    }
    void GiveMirrorShardItems()
    {
    }
}
