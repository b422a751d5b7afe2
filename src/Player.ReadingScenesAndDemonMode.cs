/*
 * Runs the Player's reading panels, footstep and voice audio, scene-change bookkeeping,
 * redemption, the switch between normal and demon mode, and the timed flashback episodes, plus a
 * few navigation and animator helpers. ReadItem, NextPage, PrevPage and CloseReading share
 * readingItemCode and readingCurrentPage, which decide the page text and which page buttons show.
 * SceneLoaded counts scene changes in sceneChangesInDemonMode and sceneChangesSinceLastFlashback
 * and turns them into the random flags shouldChangeBackToNormal and shouldDoFlashbacking, which
 * Redemption and Flashbacking clear again. Several coroutines recolour the eyes and cross, and
 * CrossAsHealthMarker keeps its hands off those colours while switchingIsInProgress or
 * IsFlashbacking is set.
 */
using KetosGames.SceneTransition;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using JacobGames.SuperInvoke;
using TMPro;
using UnityEngine.SceneManagement;

public partial class Player : ObjectBase
{
    #region PUBLIC METHODS

    /// <summary>
    /// Opens the reading canvas for an item. The Advisor Bible gets its own panel, with text from
    /// the scene and no paging. Every other item shows its current page in the normal panel, with
    /// page buttons taken from the same availability checks that paging uses.
    /// </summary>
    public void ReadItem(ItemCode itemCode)
    {
        // StartReading runs before the paging checks, which read readingItemCode and
        // readingCurrentPage.
        StartReading(itemCode);
        // Both page buttons are hidden first, so the Bible and single-page items never show a
        // stale button.
        pageBackBtn.gameObject.SetActive(false);
        pageForwardBtn.gameObject.SetActive(false);
        // Footsteps would otherwise keep looping while the panel is open.
        currentWalkingSound.Stop();

        if (itemCode == ItemCode.AdvisorBible)
        {
            biblePanelTextUI.text = scene.GetAdvisorBibleContent();
            Instance.PlayPhrase(MusicManager.Instance.openingBible);
        }
        else
        {
            readingPanelTextUI.text = GetReadItemCurrentPageText(itemCode);
            pageBackBtn.gameObject.SetActive(IsReadablePrevPageAvailable());
            pageForwardBtn.gameObject.SetActive(IsReadableNextPageAvailable());
        }

        readingCanvas.SetActive(true);
        // Exactly one of the two panels is active, chosen by the same item test as the text above.
        normalReadingPanel.SetActive(itemCode != ItemCode.AdvisorBible);
        bibleReadingPanel.SetActive(itemCode == ItemCode.AdvisorBible);

        // With a controller, the clickable close buttons give way to a controller icon and label.
        // The page buttons take shoulder-button sprites, lose any rotation, and the forward one is
        // set to 100 units wide.
        if (Settings.IsControllerInput)
        {
            readingCanvasCloseBtn.SetActive(false);
            bibleReadingCanvasCloseBtn.SetActive(false);
            readingCanvasControllerCloseBtnIcon.SetActive(true);

            readingCanvasControllerCloseInfoLabel.SetActive(true);

            pageBackBtn.gameObject.GetComponent<Image>().sprite = ControllerIcons.Get(ControllerIcons.InputIcon.LeftShoulder1);
            pageForwardBtn.gameObject.GetComponent<Image>().sprite = ControllerIcons.Get(ControllerIcons.InputIcon.RightShoulder1);
            pageForwardBtn.gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100);

            pageBackBtn.gameObject.GetComponent<RectTransform>().rotation = Quaternion.identity;
            pageForwardBtn.gameObject.GetComponent<RectTransform>().rotation = Quaternion.identity;
        }

        // While reading from an open inventory, the inventory canvas and the selected item's 3D
        // display are hidden. CloseReading shows them again as long as inventoryUIRoot is still
        // active.
        if (inventoryUIRoot.activeSelf)
        {
            inventoryUICanvas.SetActive(false);
            if (inventory.SelectedItem != null)
            {
                inventory.SelectedItem.inventoryDisplayObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides all reading UI and resets the page to 1 for the next item. It then either reports the
    /// inventory as closed or restores the inventory view, depending on whether inventoryUIRoot is
    /// active.
    /// </summary>
    public void CloseReading()
    {
        MusicManager.Instance.PlayButtonClickEffect();

        readingCanvas.SetActive(false);
        bibleReadingPanel.SetActive(false);
        pageBackBtn.gameObject.SetActive(false);
        pageForwardBtn.gameObject.SetActive(false);
        readingCurrentPage = 1;
        if (!inventoryUIRoot.activeSelf)
        {
            GameManager.Instance.InventoryClosed();
        }
        else
        {
            inventoryUICanvas.SetActive(true);
            // Shows the selected item again, if one was selected when the inventory was open.
            if (inventory.SelectedItem != null)
            {
                inventory.SelectedItem.inventoryDisplayObject.SetActive(true);
            }
        }
        // The Bible hint is marked as read only once, and only while the scene has it active.
        if (readingItemCode == ItemCode.AdvisorBible && scene.IsAdvisorBibleInfoActive && !scene.IsAdvisorBibleInfoAlreadyRead)
        {
            scene.AdvisorBibleHintHasBeenRead();
        }
        // Set after closing, so the rest of the frame's direct-character handling can skip the
        // input that closed the panel.
        disableDirectCharacterUsingForTheCurrentFrame = true;
    }

    /// <summary>
    /// Page counts per item: GombocMese has 6 pages, Newspaper and TornDiary have 2 each, and any
    /// other item has none to page to. NextPage repeats these limits as literals, so a change to a
    /// page count must be made in both places.
    /// </summary>
    public bool IsReadableNextPageAvailable()
    {
        if(readingItemCode == ItemCode.GombocMese)
        {
            return readingCurrentPage < 6;
        }
        else if(readingItemCode == ItemCode.Newspaper)
        {
            return readingCurrentPage < 2;
        }
        else if(readingItemCode == ItemCode.TornDiary)
        {
            return readingCurrentPage < 2;
        }

        return false;
    }

    /// <summary>
    /// Works the same for every item, since page 1 is always the first page.
    /// </summary>
    public bool IsReadablePrevPageAvailable()
    {
        return readingCurrentPage > 1;
    }

    /// <summary>
    /// Moves only the counter. Unlike NextPage, it does not update the text or the buttons.
    /// </summary>
    public void DoReadablePageNext()
    {
        if(IsReadableNextPageAvailable())
        {
            readingCurrentPage++;
        }
    }

    /// <summary>
    /// Moves only the counter back. The text and buttons are left as they are.
    /// </summary>
    public void DoReadablePagePrev()
    {
        if (IsReadablePrevPageAvailable())
        {
            readingCurrentPage--;
        }
    }

    /// <summary>
    /// Advances the page, then refreshes the text and buttons. For example, GombocMese going from
    /// page 5 to 6 shows the back button and hides the forward button, because 6 is the last page.
    /// Newspaper and TornDiary can only go from page 1 to page 2.
    /// </summary>
    void NextPage()
    {
        if (readingItemCode == ItemCode.GombocMese)
        {
            if (readingCurrentPage < 6)
            {
                readingCurrentPage++;
                readingPanelTextUI.text = Texts.GomboMese(readingCurrentPage);
                if (readingCurrentPage == 6)
                {
                    pageForwardBtn.gameObject.SetActive(false);
                }
                pageBackBtn.gameObject.SetActive(true);
            }
        }
        else if(readingItemCode == ItemCode.Newspaper)
        {
            if (readingCurrentPage == 1)
            {
                readingCurrentPage++;
                readingPanelTextUI.text = Texts.NewspaperMurder(readingCurrentPage);
                pageForwardBtn.gameObject.SetActive(false);
                pageBackBtn.gameObject.SetActive(true);
            }
        }
        else if (readingItemCode == ItemCode.TornDiary)
        {
            if (readingCurrentPage == 1)
            {
                readingCurrentPage++;
                readingPanelTextUI.text = Texts.TheTornDiary(readingCurrentPage);
                pageForwardBtn.gameObject.SetActive(false);
                pageBackBtn.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The mirror of NextPage. Reaching page 1 hides the back button and always brings back the
    /// forward button.
    /// </summary>
    void PrevPage()
    {
        if (readingItemCode == ItemCode.GombocMese)
        {
            if (readingCurrentPage > 1)
            {
                readingCurrentPage--;
                readingPanelTextUI.text = Texts.GomboMese(readingCurrentPage);
                if (readingCurrentPage == 1)
                {
                    pageBackBtn.gameObject.SetActive(false);
                }
                pageForwardBtn.gameObject.SetActive(true);
            }
        }
        else if(readingItemCode == ItemCode.Newspaper)
        {
            if (readingCurrentPage == 2)
            {
                readingCurrentPage--;
                readingPanelTextUI.text = Texts.NewspaperMurder(readingCurrentPage);
                pageForwardBtn.gameObject.SetActive(true);
                pageBackBtn.gameObject.SetActive(false);
            }
        }
        else if (readingItemCode == ItemCode.TornDiary)
        {
            if (readingCurrentPage == 2)
            {
                readingCurrentPage--;
                readingPanelTextUI.text = Texts.TheTornDiary(readingCurrentPage);
                pageForwardBtn.gameObject.SetActive(true);
                pageBackBtn.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Starts or stops the footstep loop from the current speed. Because &amp;&amp; binds tighter
    /// than ||, the first test is (agentStopped &amp;&amp; !isDirectCharacterMovement). Between 0.1
    /// and 0.8 neither branch runs, so the sound keeps its current state, which stops it flickering
    /// at low speed.
    /// </summary>
    void WalkingSounds()
    {
        if(agentStopped && !isDirectCharacterMovement || GetCurrentVelocity() < 0.1f || !IsAlive || Time.timeScale == 0.0f || isAiming)
        {
            currentWalkingSound.Stop();
            return;
        }
        else if(GetCurrentVelocity() > 0.8f)
        {
            if(!currentWalkingSound.isPlaying)
            {
                currentWalkingSound.Play();
            }
            // Above 3.0 units per second, or on stairs, the steps play at 1.5 times pitch.
            if(GetCurrentVelocity() > 3.0f || IsWalkOnStairs)
            {
                currentWalkingSound.pitch = 1.5f;
            }
            else
            {
                currentWalkingSound.pitch = 1.0f;
            }
        }
    }

    /// <summary>
    /// In direct-control mode the animator's Speed parameter is used, taken as an absolute value
    /// because it can be negative. Otherwise the NavMesh agent's actual velocity is used.
    /// </summary>
    float GetCurrentVelocity()
    {
        if(isDirectCharacterMovement)
        {
            return Mathf.Abs(animator.GetFloat("Speed"));
        }
        else
        {
            return agent.velocity.magnitude;
        }
    }

    /// <summary>
    /// Loops the demon voice after the given delay while the player is in demon mode and alive, and
    /// stops it otherwise. SwitchGlowsToNormal calls it after IsDemonMode has been cleared, so
    /// there the call stops the sound.
    /// </summary>
    void DemonPadreSound(float delay)
    {
        if (!IsDemonMode || !IsAlive)
        {
            demonPadreSound.Stop();
        }
        else
        {
            demonPadreSound.loop = true;
            demonPadreSound.PlayDelayed(delay);
        }
    }

    public void StopWalkingSounds()
    {
        currentWalkingSound.Stop();
    }

    /// <summary>
    /// Converts seconds into the sample-count delay that AudioSource.Play(ulong) takes, at 44100
    /// samples per second. For example, 0.5 s becomes 22050.
    /// </summary>
    public bool PlayPhrase(VoicePhraseCode code, float delayInSeconds)
    {
        return PlayPhrase(code, (ulong)(delayInSeconds * 44100.0f));
    }

    public bool PlayPhrase(VoicePhraseCode code)
    {
        return PlayPhrase(code, 0);
    }

    /// <summary>
    /// Plays a coded voice phrase on padreSound. It returns false if the player is dead, if that
    /// source is busy, or if there is no clip for the code. A KillEventRandom within 6 s of the
    /// previous one returns true without playing anything. The throttle timestamp is set before the
    /// clip lookup, so an attempt that finds no clip still starts a new 6 s window.
    /// </summary>
    public bool PlayPhrase(VoicePhraseCode code, ulong delay)
    {
        if (!instance.IsAlive)
        {
            return false;
        }
        if (!padreSound.isPlaying)
        {
            if(code == VoicePhraseCode.KillEventRandom)
            {
                // Not to flood with too much phrase output at once.
                if(Time.time - lastKillEventPhrasePlayTime < 6.0f)
                {
                    return true;
                }
                else
                {
                    lastKillEventPhrasePlayTime = Time.time;
                }
            }

            AudioClip clip = VoicePhrases.GetClipByCode(code);
            if (clip != null)
            {
                padreSound.clip = clip;
                padreSound.Play(delay);
                return true;
            }
        }

        return false;
    }

    public bool PlayPhrase(AudioClip clip)
    {
        return PlayPhrase(clip, 0);
    }

    /// <summary>
    /// Plays an arbitrary clip on padreSound2, falling back to padreSound when the first is busy,
    /// and returns false if both are busy. The delay is in seconds. Unlike the coded overload, it
    /// does not check whether the player is alive.
    /// </summary>
    public bool PlayPhrase(AudioClip clip, float delay)
    {
        if (!padreSound2.isPlaying)
        {
            padreSound2.clip = clip;
            if (delay > 0)
            {
                padreSound2.PlayDelayed(delay);
            }
            else
            {
                padreSound2.Play();
            }
            return true;
        }
        else if (!padreSound.isPlaying)
        {
            padreSound.clip = clip;
            if (delay > 0)
            {
                padreSound.PlayDelayed(delay);
            }
            else
            {
                padreSound.Play();
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// A non-zero delay replaces the source's clip and schedules it, which stops whatever that
    /// source was playing. A zero delay uses PlayOneShot, which plays on top of it instead.
    /// </summary>
    public void PlayUseSoundFX(AudioClip clip, float delay)
    {
        if (delay != 0)
        {
            useSoundFX.clip = clip;
            useSoundFX.PlayDelayed(delay);
        }
        else
        {
            PlayUseSoundFX(clip);
        }
    }

    public void PlayNon3DCustomSoundFX(AudioClip clip)
    {
        non3dCustomSoundFX.PlayOneShot(clip);
    }

    /// <summary>
    /// Same split as PlayUseSoundFX: a delayed play replaces the clip, and an immediate one is
    /// layered with PlayOneShot.
    /// </summary>
    public void PlayNon3DCustomSoundFX(AudioClip clip, float delay)
    {
        if(delay != 0)
        {
            non3dCustomSoundFX.clip = clip;
            non3dCustomSoundFX.PlayDelayed(delay);
        }
        else
        {
            PlayNon3DCustomSoundFX(clip);
        }
    }

    public void PlayUseSoundFX(AudioClip clip)
    {
        useSoundFX.PlayOneShot(clip);
    }

    /// <summary>
    /// Called after a scene load. It puts movement and animation back into a neutral state, then
    /// rolls the chances of leaving demon mode and of a flashback, based on how many scenes have
    /// been entered.
    /// </summary>
    public void SceneLoaded()
    {
        // The NavMesh agent is enabled only when movement is not direct. NavigateToScene turned it
        // off before the load.
        agent.enabled = !isDirectCharacterMovement;

        IsOffStairs();

        isPreparingForPushing = false;
        isPreparingForUsing = false;
        IsPreparingToAdjustPosition = false;

        // Clears triggers that may have been fired just before leaving the scene, so they don't
        // play on arrival.
        ResetAnimatorTrigger("MeleeAttack");
        ResetAnimatorTrigger("HitBack");
        ResetAnimatorTrigger("HitFront");
        ResetAnimatorTrigger("UseHand");
        SetStand();
        if (isDirectCharacterMovement)
        {
            moveTargetIndicator.transform.position = transform.position;
        }

        // Mirror-world scenes don't count. Counts 1 to 4 give no chance of switching back, 5 gives
        // 30%, 6 gives 50%, 7 gives 70%, 8 gives 90%, and 9 or more make it certain. The flag is
        // rewritten on every counted load, so a failed roll sets it back to false.
        if (IsDemonMode && !scene.IsMirrorWorldScene)
        {
            sceneChangesInDemonMode += 1;

            float switchBackTargetPercentage = 0;

            if (sceneChangesInDemonMode == 5)
            {
                switchBackTargetPercentage = 0.3f;
            }
            else if (sceneChangesInDemonMode == 6)
            {
                switchBackTargetPercentage = 0.5f;
            }
            else if (sceneChangesInDemonMode == 7)
            {
                switchBackTargetPercentage = 0.7f;
            }
            else if (sceneChangesInDemonMode == 8)
            {
                switchBackTargetPercentage = 0.9f;
            }
            else if (sceneChangesInDemonMode > 8)
            {
                switchBackTargetPercentage = 1;
            }

            // With a percentage of 0 the random test can never pass, because Random.Range(0, 1)
            // never returns a value below 0.
            shouldChangeBackToNormal = switchBackTargetPercentage >= 1 || (UnityEngine.Random.Range(0.0f, 1.0f) < switchBackTargetPercentage);
        }

        sceneChangesSinceLastFlashback += 1;
        // When no flashbacks remain, shouldDoFlashbacking is not touched and keeps its earlier
        // value. The scene counter still goes up.
        if (GameState.GetRemainingFlashbackCounter() > 0)
        {
            float flashbackingTargetPercentage = 0;
            // 1, 2, 3 scene changes give 25%, 50%, 75% and 4 or more make it certain.
            if (sceneChangesSinceLastFlashback >= 4)
            {
                flashbackingTargetPercentage = 1.0f;
            }
            else if (sceneChangesSinceLastFlashback == 3)
            {
                flashbackingTargetPercentage = 0.75f;
            }
            else if (sceneChangesSinceLastFlashback == 2)
            {
                flashbackingTargetPercentage = 0.5f;
            }
            else if (sceneChangesSinceLastFlashback == 1)
            {
                flashbackingTargetPercentage = 0.25f;
            }

            shouldDoFlashbacking =
                flashbackingTargetPercentage >= 1
                || (UnityEngine.Random.Range(0.0f, 1.0f) < flashbackingTargetPercentage);
        }

        // A flashback that was running during the load gets its camera effect turned back on in
        // the new scene.
        if(IsFlashbacking)
        {
            GameManager.Instance.EnableFlashBackCameraEffect();
        }

        // To check if the positions are changing across scenes and we are stuck in a loop.
        lastFramePos = transform.position;
        // lastFramePos and this flag are set together, so the next position check compares against
        // where the player stands now.
        shouldCheckCurrentAndLastPos = true;
    }

    public void SetWalkSoundOutside()
    {
        currentWalkingSound = walkOnGravelSound1;
    }

    public void SetWalkSoundNormal()
    {
        currentWalkingSound = walkOnWoodSound1;
    }

    public void SetWalkSoundSand()
    {
        currentWalkingSound = walkOnSandSound1;
    }

    public void SetScene(SceneBase scene)
    {
        this.scene = scene;
    }

    /// <summary>
    /// Does nothing if the player is dead or scene changes are disabled. Otherwise it freezes
    /// control and movement, clears aiming and the preparing flags, saves every ObjectBase's state,
    /// and then starts the load coroutine.
    /// </summary>
    public void NavigateToScene(string sceneName)
    {
        if (IsAlive && !IsSceneChangeDisabled)
        {
            // No more user control/interaction while changing the scene.
            GameManager.Instance.CurrentMode = GamePlayMode.Loading;

            // Unity is placing the player to the door entrance location. To disable uncontrolled scene change.
            if (scene != null)
            {
                scene.DisableAllSceneChanger();
            }

            SetAgentToStop();
            StopWalkingSounds();
            SetStand();
            StopTurningTo();

            agent.enabled = false;
            animator.SetFloat("Speed", 0);
            IsOffStairs();
            isAiming = false;
            IsAimingOnEnemy = false;
            isPreparingForUsing = false;
            isPreparingForPushing = false;
            isPreparingForSceneChanging = false;

            // The empowered mirrors are taken out of the hand before leaving, and the hand objects
            // are refreshed to match.
            if(itemInUse == ItemCode.EmpoweredMirror || itemInUse == ItemCode.EmpoweredMirror2)
            {
                itemInUse = ItemCode.None;
                SetHandObjects();
            }

            // Setting the previous scene name before leaving the scene, so like that if it is a mirror then it can load relatively properly the proper scene.
            PersistentStateHelper.PreviousSceneName = SceneManager.GetActiveScene().name;

            if (scene != null)
            {
                scene.LeavingScene();
            }

            // FindObjectsOfType returns only active objects, so inactive ones do not save their
            // state here. The Player is an ObjectBase too and saves its own state in this loop.
            ObjectBase[] objects = FindObjectsOfType<ObjectBase>();
            foreach (ObjectBase o in objects)
            {
                o.SaveStateToMemory();
            }

            // Stopping combat music if it is on.
            MusicManager.Instance.FadeOutAndStopCombatThemeMusic();

            StartCoroutine(LoadScene(sceneName));
        }
    }

    /// <summary>
    /// Waits one frame before loading. Pending SuperInvoke calls are cancelled so they cannot run
    /// in the next scene. Calls scheduled with MonoBehaviour.Invoke are not affected by this.
    /// </summary>
    IEnumerator LoadScene(string sceneName)
    {
        yield return null;
        SuperInvoke.KillAll();

        SceneLoader.LoadScene(sceneName);

        // Delete old saves
        GameState.DeleteTooOldSavedGames();
    }

    public void FullScreenPuzzleEnded()
    {
        if(scene != null)
        {
            scene.FullscreenPuzzleEnded();
        }
    }

    /// <summary>
    /// The single-argument form redeems one death.
    /// </summary>
    public void DoRedemption(float delay)
    {
        DoRedemption(delay, 1);
    }

    public void DoRedemption(float delay, int amount)
    {
        // The handle is kept in redemption, so other code can refer to the running sequence.
        redemption = StartCoroutine(Redemption(delay, amount, false));
    }

    public void DoRedemptionWithPrayingAnim(float delay, int amount)
    {
        redemption = StartCoroutine(Redemption(delay, amount, true));
    }

    /// <summary>
    /// Clears any pending flashback or switch-back before waiting. After the delay it takes away
    /// control and, if the player has the DeathCounter item, lowers the death count on screen. It
    /// then refreshes the skin and gives control back. With praying and the item, the narration
    /// starts at delay + 3 + 1.5 + 1.5 + 1 s.
    /// </summary>
    IEnumerator Redemption(float delay, int amount, bool praying)
    {
        shouldDoFlashbacking = false;
        shouldChangeBackToNormal = false;

        yield return new WaitForSeconds(delay);
        GameManager.Instance.DisableUserControl();
        if (praying)
        {
            UseNoneInHand();
            FireAnimatorTrigger("DoRedemption");
        }
        if (HasPlayerItem(ItemCode.DeathCounter))
        {
            if (praying)
            {
                yield return new WaitForSeconds(3);
            }
            GameState.DecreaseDeathCounter(amount);
            GameState.ResetRemainingFlashbackCounter();
            inventory.SelectItemByCode(ItemCode.DeathCounter);
            // Relies on SelectItemByCode having made the DeathCounter the selected item.
            DeathCounterInventoryItem dcItem = inventory.SelectedItem.inventoryDisplayObject.GetComponent<DeathCounterInventoryItem>();
            Vector3 dcItemInvPos = dcItem.transform.localPosition;
            // The counter is moved to a fixed front position while inventoryUIRoot is shown
            // without its canvas. Its original local position is restored after the two 1.5 s
            // waits.
            dcItem.transform.localPosition = new Vector3(0, 0, 2.7f);

            inventoryUIRoot.SetActive(true);
            inventoryUICanvas.SetActive(false);
            yield return new WaitForSeconds(1.5f);
            dcItem.SetToDeathCounter();
            yield return new WaitForSeconds(1.5f);
            dcItem.transform.localPosition = dcItemInvPos;
        }

        // The skin is picked from the newly lowered death count.
        SetPadreSkin();

        Instance.inventoryUIRoot.SetActive(false);
        Instance.inventoryUICanvas.SetActive(true);

        GameManager.Instance.EnableUserControl();
        yield return new WaitForSeconds(1.0f);
        scene.PlayNarration("ThankYouMyLord");
    }

    /// <summary>
    /// Does not restart the clip if it is already playing.
    /// </summary>
    public void PlayAngelTears()
    {
        if(!angelTearsAudio.isPlaying)
        {
            angelTearsAudio.Play();
        }
    }

    /// <summary>
    /// Each call counts a death and sets Health to 10000, far above the normal cap of 100, and
    /// resets the demon-mode scene counter and timer. The mode switch itself (animation, tentacles
    /// after 2 s, glow fade, vibration) runs only when not already in demon mode. So dying again in
    /// demon mode still counts a death and resets the counter.
    /// </summary>
    public void SwitchToDemonMode()
    {
        GameState.IncreaseDeathCounter(false);

        // Restoring health on die.
        Health = 10000;

        sceneChangesInDemonMode = 0;
        demonTimeCounter = 0;

        angelTearsAudio.PlayDelayed(2);

        if (inventory.DeathCounterItem != null)
        {
            inventory.DeathCounterItem.SetToDeathCounter();
        }

        if (!IsDemonMode)
        {
            IsDemonMode = true;
            UseNoneInHand();
            animator.SetTrigger("DemonOn");
            Invoke(nameof(DelayedTentaclesSpawn), 2.0f);
            StartCoroutine(SwitchGlowsToDemon());

            if (controllerVibration.enabled)
            {
                controllerVibration.PadreSwitchingModeVibration();
            }
        }

        AchievementsManager.ProgressAchievement("ACH_SINNER", 2f);
    }

    /// <summary>
    /// Runs through MonoBehaviour.Invoke 2 s after the switch, so SuperInvoke.KillAll does not
    /// cancel it.
    /// </summary>
    void DelayedTentaclesSpawn()
    {
        tentacleObject.SetActive(true);
        tentacleParticleEffect.SetActive(true);

        tentacleAnimator.SetTrigger("SpawnTentacles");
    }

    /// <summary>
    /// Only acts while in demon mode. Health is capped back at 100 and the tentacles are removed
    /// 1.9 s later. Random.Range(2, 5) with integers adds 2, 3 or 4 to the remaining flashback
    /// counter, because its upper bound is exclusive.
    /// </summary>
    public void SwitchToNormalMode()
    {
        if (IsDemonMode)
        {
            if(Health > 100)
            {
                Health = 100;
            }
            UseNoneInHand();
            animator.SetTrigger("DemonOff");
            Invoke(nameof(DelayedRemoveTentacles), 1.9f);
            IsDemonMode = false;
            StartCoroutine(SwitchGlowsToNormal());
            demonSwitchingBackSound.Play();
            GameState.IncreaseRemainingFlashbackCounter(UnityEngine.Random.Range(2, 5));

            if (controllerVibration.enabled)
            {
                controllerVibration.PadreSwitchingModeVibration();
            }
        }
    }

    /// <summary>
    /// Besides the removal trigger, it puts the skin back to match the current death count.
    /// </summary>
    void DelayedRemoveTentacles()
    {
        tentacleAnimator.SetTrigger("RemoveTentacles");
        tentacleParticleEffect.SetActive(false);
        SetPadreSkin();
    }

    /// <summary>
    /// Loops while the player is alive and uses the cross glow as a health gauge. Above 60% health
    /// it glows steadily at the health level. From 30% to 60% the target jumps between 0 and 1.2
    /// times health, so it pulses. Below 30% each frame picks 1.3 times health with probability
    /// equal to health, and 0 otherwise, so it flickers. In demon mode only the red channel is lit.
    /// </summary>
    IEnumerator CrossAsHealthMarker()
    {
        float tint = 1;
        float tintTarget = 1;
        crossGlowRenderer.glowMasks[0].glowTint = new Color(1, 1, 1);

        while (IsAlive)
        {
            // Health is capped at 1.0 here. In demon mode, at 10000 health, that gives a steady
            // full glow.
            float healthProgress = Health / 100.0f;
            if(healthProgress > 1.0f)
            {
                healthProgress = 1.0f;
            }

            if (healthProgress > 0.6f)
            {
                tintTarget = healthProgress;
            }
            else if (healthProgress > 0.3f)
            {
                if(tint < 0.09f)
                {
                    tintTarget = healthProgress * 1.2f;
                }
                else if(healthProgress - tint < 0.09f)
                {
                    tintTarget = 0;
                }
            }
            else
            {
                if(Random.Range(0.0f, 1.0f) < healthProgress)
                {
                    tintTarget = healthProgress * 1.3f;
                }
                else
                {
                    tintTarget = 0;
                }
            }

            // The lerp rate is Time.deltaTime divided by healthProgress, so lower health moves
            // faster. At 50% health the tint moves twice as fast as at full health.
            tint = Mathf.Lerp(tint, tintTarget, Time.deltaTime * 1.0f / healthProgress);

            // It is not in demon/angel mode switching at the moment and not flashbacking.
            if(!switchingIsInProgress && !IsFlashbacking)
            {
                if (!IsDemonMode)
                {
                    crossGlowRenderer.glowMasks[0].glowTint = new Color(tint, tint, tint);
                }
                else
                {
                    crossGlowRenderer.glowMasks[0].glowTint = new Color(tint, 0, 0);
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Fades the eyes and cross from white to black at 0.25 per second, about 4 s in all. Nothing
    /// is written until the value drops below 0.6, so the visible fade starts about 1.6 s in.
    /// </summary>
    IEnumerator SwitchGlowsToDeath()
    {
        switchingIsInProgress = true;

        crossGlowRenderer.glowMasks[0].glowTint = new Color(1, 1, 1);

        float current = 1;
        while (current > 0)
        {
            current -= Time.deltaTime * 0.25f;
            if (current < 0)
            {
                current = 0;
            }

            if (current < 0.6f)
            {
                leftEyeRenderer.materials[0].color = new Color(current, current, current);
                rightEyeRenderer.materials[0].color = new Color(current, current, current);
                crossRenderer.materials[0].color = new Color(current, current, current);

                leftEyeGlowRenderer.glowMasks[0].glowTint = new Color(current, current, current);
                rightEyeGlowRenderer.glowMasks[0].glowTint = new Color(current, current, current);
                crossGlowRenderer.glowMasks[0].glowTint = new Color(current, current, current);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Fades the green and blue channels to 0 over about 4 s, turning the left eye and the cross
    /// red. The right eye is not changed. The demon voice loop is scheduled to start 0.5 s in.
    /// </summary>
    IEnumerator SwitchGlowsToDemon()
    {
        DemonPadreSound(0.5f);
        switchingIsInProgress = true;

        float current = 1;
        while (current > 0)
        {
            current -= Time.deltaTime * 0.25f;
            if (current < 0)
            {
                current = 0;
            }

            if (current < 0.6f)
            {
                leftEyeRenderer.materials[0].color = new Color(1, current, current);
                crossRenderer.materials[0].color = new Color(1, current, current);

                leftEyeGlowRenderer.glowMasks[0].glowTint = new Color(1, current, current);
                crossGlowRenderer.glowMasks[0].glowTint = new Color(1, current, current);
            }

            yield return null;
        }

        switchingIsInProgress = false;
    }

    /// <summary>
    /// Brings green and blue back from 0 to 1 at 0.2 per second, about 5 s. The materials change
    /// every frame, but the glows are updated only above 0.5. After a further 1.5 s,
    /// DemonPadreSound stops the demon voice unless demon mode was entered again.
    /// </summary>
    IEnumerator SwitchGlowsToNormal()
    {
        switchingIsInProgress = true;

        float current = 0;
        while (current < 1)
        {
            current += Time.deltaTime * 0.2f;
            if (current > 1)
            {
                current = 1;
            }

            leftEyeRenderer.materials[0].color = new Color(1, current, current);
            crossRenderer.materials[0].color = new Color(1, current, current);
            if (current > 0.5f)
            {
                leftEyeGlowRenderer.glowMasks[0].glowTint = new Color(1, current, current);
                crossGlowRenderer.glowMasks[0].glowTint = new Color(1, current, current);
            }

            yield return null;
        }
        switchingIsInProgress = false;

        yield return new WaitForSeconds(1.5f);
        DemonPadreSound(0.5f);
    }

    /// <summary>
    /// Each Started call blocks movement until its matching Finished call clears the flag.
    /// </summary>
    public void SwitchingToDemonModeStarted()
    {
        IsMovementBlockingAnimIsRunning = true;
    }

    /// <summary>
    /// Tells the scene once the switch has finished, if a scene is set.
    /// </summary>
    public void SwitchingToDemonModeFinished()
    {
        IsMovementBlockingAnimIsRunning = false;

        if (scene != null)
        {
            scene.PlayerChangedToDemonMode();
        }
    }

    public void SwitchingToNormalModeStarted()
    {
        IsMovementBlockingAnimIsRunning = true;
    }

    public void SwitchingToNormalModeFinished()
    {
        IsMovementBlockingAnimIsRunning = false;

        if (scene != null)
        {
            scene.PlayerChangedToNormalMode();
        }
    }

    /// <summary>
    /// Switching back requires demon mode, no damage in progress, and more than 3 s since the last
    /// hit.
    /// </summary>
    bool CanSwitchToNormalMode()
    {
        return IsDemonMode && !IsBeingDamaged && Time.time - lastHitTime > 3;
    }

    /// <summary>
    /// Random.Range(1, 3) with integers returns 1 or 2, so one of the two cases always runs.
    /// IsFlashbacking is set at once, so the health gauge pauses even while Flashbacking waits for
    /// idle.
    /// </summary>
    public void DoDemonFlashBack()
    {
        IsFlashbacking = true;
        int flashType = Random.Range(1, 3);
        switch(flashType)
        {
            case 1:
                flashbacking = StartCoroutine(Flashbacking(1));
                break;

            case 2:
                flashbacking = StartCoroutine(Flashbacking(2));
                break;
        }
    }

    /// <summary>
    /// Waits until the player is idle, then records the flashback and resets the scene counter.
    /// Type 1 plays bells with the camera effect. Type 2 also plays a laugh animation and removes
    /// control for the length of the laugh clip. Both end with the narration and StopFlashbacking.
    /// </summary>
    IEnumerator Flashbacking(int type)
    {
        yield return new WaitUntil(() => IsInIdle);

        Debug.Log("Flashbacking started, type: " + type.ToString());

        if(controllerVibration.enabled)
        {
            controllerVibration.FlashbackStartedVibration();
        }

        IsFlashbacking = true;
        GameState.FlashBacking();
        sceneChangesSinceLastFlashback = 0;
        shouldDoFlashbacking = false;

        // This effect keeps blinking until IsFlashbacking goes false.
        StartCoroutine(FlashbackCrossAndEyeEffect());

        if (type == 1)
        {
            demonFlashbackBellsAudio.Play();
            GameManager.Instance.EnableFlashBackCameraEffect();
            yield return new WaitForSeconds(demonFlashbackBellsAudio.clip.length);
            PlayFlashbackNarration();
            StopFlashbacking();
        }
        else if (type == 2)
        {
            GameManager.Instance.EnableFlashBackCameraEffect();
            FireAnimatorTrigger("Laugh");
            GameManager.Instance.DisableUserControl();
            SetStand();
            demonFlashbackLaughAudio.Play();
            yield return new WaitForSeconds(demonFlashbackLaughAudio.clip.length);
            GameManager.Instance.EnableUserControl();
            PlayFlashbackNarration();
            StopFlashbacking();
        }
        IsFlashbacking = false;
        Debug.Log("Flashbacking ended");
    }

    /// <summary>
    /// Chooses the narration by the flashback count since the last death: the 1st and 2nd have
    /// their own lines, the 3rd to 5th share one, and any other count plays nothing.
    /// </summary>
    void PlayFlashbackNarration()
    {
        switch(GameState.GetFlashbackCounterSincelastDeath())
        {
            case 1:
                scene.PlayNarration("SomethingIsMessing");
                break;

            case 2:
                scene.PlayNarration("ItHasToBeThat");
                break;

            case 3:
            case 4:
            case 5:
                scene.PlayNarration("NotAgainItHurts");
                break;
        }
    }

    /// <summary>
    /// Blinks the left eye and cross between dark red and white every 0.75 s. The flag is checked
    /// only after a full 1.5 s cycle, so the final reset to white can come up to 1.5 s after the
    /// flashback stops.
    /// </summary>
    IEnumerator FlashbackCrossAndEyeEffect()
    {
        while(IsFlashbacking)
        {
            leftEyeRenderer.materials[0].color = new Color(0.5f, 0, 0);
            crossRenderer.materials[0].color = new Color(0.5f, 0, 0);

            leftEyeGlowRenderer.glowMasks[0].glowTint = new Color(0.5f, 0, 0);
            crossGlowRenderer.glowMasks[0].glowTint = new Color(0.5f, 0, 0);
            yield return new WaitForSeconds(0.75f);

            leftEyeRenderer.materials[0].color = new Color(1, 1, 1);
            crossRenderer.materials[0].color = new Color(1, 1, 1);

            leftEyeGlowRenderer.glowMasks[0].glowTint = new Color(1, 1, 1);
            crossGlowRenderer.glowMasks[0].glowTint = new Color(1, 1, 1);
            yield return new WaitForSeconds(0.75f);
        }

        leftEyeRenderer.materials[0].color = new Color(1, 1, 1);
        crossRenderer.materials[0].color = new Color(1, 1, 1);

        leftEyeGlowRenderer.glowMasks[0].glowTint = new Color(1, 1, 1);
        crossGlowRenderer.glowMasks[0].glowTint = new Color(1, 1, 1);
    }

    /// <summary>
    /// Stops the flashback at any point. It clears the flag, turns off the camera effect, stops the
    /// stored coroutine and both clips, and fires the StopFlashback trigger.
    /// </summary>
    public void StopFlashbacking()
    {
        IsFlashbacking = false;
        GameManager.Instance.DisableFlashbackCameraEffect();
        if (flashbacking != null)
        {
            StopCoroutine(flashbacking);
        }
        if (demonFlashbackBellsAudio.isPlaying)
        {
            demonFlashbackBellsAudio.Stop();
        }
        if (demonFlashbackLaughAudio.isPlaying)
        {
            demonFlashbackLaughAudio.Stop();
        }
        animator.SetTrigger("StopFlashback");

        if (controllerVibration.enabled)
        {
            controllerVibration.StopFlashbacking();
        }

        Debug.Log("StopFlashbacking finished");
    }

    /// <summary>
    /// Picks the skin texture from the death count. Up to 6 deaths use the normal skin, 7 to 13 use
    /// demon stages 1 to 7, and 14 or more use stage 8. For example, 9 deaths load
    /// Textures/padre_demon_3 from Resources.
    /// </summary>
    public void SetPadreSkin()
    {
        int deathCount = GameState.GetDeathCounter();

        string skinName = "padre_normal";
        if (deathCount == 7)
        {
            skinName = "padre_demon_1";
        }
        else if (deathCount == 8)
        {
            skinName = "padre_demon_2";
        }
        else if (deathCount == 9)
        {
            skinName = "padre_demon_3";
        }
        else if (deathCount == 10)
        {
            skinName = "padre_demon_4";
        }
        else if (deathCount == 11)
        {
            skinName = "padre_demon_5";
        }
        else if (deathCount == 12)
        {
            skinName = "padre_demon_6";
        }
        else if (deathCount == 13)
        {
            skinName = "padre_demon_7";
        }
        else if (deathCount >= 14)
        {
            skinName = "padre_demon_8";
        }

        Texture texture = Resources.Load("Textures/" + skinName) as Texture;
        skinRenderer.materials[0].mainTexture = texture;
    }

    #endregion

    #region PRIVATE METHODS

    /// <summary>
    /// Moves the agent's speed toward agentTargetSpeed, at a lerp rate of 1.5 per second, or 5 when
    /// the gap is over 3. For example, speed 1 toward target 5 has a gap of 4 and uses rate 5; at a
    /// 0.02 s frame the factor is 0.1, giving 1.4. Gaps of 0.01 or less are left alone, and nothing
    /// changes while turning in place.
    /// </summary>
    void SetAgentSpeed()
    {
        if (agent.enabled && !turningInPlace)
        {
            float turnSpeed = 1.5f;
            float diff = Mathf.Abs(agent.speed - agentTargetSpeed);
            if (diff > 3f)
            {
                turnSpeed = 5.0f;
            }
            if (diff > 0.01f)
            {
                agent.speed = Mathf.Lerp(agent.speed, agentTargetSpeed, turnSpeed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Off when maxDistanceToSelectMovement is 0. It waits until the path is computed, then stops
    /// the player and says it doesn't know the way if the path is longer than twice that distance.
    /// </summary>
    void CheckTooFarMovement()
    {
        if(maxDistanceToSelectMovement != 0 && agent.enabled && agent.hasPath && !agent.pathPending)
        {
            if(CalculatePathDistance(agent.path) > maxDistanceToSelectMovement*2)
            {
                // Just stop the player.
                SetStand();
                GameManager.Instance.DisplayOneLiner(TextAssetsManager.GetText("DontKnowHowToGetThere"));
                PlayPhrase(VoicePhraseCode.Ahhh);
            }
        }
    }

    /// <summary>
    /// ResetPath and isStopped both need the agent to be on a NavMesh, so each is guarded. The
    /// velocity is zeroed whenever the agent is enabled.
    /// </summary>
    public void SetStand()
    {
        if (agent.enabled)
        {
            if(agent.isOnNavMesh)
            {
                agent.ResetPath();
            }
            agent.velocity = Vector3.zero;
            if(agent.isOnNavMesh)
            {
                agent.isStopped = true;
            }
        }
    }

    /// <summary>
    /// Stops the turn-in-place coroutine if one was started. The flag is cleared either way.
    /// </summary>
    public void StopTurningTo()
    {
        if (turningToCoroutine != null)
        {
            StopCoroutine(turningToCoroutine);
        }
        turningInPlace = false;
    }

    /// <summary>
    /// Clears every pending use, push and scene-change intent, and stops the pushing sound.
    /// </summary>
    public void StopUsing()
    {
        isPreparingForUsing = false;
        isPreparingForPushing = false;
        isPreparingForSceneChanging = false;
        shouldTurnToWhenCan = false;
        turningInPlace = false;

        StopPushingAudioEffect();
    }

    /// <summary>
    /// False when nothing is selected, when the selection has no EnemyBase, or when that enemy is
    /// dead.
    /// </summary>
    bool IsEnemySelected()
    {
        if (selectedEnemy == null)
        {
            return false;
        }

        EnemyBase enemy = selectedEnemy.GetComponent<EnemyBase>();
        return enemy != null && enemy.IsAlive;
    }

    public void FireAnimatorTrigger(string trigger)
    {
        animator.SetTrigger(trigger);
    }

    public void ResetAnimatorTrigger(string trigger)
    {
        animator.ResetTrigger(trigger);
    }

    public void SetAnimatorIntParameter(string parameter, int val)
    {
        animator.SetInteger(parameter, val);
    }

    public void SetAnimatorFloatParameter(string parameter, float val)
    {
        animator.SetFloat(parameter, val);
    }

    /// <summary>
    /// Only puts out the torch's fire object. The torch stays the item in use.
    /// </summary>
    public void TorchLightOutTillNextUse()
    {
        if(itemInUse == ItemCode.Torch)
        {
            torchFireObject.SetActive(false);
        }
    }

    #endregion
}
