/*
 * Runs a storage room where taking the crowbar starts a scripted two-spider fight before the exits
 * open, and a mirror can become a portal to another scene. On a first visit the scene blocks its
 * scene changer and the mirror and slams the door. If the player already carries a crowbar, the
 * scene copy is hidden and InventoryModeOff is invoked after 3 seconds. The
 * shouldAutomaticallyUseCrowbar flag links the pickup to InventoryModeOff, which equips the
 * crowbar, shows input hints and spawns the first spider. EnemyDied counts two deaths, then
 * reopens everything after 7 seconds. The portal flag is saved under "MW5Portal".
 */
using System.Collections;
using System.Collections.Generic;
using JacobGames.SuperInvoke;
using UnityEngine;

public class StorageRoom : SceneBase
{
        public GameObject crowbar;
        public UsableObject crowbarUsableObject;
        /// <summary>
        /// Set when the crowbar is obtained and consumed once by the next InventoryModeOff.
        /// </summary>
        private bool shouldAutomaticallyUseCrowbar = false;

        public GameObject smallSpider1;
        public GameObject smallSpider2;
        public UsableObject barrelUsable;
        public UsableObject mirrorPortalUsable;

        public MeshRenderer mirrorGlassPortal;
        public MeshRenderer mirrorRenderingGlass;
        
        /// <summary>
        /// EnemyDied treats the first death as spider one and the second as spider two, whatever
        /// enemy actually died.
        /// </summary>
        private bool firstSpiderKilled;
        private bool secondSpiderKilled;
        
        /// <summary>
        /// Only set true one second after ActivatePortal. Using the mirror again within that second
        /// runs ActivatePortal again instead of changing scene.
        /// </summary>
        private bool isPortalActive;
        
        public CameraViewTriggerMultipleCollider outerView;
        public CameraViewTriggerMultipleCollider innerView;

        public Door door;

        public GameObject helpCanvas;
        public GameObject mouseHintPanel;
        public GameObject controllerHintPanel;
        public SceneChanger sceneChanger;

        public override void Awake()
        {
                base.Awake();
        }

        public override void Start()
        {
                base.Start();
                
                
        }

        public override void Update()
        {
                base.Update();
                
                // The mirror's use mode is re-chosen every frame: Low while EmpoweredMirror is
                // selected, NoAnimUse otherwise.
                if (Player.Instance != null && Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror))
                {
                        mirrorPortalUsable.useMode = UsableObjectUseMode.Low;
                }
                else
                {
                        mirrorPortalUsable.useMode = UsableObjectUseMode.NoAnimUse;
                }
        }

        protected override void ApplyStateAfterLoadedItems()
        {
                base.ApplyStateAfterLoadedItems();

                if (crowbarUsableObject.Deactivated)
                {
                        crowbar.SetActive(false);
                }

                // A portal opened on an earlier visit replays its fade so the mirror looks open
                // again.
                if (isPortalActive)
                {
                        ActivatePortal();
                }

                if (isFirstVisitOnScene)
                {
                        
                       // The scene changer and the mirror stay blocked until 7 seconds after the
                       // second spider dies.
                       sceneChanger.IsBlockedToActivate = true;
                       mirrorPortalUsable.CanBeUsed = false;
                        
                       SuperInvoke.Run(() =>
                       {
                               // The door slams 1.5 seconds after entry.
                               door.CloseHard(0.15f);
                       }, 1.5f);

                        // A crowbar brought from elsewhere starts the fight without a pickup: the
                        // flag is set and InventoryModeOff is invoked after 3 seconds.
                        if (Player.Instance.HasPlayerItem(ItemCode.Crowbar) && !crowbarUsableObject.Deactivated)
                        {
                                // a crowbart rejtem el hogy ne vegyen fel mindib akarathoz ha mar megvolt neki akkor
                                crowbar.SetActive(false);
                                crowbarUsableObject.Deactivated = true;
                                shouldAutomaticallyUseCrowbar = true; // bekerult az invba torlodik, majd bezarul az inv es nyilik az ajto
                                Invoke(nameof(InventoryModeOff),3f);
                        }

                }
        }

        public override void InspectOrUseObject(GameObject selectedObject)
        {
                if (selectedObject == crowbarUsableObject.gameObject)
                {
                        // Disabled at once so the crowbar cannot be taken twice during the use
                        // delay.
                        crowbarUsableObject.CanBeUsed = false;
                        SuperInvoke.Run(() =>
                        {
                                crowbar.SetActive(false);
                                crowbarUsableObject.Deactivated = true;
                                // The flag is set before the item is granted so the next
                                // InventoryModeOff call starts the fight.
                                shouldAutomaticallyUseCrowbar = true; // bekerult az invba torlodik, majd bezarul az inv es nyilik az ajto
                                Player.Instance.FoundNewInventoryItem(ItemCode.Crowbar);

                        }, crowbarUsableObject.UseDelay(0f));
                }
                else if (selectedObject == barrelUsable.gameObject)
                {
                        barrelUsable.CanBeUsed = false;
                        SuperInvoke.Run(() =>
                        {
                                // The barrel gives 6 pistol bullets and is then deactivated.
                                barrelUsable.Deactivated = true;
                                
                                Player.Instance.FoundNewInventoryItem(ItemCode.PistolBullet,6); 
                                
                        }, barrelUsable.UseDelay(0f));
                }else if (selectedObject == mirrorPortalUsable.gameObject)
                {
                        if (isPortalActive)
                        {
                                
                                // The empowered mirror is taken out of the hand before leaving
                                // through the portal.
                                if (Player.Instance.ItemInHand == ItemCode.EmpoweredMirror)
                                {
                                        Player.Instance.UseNoneInHand();
                                        Player.Instance.SetHandObjects();
                                }
                                
                                mirrorPortalUsable.CanBeUsed = false;
                                // Moves to "Map_MirrorWorld05" at a fixed spawn position and angle
                                // after the use delay.
                                SceneChange(new Vector3(-6.380f,7.32f,-2.300f), 90, "Map_MirrorWorld05", mirrorPortalUsable.UseDelay(0f));
                        }
                        else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror) || Player.Instance.IsDemonMode)
                        {
                                ActivatePortal();
                        }
                        else
                        {
                                PlayRandomMirrorPortalPhrase(1f);
                        }
                }
        }

        /// <summary>
        /// Fades out the glass emission and turns both glass renderers transparent over their given
        /// durations; the flag follows after 1 second.
        /// </summary>
        private void ActivatePortal()
        {
                RemoveEmission(mirrorGlassPortal, 0.75f, 0f);
                MakeTransparent(mirrorGlassPortal, 1.5f, 0f);
                MakeTransparent(mirrorRenderingGlass, 1f, 0f);
                
                SuperInvoke.Run(() =>
                {
                        isPortalActive = true;
                    
                }, 1);
        }

        /// <summary>
        /// Reverse of ActivatePortal: both glasses become opaque, and the flag clears after 1
        /// second.
        /// </summary>
        private void DeActivatePortal()
        {
                RemoveEmission(mirrorGlassPortal, 0.75f, 0f);
                MakeOpaque(mirrorGlassPortal, 1.5f, 0f);
                MakeOpaque(mirrorRenderingGlass, 1f, 0f);
                
                SuperInvoke.Run(() =>
                {
                        isPortalActive = false;
                    
                }, 1);
      
        }
        
        public override void SaveStateToMemory()
        {
                base.SaveStateToMemory();
                // Stored so LoadState can restore the portal.
                currentState.Add("MW5Portal", isPortalActive);
                
                GameState.SaveState(ObjectID, currentState);
        }
        
        public override void LoadState()
        {
                base.LoadState();

                if (savedState != null)
                {
                        // The saved dictionary must contain a bool under "MW5Portal".
                        isPortalActive = (bool) savedState["MW5Portal"];
                }

                if (isFirstVisitOnScene)
                {
                        // Defense is disabled on the first visit, before the crowbar fight begins.
                        Player.Instance.IsDefenseDisabled = true;
                }
        }

        public override void PlayerSelectedItemChanged()
        {
        }

        public override void InventoryModeOff()
        {
                base.InventoryModeOff();
                
                // Fight setup runs once per crowbar pickup: the flag is cleared before anything
                // else.
                if (shouldAutomaticallyUseCrowbar)
                {
                        // Stays disabled until 7 seconds after the second spider dies.
                        Player.Instance.IsSceneChangeDisabled = true;

                        shouldAutomaticallyUseCrowbar = false;
                        
                        Player.Instance.SwitchHandObject(ItemCode.Crowbar);
                        Player.Instance.SetHandObjects();
                        Player.Instance.FireAnimatorTrigger("StopAction");
                        
                        helpCanvas.SetActive(true);

                        // Hint panel chosen by input type; controller players also get the weapon
                        // panel enabled.
                        if (Settings.IsControllerInput)
                        {
                                controllerHintPanel.SetActive(true);
                                GameManager.Instance.GetInGameCanvas().IsControllerWeaponPanelDisabled = false;
                        }
                        else
                        {
                                mouseHintPanel.SetActive(true);
                        }

                        // One second later the first spider appears and the camera switches to the
                        // outer view.
                        SuperInvoke.Run(() =>
                        {
                                smallSpider1.SetActive(true); 
                                innerView.gameObject.SetActive(false);
                                outerView.ForcedActivation();
                                
                        }, 1);


                }
        }

        public override void InventoryModeOn()
        {
                base.InventoryModeOn();
        }

        public override void EnemyDied(EnemyBase enemy)
        {
                base.EnemyDied(enemy);

                // First death spawns the second spider. The second death restores the inner view,
                // plays narration at 4 seconds, hides the hints and queues the achievement at 4.5
                // seconds. Later deaths do nothing here.
                if (!firstSpiderKilled)
                {
                        firstSpiderKilled = true;
                        smallSpider2.SetActive(true);
                }
                else if (!secondSpiderKilled)
                {
                        secondSpiderKilled = true;
                        innerView.gameObject.SetActive(true);
                        PlayNarration("HalfLifeRef", 4f);
                        helpCanvas.SetActive(false);
                        AchievementUnlock("ACH_STORAGEROOM_SPIDERKILLS",4.5f);
                        
                        // After 7 seconds, scene change, the door, the scene changer and the
                        // mirror are all released.
                        SuperInvoke.Run(() =>
                        {
                                Player.Instance.IsSceneChangeDisabled = false;
                                door.Open();
                                
                                sceneChanger.IsBlockedToActivate = false;
                                mirrorPortalUsable.CanBeUsed = true;
                                
                        }, 7f);
                }
        }
        
        /// <summary>
        /// Starts the achievement coroutine so the delay does not block the caller.
        /// </summary>
        private void AchievementUnlock(string achievementID, float delay = 0)
        {
                StartCoroutine(DoAchievemenUnlock(delay, achievementID));
        }
			
        /// <summary>
        /// Waits the delay, then waits until narration stops, and unlocks only if not already
        /// unlocked. Example: queued at 4.5 seconds with narration started at 4 seconds, it waits
        /// until that narration ends.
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
