/*
 * Drives a staircase scene. It reports stairs entry and exit to the player, and it extends a
 * tongue with a sound when the player stands in one of two detector zones while facing away. It
 * also plays a camera-path cutscene on the first visit and a broken-rosary flashback built from
 * narration, a blended video camera and a video clip. Start wires the detector callbacks into two
 * bool fields, and Update reads them every frame. ApplyStateAfterLoadedItems starts the
 * first-visit cutscene beside a skip watcher, and using the rosary starts the flashback, which
 * later restarts that same watcher. Paused and UnPaused only touch the video while
 * isVideoMemoryPlaying is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JacobGames.SuperInvoke;
using TMPro;
using UnityEngine;
using UnityEngine.Video;
using Random = UnityEngine.Random;

public class Stairs1 : SceneBase
{
       
        /// <summary>
        /// Its enter-or-stay and exit callbacks, registered in Start, switch the player's stairs
        /// state.
        /// </summary>
        public PlayerDetectorCollider stairsCollider;
        /// <summary>
        /// Zone whose callbacks only set and clear isInToungeOutUp; the tongue decision itself is
        /// made in Update.
        /// </summary>
        public PlayerDetectorCollider toungeDetectorUp;
        /// <summary>
        /// Zone whose callbacks only set and clear isInToungeOutDown.
        /// </summary>
        public PlayerDetectorCollider toungeDetectorDown;
        public UsableObject pictureToungeUsable;
        public GameObject toungeObject;
        public UsableObject brokenRoseryUsable;
        public GameObject brokenRoseryObject;

        public GameObject cameraPath;
        /// <summary>
        /// Written by the toungeDetectorUp callbacks and read each frame by Update.
        /// </summary>
        public bool isInToungeOutUp;
        public bool isInToungeOutDown;

        public CameraViewTriggerMultipleCollider defaultCamView;

        /// <summary>
        /// Cleared whenever Update retracts the tongue, so sound and vibration fire once per
        /// extension, not once per frame.
        /// </summary>
        private bool toungeSoundPlayed; // csak egyszer szol a hang
        /// <summary>
        /// Both components are fetched from toungeObject in Awake, so that object must carry an
        /// Animator and an AudioSource.
        /// </summary>
        private Animator tounge;
        private AudioSource toungeSound;
        /// <summary>
        /// Handles kept so SkipCutsceneChecker can stop whichever sequence is running.
        /// </summary>
        private Coroutine firstVisitCutsceneCoroutine;
        private Coroutine skipCutsceneCheckerCoroutine;
        private Coroutine brokenRoseryCutCoroutine;

        //BROKEN ROSARY EVENT VARIABLES

        public CameraFilterPack_Blend2Camera_Blend camBlend;
        public VideoPlayer videoPlayer;
        public AudioSource videoAudio;
        public AudioSource videoAudioBG;
        public AudioReverbFilter videoAudioReverb;
        public GameObject videoCamera;
        public TextMeshProUGUI videoSubtitleText;
        /// <summary>
        /// True from video start until after the fade-out; Paused and UnPaused act on the video
        /// only while it is set.
        /// </summary>
        private bool isVideoMemoryPlaying;
        
        public override void Awake()
        {
                base.Awake();
                tounge = toungeObject.GetComponent<Animator>();
                toungeSound = toungeObject.GetComponent<AudioSource>();
        }

        public override void Start()
        {
                base.Start();
                // IsOnStairs is called on every enter-or-stay callback and IsOffStairs on exit.
                stairsCollider.AddActionForPlayerEntersOrStays(() =>
                {
                        Player.Instance.IsOnStairs();
                });
                
                 stairsCollider.AddActionForPlayerExit(() =>
                 {
                         
                         Player.Instance.IsOffStairs();
                 }); 
                 
                // The detectors only record presence, so facing direction is rechecked every frame
                // in Update rather than once on entry.
                toungeDetectorUp.AddActionForPlayerEntersOrStays(() =>
                {
                        isInToungeOutUp = true;
                });
                toungeDetectorUp.AddActionForPlayerExit(() =>
                {
                        isInToungeOutUp = false;
                });
                
                toungeDetectorDown.AddActionForPlayerEntersOrStays(() =>
                {
                        isInToungeOutDown = true;
                });
                toungeDetectorDown.AddActionForPlayerExit(() =>
                {
                        isInToungeOutDown = false;
                });
                
        }

        public override void Update()
        {
                 base.Update();
                 
                 // nyelv valami miatt, ha figyeli
                        if (!IsLookingAt(toungeObject) && isInToungeOutUp)
                        {
                                   tounge.SetBool("NyelvKi", true);
                                   
                                   if (!toungeSoundPlayed)
                                   {
                                           // Sound and optional vibration run only on the first
                                           // frame of an extension, guarded by toungeSoundPlayed.
                                           toungeSound.Play();
                                           toungeSoundPlayed = true;

                                           if (Player.Instance.GetControllerVibration.enabled)
                                           {
                                                   Player.Instance.GetControllerVibration.DoVibration(false, true,0.35f,0.6f);
                                           }
                                   }
                        }
                        else if(IsLookingAt(toungeObject) || !isInToungeOutDown)
                        {
                                   tounge.SetBool("NyelvKi", false);
                                   toungeSoundPlayed = false;
                          
                        }
                        
                        // Mirror of the up check for the down zone. Example: the player is only in
                        // the up zone and facing away. The first block extends the tongue; this if
                        // fails, and the retract branch below is skipped because isInToungeOutUp
                        // is true, so the tongue stays out.
                        if (!IsLookingAt(toungeObject) &&  isInToungeOutDown)
                        {
                                tounge.SetBool("NyelvKi", true);
                                   
                                         if (!toungeSoundPlayed)
                                         {
                                                 toungeSound.Play();
                                                 toungeSoundPlayed = true;
                                                 
                                                 if (Player.Instance.GetControllerVibration.enabled)
                                                 {
                                                                 Player.Instance.GetControllerVibration.DoVibration(false, true,0.35f,0.6f);
                                                 }
                                         }
                        }
                        else if(IsLookingAt(toungeObject) || !isInToungeOutUp)
                        {
                                tounge.SetBool("NyelvKi", false);
                                   toungeSoundPlayed = false;
                          
                        }
        }

        /// <summary>
        /// Locks control, turns off the camera view triggers and enables cameraPath for 5 seconds,
        /// then restores them and stops the skip watcher so a later Skip press has no effect.
        /// </summary>
        IEnumerator CutScene()
        {
                GameManager.Instance.DisableUserControl();
                
                DisableCamViewColliders();
                
                cameraPath.SetActive(true);
                
                yield return new WaitForSeconds(5f);
                
                EnableCamViewColliders();
                cameraPath.SetActive(false);
                
                GameManager.Instance.EnableUserControl();
                // The handle is already assigned by now: CutScene reaches its first yield before
                // ApplyStateAfterLoadedItems starts the watcher.
                StopCoroutine(skipCutsceneCheckerCoroutine);
                yield return null;
        }
        
        /// <summary>
        /// Polls GameManager.Skip every frame, then undoes whichever sequence is in progress.
        /// </summary>
        IEnumerator SkipCutsceneChecker()
        {
                while (!GameManager.Instance.Skip())
                {
                        yield return null;
                }

                // firstVisitCutsceneCoroutine is never cleared, so this branch also runs when
                // BrokenRosaryCut restarts the watcher after a first visit.
                if (firstVisitCutsceneCoroutine != null)
                {
                        StopCoroutine(firstVisitCutsceneCoroutine);
                        EnableCamViewColliders();
                        defaultCamView.ForcedActivation();
                        GameManager.Instance.EnableUserControl();
                        cameraPath.SetActive(false);
                }

                // Holding the BrokenRosery item marks the flashback as started. Stopping it here
                // skips the remaining narration and the coroutine's own control restore, which is
                // why control is re-enabled here.
                if (Player.Instance.HasPlayerItem(ItemCode.BrokenRosery))
                {
                        StopCoroutine(brokenRoseryCutCoroutine);
                        Player.Instance.FireAnimatorTrigger("ResetToIdle");
                        GameManager.Instance.EnableUserControl();
                }
                
                yield return null;
        }

        /// <summary>
        /// ha raemtrol eppen a kep 
        /// </summary>
        /// <param name="targetObject"> targetPos-hoz masolja be a pozicioit a tri-detect miatt nem lehet directbe rakni a nyelvet</param>
        public bool IsLookingAt(GameObject targetObject)
        {
                // Uses the object's world position through the Vector3 overload.
                return IsLookingAt(targetObject.transform.position);
        } 
        /// <summary>
        /// Moves the target to the player's height so only horizontal direction counts, then
        /// compares the look rotation toward it with the player's rotation. Under 100 degrees
        /// counts as looking. Example: a target 90 degrees to the side gives true; one directly
        /// behind (180) gives false.
        /// </summary>
        public  bool IsLookingAt(Vector3 targetPos) {
                Vector3 A = new Vector3(targetPos.x, Player.Instance.transform.position.y, targetPos.z);
                Vector3 dir = (A - Player.Instance.transform.position).normalized;
                Quaternion lookRot = Quaternion.LookRotation(dir, Vector3.up);
                if (Mathf.Abs (Quaternion.Angle (lookRot, Player.Instance.transform.rotation)) < 100f) //100 fokos szog a szememmel latattal csak
                {
                        return true;
                }
		          
                return false;
         }

        protected override void ApplyStateAfterLoadedItems()
        {
                base.ApplyStateAfterLoadedItems();
                
                // A rosary used on an earlier visit stays hidden on reload.
                if (brokenRoseryUsable.Deactivated)
                {
                        brokenRoseryObject.SetActive(false);
                }
                
                
                if (isFirstVisitOnScene)
                {
                        
                        // The cutscene starts before the watcher, and the watcher handle it later
                        // stops is assigned in the next statement.
                        firstVisitCutsceneCoroutine = StartCoroutine(CutScene());
                        skipCutsceneCheckerCoroutine = StartCoroutine(SkipCutsceneChecker());
                        
                }
                
        }

        public override void InspectOrUseObject(GameObject selectedObject)
        {
                base.InspectOrUseObject(selectedObject);

                if (selectedObject == pictureToungeUsable.gameObject)
                {
                        // Narration is delayed by the usable's use delay so it follows the use
                        // animation.
                        PlayNarration("PaintingOfARather", pictureToungeUsable.UseDelay(0f));
                }
                else if(selectedObject == brokenRoseryUsable.gameObject)
                {
                        // Marked deactivated at once, which blocks reuse during the delay and
                        // hides the object on later loads.
                        brokenRoseryUsable.Deactivated = true;
                        Player.Instance.UseNoneInHand();
                        
                        // After the use delay, the object is hidden, the rosary is given for
                        // reading and the flashback starts. Owning the item is what makes
                        // SkipCutsceneChecker's rosary branch apply.
                        SuperInvoke.Run(() =>
                        {
                                brokenRoseryObject.SetActive(false);
                                Player.Instance.FoundInventoryItemJustForRead(ItemCode.BrokenRosery);
                                
                                brokenRoseryCutCoroutine = StartCoroutine(BrokenRosaryCut());
                        },brokenRoseryUsable.UseDelay(0));

                }
        }
        
        
        /// <summary>
        /// Flashback sequence: lock control, wait for the inventory popup to close, play and wait
        /// for the first narration, then fade out music. Next it blends in the video camera, plays
        /// audio, subtitle and video, and blends back out. Finally it restores cursor and music,
        /// restarts the skip watcher, and plays the laugh and the last two narrations before
        /// returning control.
        /// </summary>
        IEnumerator BrokenRosaryCut()
        {
                GameManager.Instance.DisableUserControl();
                
               // Waits until the popup opened by FoundInventoryItemJustForRead is closed.
               while (Player.Instance.inventoryPopupUIRoot.activeSelf)
               {
                       yield return null;
               }
               
                PlayNarration("BrokenRosary1");
                
               while (IsNarrationPlaying())
               {
                       yield return null;
               }

               
               //##################VIDEO_BOP#####################
               
               MusicManager.Instance.FadeOutAndStopMusic();
               // The cursor is hidden only for mouse input and shown again after the video under
               // the same condition.
               if (!Settings.IsControllerInput)
               {
                       Cursor.visible = false;
               }
               
               videoCamera.SetActive(true);
               camBlend.enabled = true;

               
               // BlendFX ramps from 0 to 1 by frame time, so the blend takes about one second at
               // any frame rate. At 60 fps it takes about 60 frames, and the last value can
               // slightly exceed 1 (0.99 + 0.0167).
               float blendTimer = 0f;
               while (blendTimer < 1)
               {
                       blendTimer += Time.deltaTime;
                       camBlend.BlendFX = blendTimer;
                       yield return null;
               }
               
               videoAudioBG.Play();
               videoAudio.Play();
               if (Settings.IsSubtitlesOn)
               {
                       // The "AlexanderNo" key must exist in narrationTexts.
                       videoSubtitleText.text = narrationTexts["AlexanderNo"];
               }

               yield return new WaitForSeconds(1.5f);
               
               videoAudioReverb.reverbLevel = 0f;
               // Set before Play so a pause during the video reaches Paused and pauses the player.
               isVideoMemoryPlaying = true;
               videoPlayer.Play();
               
               
               
               // A paused video reports not playing, so the pause check keeps the loop alive until
               // UnPaused resumes it. Both are checked every 0.1 seconds.
               while (videoPlayer.isPlaying ||  GameManager.Instance.CurrentMode == GamePlayMode.Paused )
               {
                       yield return new WaitForSeconds(0.1f);
               }

               // Reverse blend over about one second. The background volume is only ever lowered
               // to the blend value: at volume 0.5 it stays untouched until blendTimer falls below
               // 0.5, then follows it down.
               blendTimer = 1;
               while (blendTimer > 0)
               {
                       blendTimer -= Time.deltaTime;
                       camBlend.BlendFX = blendTimer;  
                       
                       if(videoAudioBG.volume > blendTimer) videoAudioBG.volume = blendTimer;
                       
                       yield return null;
               }
               
               

               camBlend.enabled = false;
               videoCamera.SetActive(false);
               videoAudioBG.Stop();
               
               if (!Settings.IsControllerInput)
               {
                       Cursor.visible = true;
               }
               
               
               MusicManager.Instance.PlayInGameBgMusic();
               // Cleared so pauses after the video no longer resume it.
               isVideoMemoryPlaying = false;
               
               //##################VIDEO_EOP#####################
               
               skipCutsceneCheckerCoroutine = StartCoroutine(SkipCutsceneChecker());
               
               // The skip watcher has just been restarted, so from here a Skip press ends the
               // sequence through its rosary branch.
               yield return new WaitForSeconds(1f);
               
               Player.Instance.FireAnimatorTrigger("Laugh");
               
               PlayNarration("BrokenRosary2");
               
               yield return new WaitForSeconds(0.8f);
               
               Player.Instance.FireAnimatorTrigger("StopFlashback");
               
               while (IsNarrationPlaying())
               {
                       yield return null;
               }
               
               PlayNarration("BrokenRosary3");
               
               // BrokenRosary3 is started without waiting; control returns and the watcher stops
               // while it plays.
               GameManager.Instance.EnableUserControl();
               StopCoroutine(skipCutsceneCheckerCoroutine);
        }

        
        public override void SaveStateToMemory()
        {
                base.SaveStateToMemory();
                // Saves the base state under ObjectID; this scene adds no keys of its own.
                GameState.SaveState(ObjectID, currentState);
        }

        public override void LoadState()
        {
                base.LoadState();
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
        /// Does not call the base implementation; only the flashback video reacts to pausing.
        /// </summary>
        public override void Paused()
        {
                if (isVideoMemoryPlaying)
                {
                        videoPlayer.Pause();
                }
        }

        public override void UnPaused()
        {
                if (isVideoMemoryPlaying)
                {
                        videoPlayer.Play();
                }
        }
}
