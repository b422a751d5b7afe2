/*
 * Runs the scripted events of a lab scene. On a first visit a camera cutscene plays, and the
 * player can skip it. While the empty-flask pickup is still active, MainPlot slams the door and
 * disables scene changes, and only UseMirrorPortal turns scene changes back on. InspectOrUseObject
 * sends each selected object to a pickup, a narration or an action. Filling an empty flask at the
 * well arms a trigger in front of the mirror; entering it with a filled flask runs
 * LookIntoMirrorPlot, which uses up the flask, switches the player to demon mode and opens the
 * mirror portal. Using the open portal moves the player to the mirror-world scene.
 */
using JacobGames.SuperInvoke;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class SecretLab : SceneBase
{
    public Door door;
    public GameObject shaftGenerator;
    public UsableObject emptyFlaskUsable;
    public UsableObject emptyFlaskUsable2;
    public UsableObject emptyFlaskUsable3;
    public GameObject emptyFlaskItem;
    public UsableObject medicineUsable;
    public GameObject medicineItem;
    public GameObject noteItem;
    public UsableObject mirrorUsable;
    public GameObject mirrorPortal;
    public UsableObject wellUsable;
    public UsableObject noteUsable;
    public UsableObject shelf2Usable;
    public UsableObject shelf3Usable;
    public UsableObject candleUsable;
    public UsableObject stoneUsabe;
    public PlayerDetectorCollider lookIntoMirrorCollider;
    public Transform mirrorPlotCamPos;
    public Transform mirrorPlotCamPos2;
    public GameObject mirrorCameraNormal;
    public GameObject mirrorCameraEvil;
    public GameObject mirrorRenderTextureNormal;
    public GameObject mirrorRenderTextureEvil;
    /// <summary>
    /// True while LookIntoMirrorPlot runs; InspectOrUseObject returns right after the base call
    /// while it is set, so no other interaction starts during the plot.
    /// </summary>
    private bool isMirrorPlotRunning;
    /// <summary>
    /// Set before the plot coroutine starts, so the enter-or-stay callback, which can fire again
    /// while the player stays inside, starts the plot only once.
    /// </summary>
    private bool lookIntoMirrorPlotDone;
    public Transform mirrorPlotLookTarget;
    public GameObject obstacle;
    public MeshRenderer mirrorGlass;
    public Light spotLightToMirror;
    /// <summary>
    /// Set one second after ActivatePortal and cleared one second after DeActivatePortal; it
    /// decides whether using the mirror travels or only tries to open the portal.
    /// </summary>
    private bool isPortalActive;
    public MeshRenderer doorMesh;
    public FoggyLight[] doorFoggyLights;
    public RuntimeAnimatorController cutsceneAnimController;
    public CameraViewTriggerMultipleCollider fullViewCam;
    public CameraViewTriggerMultipleCollider stoneViewCam;
    public GameObject mirrorPadreObject;
    /// <summary>
    /// The two cutscene coroutine handles are stored so that whichever finishes first can stop the
    /// other.
    /// </summary>
    Coroutine firstVisitCutsceneCoroutine;
    Coroutine skipCutsceneCheckerCoroutine;
    /// <summary>
    /// While set, Update re-applies the stone highlight every frame.
    /// </summary>
    bool isStoneCutsceneRunning;
    public override void Awake()
    {
        base.Awake();
        // The mirror trigger and obstacle start hidden; FillFlaskFromWell shows them once a flask
        // has been filled.
        lookIntoMirrorCollider.gameObject.SetActive(false);
        obstacle.SetActive(false);
        stoneViewCam.gameObject.SetActive(false);
    }
    public override void Start()
    {
        base.Start();
        // The callback is registered only on a first visit, and it can fire only after
        // FillFlaskFromWell activates the collider.
        if (isFirstVisitOnScene && !lookIntoMirrorPlotDone)
        {
            lookIntoMirrorCollider.AddActionForPlayerEntersOrStays(() =>
            {
                // Entering without a filled flask does nothing and leaves the plot unmarked, so a
                // later entry can still start it.
                if (Player.Instance.HasPlayerItem(ItemCode.FilledFlask))
                {
                    lookIntoMirrorPlotDone = true;
                    StartCoroutine(LookIntoMirrorPlot());
                }
            });
        }
    }
    IEnumerator LookIntoMirrorPlot()
    {
        isMirrorPlotRunning = true;
        // Hides the trigger and obstacle so the plot cannot start again from the same collider.
        obstacle.SetActive(false);
        lookIntoMirrorCollider.gameObject.SetActive(false);
        // Takes control away and stops any pose, turn or use action, so the scripted animation
        // starts from a standing pose with the filled flask selected for the consumption step
        // later on.
        GameManager.Instance.DisableUserControl();
        Player.Instance.SetStand();
        Player.Instance.StopTurningTo();
        Player.Instance.StopUsing();
        Player.Instance.FireAnimatorTrigger("StopAction");
        Player.Instance.UseNoneInHand();
        Player.Instance.SetHandObjects();
        Player.Instance.TurnTo(mirrorPlotLookTarget.gameObject);
        Player.Instance.Inventory.SelectItemByCode(ItemCode.FilledFlask);
        this.mirrorPadreObject.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        this.DisableCamViewColliders();
        yield return new WaitForSeconds(0.1f);
        // The player is snapped to the mirrorPadreObject transform after the camera colliders are
        // off, and then the camera glides to the first plot viewpoint over 0.75 s.
        Player.Instance.transform.position = this.mirrorPadreObject.transform.position;
        Player.Instance.transform.rotation = this.mirrorPadreObject.transform.rotation;
        LeanTween.move(Camera.main.gameObject, mirrorPlotCamPos.position, 0.75f);
        LeanTween.rotate(Camera.main.gameObject, mirrorPlotCamPos.rotation.eulerAngles, 0.75f);
        MusicManager.Instance.SetBgMusicVolume(0.5f);
        yield return new WaitForSeconds(1.25f);
        RemoveEmission(mirrorGlass, 0.75f);
        MakeTransparent(mirrorGlass, 1.5f);
        yield return new WaitForSeconds(1.5f);
        this.mirrorPadreObject.GetComponent<Animator>().SetTrigger("Drink");
        Player.Instance.PlayPhrase(MusicManager.Instance.potionDrink, 1.2f);
        RemoveEmission(mirrorGlass, 0.75f, 1.5f);
        MakeOpaque(mirrorGlass, 1.5f, 1.5f);
        yield return new WaitForSeconds(1f);
        // Swaps the mirror's render camera and texture to the evil pair while the drink animation
        // plays; they are swapped back after the 6 s wait.
        mirrorCameraEvil.SetActive(true);
        mirrorRenderTextureEvil.SetActive(true);
        mirrorCameraNormal.SetActive(false);
        mirrorRenderTextureNormal.SetActive(false);
        yield return new WaitForSeconds(6f);
        // Uses up one filled flask: a stack of 3 drops to 2, and a single flask removes the
        // selected slot.
        if (Player.Instance.Inventory.SelectedItem.Quantity > 1)
        {
            Player.Instance.Inventory.SelectedItem.Quantity--;
        }
        else
        {
            Player.Instance.Inventory.RemoveSelectedItem();
        }
        // An empty flask comes back without a popup, so it can be refilled at the well.
        Player.Instance.Inventory.AddItemWithoutPopup(ItemCode.EmptyFlask, 1);
        Player.Instance.Inventory.SelectItemByCode(ItemCode.EmptyFlask);
        this.mirrorPadreObject.SetActive(false);
        mirrorCameraEvil.SetActive(false);
        mirrorCameraNormal.SetActive(true);
        mirrorRenderTextureNormal.SetActive(true);
        mirrorRenderTextureEvil.SetActive(false);
        LeanTween.move(Camera.main.gameObject, mirrorPlotCamPos2.position, 0.75f);
        LeanTween.rotate(Camera.main.gameObject, mirrorPlotCamPos2.rotation.eulerAngles, 0.75f);
        Player.Instance.FireAnimatorTrigger("NerviousLookOver");
        yield return new WaitForSeconds(3f);
        PlayNarration("IFeltSomeone");
        // Polls once per frame until the narration ends, so the next step waits for the voice line
        // however long it is.
        while (IsNarrationPlaying())
        {
            yield return null;
        }
        GameManager.Instance.InventoryPressed();
        // WaitForSeconds runs on scaled time, so timeScale is forced to 1 before the 2.5 s wait
        // while the inventory is open.
        Time.timeScale = 1f;
        Player.Instance.Inventory.SelectItemByCode(ItemCode.EmptyFlask);
        yield return new WaitForSeconds(2.5f);
        GameManager.Instance.InventoryClosed();
        yield return new WaitForSeconds(1f);
        Player.Instance.SwitchToDemonMode();
        yield return new WaitForSeconds(8f);
        LeanTween.move(Camera.main.gameObject, mirrorPlotCamPos.position, 0.75f);
        LeanTween.rotate(Camera.main.gameObject, mirrorPlotCamPos.rotation.eulerAngles, 0.75f);
        PlayNarration("WhatHaveIBecome");
        while (IsNarrationPlaying())
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        Player.Instance.SetAnimatorIntParameter("UseAnimType", 2);
        Player.Instance.FireAnimatorTrigger("UseHand");
        yield return new WaitForSeconds(2f);
        PlayNarration("ItsCannotBeMe");
        while (IsNarrationPlaying())
        {
            yield return null;
        }
        PlayNarration("IFeelPowerOverwhelming");
        // The bible advisor is scheduled only when it is not already active, so it is never queued
        // twice.
        if (!this.IsAdvisorBibleInfoActive)
        {
            ActivateAdvisorBibleWithDelay(8f);
        }
        yield return new WaitForSeconds(5f);
        ActivatePortal();
        MusicManager.Instance.SetBgMusicVolume(1f);
        yield return new WaitForSeconds(2.4f);
        EnableCamViewColliders();
        GameManager.Instance.EnableUserControl();
        // Cleared last, after control and camera colliders are back, so interactions resume only
        // once the whole plot has finished.
        isMirrorPlotRunning = false;
    }
    /// <summary>
    /// Clears the mirror glass and rumbles the controller when vibration is enabled; isPortalActive
    /// becomes true only 1 s later.
    /// </summary>
    void ActivatePortal()
    {
        RemoveEmission(mirrorGlass, 0.75f);
        MakeTransparent(mirrorGlass, 1.5f);
        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(false, true, 0.5f, 1.5f);
        }
        SuperInvoke.Run(() =>
        {
            isPortalActive = true;
        }, 1f);
    }
    /// <summary>
    /// Makes the glass opaque again and clears isPortalActive after 1 s, matching the delay in
    /// ActivatePortal.
    /// </summary>
    void DeActivatePortal()
    {
        RemoveEmission(mirrorGlass, 0.75f);
        MakeOpaque(mirrorGlass, 1.5f);
        SuperInvoke.Run(() =>
        {
            isPortalActive = false;
        }, 1f);
    }
    /// <summary>
    /// Raises the light by 1.5 intensity per second until it reaches 3; from 0 that takes about 2
    /// seconds, and the last frame's step can pass 3 a little.
    /// </summary>
    IEnumerator TurnOnMirrorLight()
    {
        while (spotLightToMirror.intensity < 3f)
        {
            spotLightToMirror.intensity += Time.deltaTime * 1.5f;
            yield return null;
        }
    }
    /// <summary>
    /// Runs after the saved item states are loaded, so every Deactivated flag checked here reflects
    /// the save.
    /// </summary>
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
        if (isFirstVisitOnScene)
        {
            this.firstVisitCutsceneCoroutine = StartCoroutine(CutSceneFirst());
            this.skipCutsceneCheckerCoroutine = StartCoroutine(SkipCutsceneChecker());
        }
        // A flask still on its stand means the plot has not started, so MainPlot seals the room.
        // Otherwise the room is sealed again without the slam while the player lacks the
        // EmpoweredMirror.
        if (!emptyFlaskUsable.Deactivated)
        {
            StartCoroutine(MainPlot());
        }
        else
        {
            emptyFlaskItem.SetActive(false);
            if (!Player.Instance.HasPlayerItem(ItemCode.EmpoweredMirror))
            {
                door.SetOpenedClosedState(false);
                Player.Instance.IsSceneChangeDisabled = true;
                // The foggy lights are turned off and then back on 0.1 s later with a manual
                // update, in the same off-then-on order MainPlot uses around the door.
                foreach (var item in doorFoggyLights)
                {
                    item.gameObject.SetActive(false);
                }
                SuperInvoke.Run(() =>
                {
                    foreach (var item in doorFoggyLights)
                    {
                        item.gameObject.SetActive(true);
                        item.UpdateManually();
                    }
                }, 0.1f);
            }
        }
        if (medicineUsable.Deactivated)
        {
            medicineItem.SetActive(false);
        }
        if (noteUsable.Deactivated)
        {
            noteItem.SetActive(false);
        }
    }
    public override void Update()
    {
        base.Update();
        if (isStoneCutsceneRunning)
        {
            stoneUsabe.SetUsableHighlightON();
        }
    }
    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);
        if (isMirrorPlotRunning)
        {
            return;
        }
        // Each pickup sets Deactivated at once and grants its item after the use animation delay;
        // only the first flask and the medicine and note have a world object to hide.
        if (selectedObject == emptyFlaskUsable.gameObject)
        {
            emptyFlaskUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.EmptyFlask);
                emptyFlaskItem.SetActive(false);
            }, emptyFlaskUsable.UseDelay());
        }
        else if (selectedObject == emptyFlaskUsable2.gameObject)
        {
            emptyFlaskUsable2.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.EmptyFlask);
            }, emptyFlaskUsable2.UseDelay());
        }
        else if (selectedObject == emptyFlaskUsable3.gameObject)
        {
            emptyFlaskUsable3.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.EmptyFlask);
            }, emptyFlaskUsable3.UseDelay());
        }
        else if (selectedObject == wellUsable.gameObject)
        {
            // The well is locked while in use and unlocked after its use delay when filling, or
            // after 9 s when the three-part narration plays instead.
            this.wellUsable.CanBeUsed = false;
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmptyFlask))
            {
                FillFlaskFromWell(1.5f);
                SuperInvoke.Run(() =>
                {
                    this.wellUsable.CanBeUsed = true;
                }, this.wellUsable.UseDelay());
            }
            else
            {
                PlayNarrationSequence(new string[] { "AWell", "GravenText", "PowerOfAnAngel" });
                SuperInvoke.Run(() =>
                {
                    this.wellUsable.CanBeUsed = true;
                }, 9f);
            }
        }
        else if (selectedObject == mirrorUsable.gameObject)
        {
            // With the portal open, travel starts 1 s later; otherwise the EmpoweredMirror or
            // demon mode opens the portal, and any other case only narrates.
            if (isPortalActive)
            {
                SuperInvoke.Run(() =>
                {
                    UseMirrorPortal();
                }, 1f);
            }
            else
            {
                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror) || Player.Instance.IsDemonMode)
                {
                    ActivatePortal();
                }
                else
                {
                    PlayNarration("VeryBigMirror");
                }
            }
        }
        else if (selectedObject == medicineUsable.gameObject)
        {
            medicineUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.Medicine);
                medicineItem.SetActive(false);
            }, medicineUsable.UseDelay());
        }
        else if (selectedObject == candleUsable.gameObject)
        {
            PlayNarration("BlueFire");
        }
        else if (selectedObject == noteUsable.gameObject)
        {
            noteUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.NoteFromSecretLab);
                noteItem.SetActive(false);
            }, noteUsable.UseDelay());
        }
        else if (selectedObject == shelf2Usable.gameObject)
        {
            PlayNarration("StrangePotions");
        }
        else if (selectedObject == shelf3Usable.gameObject)
        {
            PlayNarration("Interesting");
        }
        else if(selectedObject== this.stoneUsabe.gameObject)
        {
            StartCoroutine(StoneCutscene());
        }
    }
    /// <summary>
    /// Locks the stone and user control, waits the use delay, then shows the stone camera until the
    /// narration ends, polling every 0.2 s, and restores everything in reverse.
    /// </summary>
    IEnumerator StoneCutscene()
    {
        this.isStoneCutsceneRunning = true;
        this.stoneUsabe.CanBeUsed = false;
        GameManager.Instance.DisableUserControl();
        yield return new WaitForSeconds(this.stoneUsabe.UseDelay());
        this.DisableCamViewColliders();
        this.stoneViewCam.gameObject.SetActive(true);
        this.stoneViewCam.ForcedActivation();
        PlayNarration("IDDQD");
        while (IsNarrationPlaying())
        {
            yield return new WaitForSeconds(0.2f);
        }
        this.stoneViewCam.DeActivateThis();
        this.stoneViewCam.gameObject.SetActive(false);
        this.EnableCamViewColliders();
        GameManager.Instance.EnableUserControl();
        this.stoneUsabe.CanBeUsed = true;
        isStoneCutsceneRunning = false;
        yield return null;
    }
    /// <summary>
    /// Adds a temporary Animator to the main camera to play the intro; after 10 s it stops the skip
    /// checker, returns control and removes the Animator.
    /// </summary>
    IEnumerator CutSceneFirst()
    {
        Animator camAnim = Camera.main.gameObject.AddComponent<Animator>();
        camAnim.runtimeAnimatorController = this.cutsceneAnimController;
        this.DisableCamViewColliders();
        GameManager.Instance.DisableUserControl();
        camAnim.SetTrigger("StartCutScene");
        yield return new WaitForSeconds(10f);
        // Stopping the checker here means a Skip press after the cutscene has ended cannot stop an
        // already-finished coroutine or force the full view camera.
        if (this.skipCutsceneCheckerCoroutine != null)
        {
            StopCoroutine(this.skipCutsceneCheckerCoroutine);
        }
        GameManager.Instance.EnableUserControl();
        if (camAnim != null)
        {
            Destroy(camAnim);
        }
        EnableCamViewColliders();
        yield return null;
    }
    /// <summary>
    /// Polls Skip every frame; on a press it stops the cutscene, forces the full view camera,
    /// returns control and removes the temporary camera Animator.
    /// </summary>
    IEnumerator SkipCutsceneChecker()
    {
        while (!GameManager.Instance.Skip())
        {
            yield return null;
        }
        if (this.firstVisitCutsceneCoroutine != null)
        {
            var tempAnim = Camera.main.gameObject.GetComponent<Animator>();
            StopCoroutine(this.firstVisitCutsceneCoroutine);
            EnableCamViewColliders();
            fullViewCam.ForcedActivation();
            GameManager.Instance.EnableUserControl();
            if (tempAnim != null)
            {
                Destroy(tempAnim);
            }
        }
        yield return null;
    }
    public override void LoadState()
    {
        base.LoadState();
    }
    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // Stores currentState under this scene's ObjectID after the base class has saved its part.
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
    /// <summary>
    /// After the delay the selection is checked again, since the player may have switched items,
    /// and one empty flask is used up with the same stack-or-remove rule as the mirror plot.
    /// </summary>
    void FillFlaskFromWell(float delay)
    {
        SuperInvoke.Run(() =>
        {
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmptyFlask))
            {
                if (Player.Instance.Inventory.SelectedItem.Quantity > 1)
                {
                    Player.Instance.Inventory.SelectedItem.Quantity--;
                }
                else
                {
                    Player.Instance.Inventory.RemoveSelectedItem();
                }
            }
            Player.Instance.FoundNewInventoryItem(ItemCode.FilledFlask, 1);
            // The mirror trigger is armed only on a first visit outside demon mode, which is the
            // state in which the mirror plot can still run.
            if (isFirstVisitOnScene && !Player.Instance.IsDemonMode)
            {
                lookIntoMirrorCollider.gameObject.SetActive(true);
                obstacle.SetActive(true);
            }
        }, delay);
    }
    void UseMirrorPortal()
    {
        // Scene changes are turned back on here because MainPlot and the load path disable them;
        // the spawn position and yaw for the target scene are passed through PersistentStateHelper
        // before NavigateToScene.
        Player.Instance.IsSceneChangeDisabled = false;
        mirrorUsable.CanBeUsed = false;
        Player.Instance.EnablePlayerMovement();
        PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(-2.3f, 7f, -4.6f);
        PersistentStateHelper.TargetScenePlayerStartYRotation = 0f;
        Player.Instance.NavigateToScene("Map_MirrorWorld01");
    }
    /// <summary>
    /// Hides the door lights, slams the door over 0.7 s, disables scene changes, turns off the
    /// shaft generator and fades the door mesh; the lights come back once the door has closed, and
    /// the narration follows 2 s later.
    /// </summary>
    IEnumerator MainPlot()
    {
        foreach (var item in doorFoggyLights)
        {
            item.gameObject.SetActive(false);
        }
        door.CloseHard(0.7f);
        Player.Instance.IsSceneChangeDisabled = true;
        shaftGenerator.SetActive(false);
        MakeSemiTransparent(doorMesh, 0.25f, 1f, 0.5f);
        yield return new WaitForSeconds(0.7f);
        foreach (var item in doorFoggyLights)
        {
            item.gameObject.SetActive(true);
            item.UpdateManually();
        }
        yield return new WaitForSeconds(2f);
        PlayNarration("CanItBe");
        yield return null;
    }
    public override void PlayerChangedToDemonMode()
    {
        base.PlayerChangedToDemonMode();
        // On later visits, switching to demon mode opens the portal at once; on a first visit
        // LookIntoMirrorPlot opens it.
        if (!isFirstVisitOnScene)
        {
            ActivatePortal();
        }
    }
    public override void PlayerChangedToNormalMode()
    {
        base.PlayerChangedToNormalMode();
        if (isPortalActive)
        {
            DeActivatePortal();
        }
    }
    public override void LeavingScene()
    {
        base.LeavingScene();
        // cancel bible info because can be shown at next scene
        if (IsAdvisorBibleInfoActive)
        {
            CancelAdvisorBible();
        }
    }
    public bool CanPlayerDrinkPotion()
    {
        // Returns false only on a first visit while the player is in normal mode.
        return !isFirstVisitOnScene || Player.Instance.IsDemonMode;
    }
}
