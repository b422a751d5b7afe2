/*
 * Runs a study room built around a full-screen globe puzzle. Using the globe enters puzzle mode
 * with its own camera view. Inserting the deformed clock pendulum places a moon item, and using
 * the X target in puzzle mode solves the puzzle, grants the diary and records "GlobePuzzleSolved"
 * in persistent memory. Update keeps the X target visible only in puzzle mode and, with a
 * controller, only when the pendulum is placed and the camera is close enough, polling Use itself.
 * Other usables give the torch, the readable book and a map narration. Pendulum state is saved
 * under "ClockPendulum", and a first visit plays an animator-driven camera cutscene with a skip
 * watcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JacobGames.SuperInvoke;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class StudyRoom : SceneBase {

        public GameObject pinItem;
        public GameObject globe;

        public GameObject patBookItem;

        public GameObject torchItem;
        public UsableObject torchUsable;

        public UsableObject globeUsable;
        public UsableObject patBookUsable;

        public UsableObject mapUsable;
        public UsableObject xTargetUsable;
        public GameObject xTargetCube;

        public CameraViewTriggerMultipleCollider globePuzzleCamView;
        public CameraViewTriggerMultipleCollider defaultCamView;
        
        public GlobePuzzle globePuzzle;
        
        /// <summary>
        /// Assigned to a temporary Animator added to the main camera for the first-visit cutscene.
        /// </summary>
        public RuntimeAnimatorController cutsceneAnimController;
        public Transform firstVisitCamTransform;
        
        public GameObject controllerInputPuzzleCanvas;
        
        private Coroutine firstVisitCutsceneCoroutine;
        private Coroutine skipCutsceneCheckerCoroutine;

        private bool isHintNarrationPlayed;

        private bool isGlobeNarrationPlayed;

        /// <summary>
        /// World distance between the X target and the main camera below which the controller
        /// target appears. With 3.1, a distance of 2.8 shows it and 3.5 hides it.
        /// </summary>
        public float puzzleXMarkerCamDistanceMinToActivate = 3.1f;

        public override void Awake()
        {
                base.Awake();
                // The puzzle script and its camera view stay off until ActivateGlobePuzzleCamView.
                globePuzzle.enabled = false;
                globePuzzleCamView.gameObject.SetActive(false);
        }

        public override void Start()
        {
                base.Start();
        }

        public override void Update()
        {
                base.Update();

                // Recomputed every frame: the target is shown only in puzzle mode, and the globe
                // and torch are blocked during it.
                xTargetUsable.gameObject.SetActive(GameManager.Instance.CurrentMode == GamePlayMode.Puzzle);

                globeUsable.CanBeUsed = !(GameManager.Instance.CurrentMode == GamePlayMode.Puzzle);
                torchUsable.CanBeUsed= !(GameManager.Instance.CurrentMode == GamePlayMode.Puzzle);
                
                // One-time hint narration when the full-screen hint is on and the pendulum is not
                // yet placed.
                if (!isHintNarrationPlayed && GameManager.Instance.IsFullscreenPuzzleHintOn && (!globePuzzle.moonClokcPendulumItem.activeSelf))
                {
                        isHintNarrationPlayed = true;
                        PlayNarration("ThereIsAHoleInTheBasement", 1.5f);
                }

                if (Settings.IsControllerInput && GameManager.Instance.CurrentMode == GamePlayMode.Puzzle)
                {
                        // For controllers, this overrides the visibility set above. Because there
                        // is no cursor, the Use input triggers the target through
                        // InspectOrUseObject directly.
                        xTargetUsable.gameObject.SetActive(globePuzzle.moonClokcPendulumItem.activeSelf && Vector3.Distance(xTargetUsable.transform.position,Camera.main.transform.position) < puzzleXMarkerCamDistanceMinToActivate);

                        if (xTargetUsable.gameObject.activeSelf && xTargetUsable.CanBeUsed && !xTargetUsable.Deactivated && Player.Instance.GetInputAction("Use"))
                        {
                                InspectOrUseObject(xTargetUsable.gameObject);
                        }
                }

        }

        /// <summary>
        /// Swaps the normal camera triggers for the forced puzzle view, shows the puzzle panel,
        /// plays the two-part narration only once and enables the puzzle script.
        /// </summary>
        private void ActivateGlobePuzzleCamView()
        {
                DisableCamViewColliders();
                
                globePuzzleCamView.gameObject.SetActive(true);
                globePuzzleCamView.ForcedActivation();
                GameManager.Instance.GetInGameCanvas().globeFullscreenPuzzlePanel.SetActive(true);

                if (!isGlobeNarrationPlayed)
                {
                        isGlobeNarrationPlayed = true;
                        PlayNarrationSequence(1, "ThisGlobeSounds1", "ThisGlobeSounds2");
                }
                
                globePuzzle.enabled = true;
        }
        
        /// <summary>
        /// Restores the normal camera triggers and default view. It shows the globe again unless it
        /// has been deactivated.
        /// </summary>
        private void DeActivateGlobePuzzleCamView()
        {
                EnableCamViewColliders();
                
                globePuzzleCamView.gameObject.SetActive(false);
                defaultCamView.ForcedActivation();
                GameManager.Instance.GetInGameCanvas().globeFullscreenPuzzlePanel.SetActive(false);

                if (!globeUsable.Deactivated)
                {
                        globeUsable.gameObject.SetActive(true);
                }
                
                globePuzzle.enabled = false;
        }
        
        
        /// <summary>
        /// Called when the full-screen puzzle ends; re-enables the torch that entering the puzzle
        /// blocked.
        /// </summary>
        public override void FullscreenPuzzleEnded()
        {
                DeActivateGlobePuzzleCamView();
                controllerInputPuzzleCanvas.SetActive(false);
                torchUsable.CanBeUsed = true;
        }
        
        /// <summary>
        /// Marks the target and globe as used and records the solution in persistent memory, which
        /// blocks the globe on later uses and visits.
        /// </summary>
        private void PuzzleSolved()
        {
                CancelAdvisorBible();
                
                globePuzzle.enabled = false;
                xTargetUsable.Deactivated = true;

                globeUsable.Deactivated = true;//sikeres megoldas utan ne lehessen ujra hasznalni
                controllerInputPuzzleCanvas.SetActive(false);
                
                if (!globeUsable.Deactivated)
                {
                        globeUsable.CanBeUsed = true;
                        globeUsable.gameObject.SetActive(true);
                }
                
                Player.Instance.PushToPersistentMemory("GlobePuzzleSolved",true);
        }
        
        
        public override void InspectOrUseObject(GameObject selectedObject)
        {
                base.InspectOrUseObject(selectedObject);
                
                if (selectedObject == mapUsable.gameObject)
                {
                        SuperInvoke.Run(() =>
                        {
                                PlayNarration("Map", 1f);
                                mapUsable.Deactivated = true;
                                
                        }, mapUsable.UseDelay(0f));
                }
                else if (selectedObject == globeUsable.gameObject)
                {
                        // Once solved, the globe does nothing.
                        if (Player.Instance.IsExistsInPersistentMemory("GlobePuzzleSolved"))
                        {
                                return;
                        }
                        
                        // Advisor info is scheduled after 2 seconds unless already active.
                        if (!IsAdvisorBibleInfoActive)
                        {
                                ActivateAdvisorBibleWithDelay(2f);
                        }

                        GameManager.Instance.StartFullScreenPuzzle();
                        torchUsable.CanBeUsed = false;
                        ActivateGlobePuzzleCamView();
                        
                        Player.Instance.SetStand();
                        Player.Instance.StopWalkingSounds();
                        
                        if (Settings.IsControllerInput)
                        {
                                controllerInputPuzzleCanvas.SetActive(true);
                        }
                        
                        globePuzzle.enabled = true;
                     
                        // Inserting the pendulum removes it from the inventory, hides the globe,
                        // places the moon item with a water sound and vibrates if enabled.
                        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.ClockPendulumDeformed))
                        {
                                Player.Instance.Inventory.RemoveSelectedItem();
                              
                                globeUsable.CanBeUsed = false;
                                globeUsable.gameObject.SetActive(false);
                                
                                globePuzzle.ActivatePendulumMoonItem();
                                globePuzzle.PlayWaterSound();
                                
                                
                                if (Player.Instance.GetControllerVibration.enabled)
                                {
                                        Player.Instance.GetControllerVibration.DoVibration(true, true,0.35f,1f);
                                }
                        }
                        
                        // Also covers a pendulum placed on an earlier visit, so the globe is
                        // hidden again on re-entry.
                        if (globePuzzle.moonClokcPendulumItem.activeSelf)
                        {
                                globeUsable.CanBeUsed = false;
                                globeUsable.gameObject.SetActive(false);
                        }
                        
                }
                else if (selectedObject == xTargetUsable.gameObject)
                {
                        // Only solves in puzzle mode; the full-screen puzzle ends either way.
                        if (GameManager.Instance.CurrentMode == GamePlayMode.Puzzle)
                        {
                                

                                // After 0.2 seconds, the diary is granted once: the readable copy
                                // is added silently, then the diary itself with its popup.
                                SuperInvoke.Run(() =>
                                {
                                        if (!Player.Instance.HasPlayerItem(ItemCode.DetectiveLostDiary))
                                                {
                                                        Player.Instance.Inventory.AddItemWithoutPopup(ItemCode.DetectiveLostDiaryReadable,1);
                                                            
                                                        Player.Instance.FoundNewInventoryItem(ItemCode.DetectiveLostDiary);
                                                }
                                }, 0.2f);
                                
                                PuzzleSolved();
                        }
                        
                        GameManager.Instance.EndFullScreenPuzzle();
                }
                else if(selectedObject == patBookUsable.gameObject)
                {
                        patBookUsable.CanBeUsed = false;
                        SuperInvoke.Run(() =>
                        {
                                Player.Instance.FoundInventoryItemJustForRead(ItemCode.PatBook);
                                patBookItem.SetActive(false);
                                patBookUsable.Deactivated = true;
                                                
                        }, patBookUsable.UseDelay(0f));
                        
                        // The achievement delay comes from UseDelay(1f), and it also waits for
                        // narration to finish.
                        AchievementUnlock("ACH_BOOKWORM", patBookUsable.UseDelay(1f));
                        
                }else if (selectedObject == torchUsable.gameObject)
                {
                        // Deactivated at once so it cannot be taken twice during the use delay.
                        torchUsable.Deactivated = true;
                        SuperInvoke.Run(() =>
                        {
                                Player.Instance.FoundNewInventoryItem(ItemCode.Torch);
                                torchItem.SetActive(false);
                                
                        }, torchUsable.UseDelay(0f));
                }
        }
        
        /// <summary>
        /// Adds an Animator to the main camera, fires "StartCutScene" and holds control for 7
        /// seconds. It then removes the Animator, restores the camera triggers and stops the skip
        /// watcher.
        /// </summary>
        IEnumerator CutSceneFirst()
        {
                Animator camAnim = Camera.main.gameObject.AddComponent<Animator>();
                camAnim.runtimeAnimatorController = cutsceneAnimController;
                
                DisableCamViewColliders();
                
                GameManager.Instance.DisableUserControl();
                camAnim.SetTrigger("StartCutScene");
                
                yield return new WaitForSeconds(7f);
                GameManager.Instance.EnableUserControl();
                
                if (camAnim != null)
                {
                        Destroy(camAnim);
                }
                
                EnableCamViewColliders();
                // The watcher handle is assigned before this point because CutSceneFirst yields on
                // its 7-second wait first.
                StopCoroutine(skipCutsceneCheckerCoroutine);
                yield return null;
        }

        /// <summary>
        /// Polls Skip every frame. On a skip it stops the cutscene, forces the default view and
        /// removes the temporary camera Animator.
        /// </summary>
        IEnumerator SkipCutsceneChecker()
        {
                while (!GameManager.Instance.Skip())
                {
                        yield return null;
                }

                if (firstVisitCutsceneCoroutine != null)
                {
                        Animator camAnim = Camera.main.gameObject.GetComponent<Animator>();
                        
                        StopCoroutine(firstVisitCutsceneCoroutine);
                        EnableCamViewColliders();
                        defaultCamView.ForcedActivation();
                        GameManager.Instance.EnableUserControl();
                        
                        if (camAnim != null)
                        {
                                Destroy(camAnim);
                        }
                        
                        
                }
                
                yield return null;
        }

        public override void LoadState()
        {
                base.LoadState();
                
                if (savedState != null)
                {
                        // The saved dictionary must hold a bool under "ClockPendulum"; the
                        // pendulum's visibility is restored from it.
                        globePuzzle.moonClokcPendulumItem.SetActive((bool) savedState["ClockPendulum"]);
                }
        }

        protected override void ApplyStateAfterLoadedItems()
        {
                base.ApplyStateAfterLoadedItems();
                if (torchUsable.Deactivated)
                {
                        torchItem.SetActive(false);
                }

                // A restored pendulum is re-placed through the puzzle so the moon item is active
                // again.
                if (globePuzzle.moonClokcPendulumItem.activeSelf)
                {
                        globePuzzle.ActivatePendulumMoonItem();
                }

                // After a solution recorded in persistent memory, the globe and target stay
                // unusable.
                if (Player.Instance.IsExistsInPersistentMemory("GlobePuzzleSolved"))
                {
                        globeUsable.CanBeUsed = false;
                        xTargetUsable.CanBeUsed = false;
                }
                
                
                if (isFirstVisitOnScene)
                {
                        firstVisitCutsceneCoroutine = StartCoroutine(CutSceneFirst());
                        skipCutsceneCheckerCoroutine = StartCoroutine(SkipCutsceneChecker());          
                }
                
        }

        public override void SaveStateToMemory()
        {
                base.SaveStateToMemory();
                // Read back by LoadState to restore the pendulum.
                currentState.Add("ClockPendulum", globePuzzle.moonClokcPendulumItem.activeSelf);
                
                GameState.SaveState(ObjectID, currentState);
        }

        public override void PlayerSelectedItemChanged()
        {
                // Selecting the pendulum while the puzzle script is enabled uses the globe right
                // away.
                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.ClockPendulumDeformed) && globePuzzle.enabled)
                {
                        Player.Instance.UseSceneUsableObject(globeUsable);
                }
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
        /// The globe needs the use cursor only while the pendulum is selected; every other usable
        /// returns false.
        /// </summary>
        public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
        {
                if (usableObject == globeUsable)
                {
                        return Player.Instance.IsSelectedItemCodeEquals(ItemCode.ClockPendulumDeformed);
                }

                return false;
        }

        
        
        /// <summary>
        /// Starts the achievement coroutine so the caller is not blocked by the delay.
        /// </summary>
        private void AchievementUnlock(string achievementID, float delay = 0)
        {
                StartCoroutine(DoAchievemenUnlock(delay, achievementID));
        }
        
        /// <summary>
        /// Waits the delay, then waits while narration plays, and unlocks the achievement only if
        /// it is not unlocked yet.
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
