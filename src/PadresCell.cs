/*
 * Runs the opening cell scene, which is a scripted sequence: a camera path and a timed intro hand
 * control back and slide a letter into view under a pulsing light. Reading the letter (leaving
 * inventory mode while holding IntroLetter) sets letterExamined and unlocks the other
 * interactables. Leaving through the door then needs the cell key selected and the AdvisorBible
 * from the chest. InspectOrUseObject sends each click to a per-object branch, and most rewards are
 * timed through SuperInvoke delays tied to each object's UseDelay. Update shows one-off input
 * hints for keyboard and mouse players.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JacobGames.SuperInvoke;

public class PadresCell : SceneBase
{

    public GameObject chestTop;
    public UsableObject chestUsable;
    public GameObject letterItem;
    public UsableObject letterUsable;
    public Light ligthToLetter;
    public UsableObject windowUsable;
    public UsableObject bedUsable;
    public UsableObject crossUsable;
    public UsableObject doorUsable;
    public UsableObject wardrobeUsable;
    public UsableObject doorKeyUsable;
    public UsableObject pictureUsable;
    public UsableObject kwisatzPictureUsable;
    public GameObject doorKeyItem;
    public AudioSource chestOpeningSoundEffect;
    public Door wardrobeDoorLeft;
    public Door wardrobeDoorRight;

    /// <summary>
    /// Set once in InventoryModeOff after the intro letter has been read. It gates the door exit,
    /// picks which wardrobe narration plays, and keeps LetterExamined from starting twice.
    /// </summary>
    bool letterExamined;
    /// <summary>
    /// Counts every wardrobe use, including the first one that opens the doors, so it selects the
    /// narration variant in InspectOrUseObject.
    /// </summary>
    int wardrobeUsingTimes;

    public GameObject camColliderForStart;
    public GameObject camColliderNormal;
    public GameObject hintCanvasForMove;
    public GameObject hintCanvasForInventoryButton;
    public GameObject hintCanvasForRightClickInventoryOpen;
    public Transform walkFromWardrobePoint;

    public AsyncOperation asyncOperation;

    /// <summary>
    /// Each of these flags makes its hint appear at most once per scene instance.
    /// </summary>
    private bool hintForInventoryButtonHasShown = false;
    private bool hintForInventoryRightClickHasShown = false;

    private bool isSiantPaulPlayed = false;

    /// <summary>
    /// Accumulates only while the inventory-button hint is visible. It is never reset, which does
    /// not matter because that hint is shown only once.
    /// </summary>
    private float hintCanvasForInventoryButtonActiveTimer = 0;

    public CameraPathAnimator camPath;





    /// <summary>
    /// Cam view colliders start disabled so the intro camera path is not overridden. LetterReceive
    /// turns them back on after three seconds.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        DisableCamViewColliders();
    }

    /// <summary>
    /// Starts the intro camera path and hides the inventory button until the first item is picked
    /// up. It also shows either the controller icons or the keyboard labels for the inventory and
    /// camera-switch shortcuts.
    /// </summary>
    public override void Start()
    {
        base.Start();
        camPath.Play();

        GameManager.Instance.DisbleInventoryButton();
        if (Settings.IsControllerInput)
        {
            GameManager.Instance.GetInGameCanvas().inventoryControllerBtnIcon.SetActive(true);
            GameManager.Instance.GetInGameCanvas().camswithControllerBtnIcon.SetActive(true);
        }
        else
        {
            GameManager.Instance.GetInGameCanvas().inventoryKeyShortcutLabel.SetActive(true);
            GameManager.Instance.GetInGameCanvas().camswithKeyShortcutLabel.SetActive(true);
        }

        // These five objects stay unusable until LetterExamined re-enables them, so nothing but
        // the letter can be used before it is read.
        bedUsable.CanBeUsed = false;
        crossUsable.CanBeUsed = false;
        doorKeyUsable.CanBeUsed = false;
        windowUsable.CanBeUsed = false;
        chestUsable.CanBeUsed = false;



        // LetterReceive disables user control itself and re-enables it about 13 seconds later.
        StartCoroutine(LetterReceive());

        Player.Instance.IsDefenseDisabled = true;

    }

    public override void Update()
    {
        base.Update();

        // While the hint is visible it closes after 5 seconds or as soon as the player enters
        // inventory mode. Otherwise it is shown once, for keyboard/mouse players, when the first
        // item lands in the inventory during normal play with control enabled.
        if (hintCanvasForInventoryButton.activeSelf)
        {
            hintCanvasForInventoryButtonActiveTimer += Time.deltaTime;
            if (hintCanvasForInventoryButtonActiveTimer > 5 || GameManager.Instance.CurrentMode == GamePlayMode.Inventory)
            {
                hintCanvasForInventoryButton.SetActive(false);
            }
        }
        else if
            (!hintForInventoryButtonHasShown && Player.Instance.Inventory.GetItems().Count > 0 && GameManager.Instance.CurrentMode == GamePlayMode.InGame && !GameManager.Instance.UserControlDisabled && Settings.IsControllerInput == false)
        {
            hintForInventoryButtonHasShown = true;
            hintCanvasForInventoryButton.SetActive(true);
        }

        // The right-click hint waits until the player holds the cell key or the luggage and is
        // hovering something with the Use or Inspect cursor. The flag is set even for controller
        // players, so this check stops after the first match whatever the input type.
        if (!hintForInventoryRightClickHasShown)
        {
            if (Player.Instance.HasPlayerItem(ItemCode.PadreCellDoorKey) || Player.Instance.HasPlayerItem(ItemCode.Luggage))
            {
                if (GameManager.Instance.GetCurrentCursor() == CursorState.Use || GameManager.Instance.GetCurrentCursor() == CursorState.Inspect)
                {
                    if (!Settings.IsControllerInput)
                    {
                        hintCanvasForRightClickInventoryOpen.SetActive(true);
                        DisableSceneObjectWithDelay(hintCanvasForRightClickInventoryOpen, 5f);
                    }
                    hintForInventoryRightClickHasShown = true;
                }
            }
        }

    }

    /// <summary>
    /// Moves the player to walkFromWardrobePoint and turns them to face the wardrobe. With direct
    /// character movement the nav agent is switched on only for this walk and switched off again at
    /// the end. The loop waits for any using animation to finish before a destination is set,
    /// because the animation would otherwise run against the walk.
    /// </summary>
    IEnumerator WalkBack()
    {
        yield return new WaitForSeconds(0.8f);
        Player.Instance.IsPreparingToAdjustPosition = true;
        if (Player.Instance.IsDirectCharacterMovement)
            Player.Instance.GetAgent().enabled = true;
        Player.Instance.GetAgent().ResetPath();

        while (Player.Instance.IsUsingAnimIsRunning)
            yield return null;

        Player.Instance.SetAgentDestinationPos(walkFromWardrobePoint.transform.position);
        yield return new WaitForSeconds(1f);
        Player.Instance.GetAgent().ResetPath();
        Player.Instance.TurnTo(wardrobeUsable.gameObject);
        Player.Instance.IsPreparingToAdjustPosition = false;
        if (Player.Instance.IsDirectCharacterMovement)
            Player.Instance.GetAgent().enabled = false;
        yield return null;
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        // The chest opens once. After its use delay the lid rotates -45 degrees over one second,
        // and the three items arrive 0.1 s apart at 1.0, 1.1 and 1.2 s. The inventory button is
        // enabled at 1.5 s, after all three items have arrived.
        if (selectedObject == chestUsable.gameObject)
        {
            chestUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                LeanTween.rotateZ(chestTop, -45f, 1f);
                chestOpeningSoundEffect.Play();
                Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.Luggage, 1.0f);
                Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.BibleLetter, 1.1f);
                Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.AdvisorBible, 1.2f);
                SuperInvoke.Run(() => { GameManager.Instance.EnableInventoryButton(); }, 1.5f);

                PlayNarration("IAlreadyRegretThis", 2f);
            }, chestUsable.UseDelay());
        }

        // Picking up the letter hides the world copy and grants IntroLetter. The letter is only
        // read once the player closes the inventory (see InventoryModeOff).
        if (selectedObject == letterUsable.gameObject)
        {
            letterUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                letterItem.SetActive(false);
                Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.IntroLetter, 0.5f);
                SuperInvoke.Run(() => { GameManager.Instance.EnableInventoryButton(); }, 1.0f);
            }, letterUsable.UseDelay());
        }

        // Window, cross and bed each play their narration once and then become unusable.
        if (selectedObject == windowUsable.gameObject)
        {
            windowUsable.CanBeUsed = false;
            PlayNarration("EarlyMorning");
        }

        if (selectedObject == crossUsable.gameObject)
        {
            crossUsable.CanBeUsed = false;
            PlayNarration("IWillServeAsICan");
        }

        if (selectedObject == bedUsable.gameObject)
        {
            bedUsable.CanBeUsed = false;
            PlayNarration("JustGotUp");
        }

        // Before the letter is read the door only plays a refusal. After that, a selected key
        // together with the AdvisorBible unlocks the door and loads the IntroVideo scene one
        // second later. A selected key without the bible prompts the player about the suitcase.
        // Anything else plays the locked sound, and the key reminder plays only when the player
        // does not own the key at all.
        if (selectedObject == doorUsable.gameObject)
        {
            if (!letterExamined)
            {
                PlayNarration("RatherStay");
            }
            else
            {
                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.PadreCellDoorKey))
                {

                    if (Player.Instance.HasPlayerItem(ItemCode.AdvisorBible))
                    {
                        PlayUnlockDoorSoundEffect(1.0f);
                        SuperInvoke.Run(() =>
                        {
                            MusicManager.Instance.FadeOutAndStopMusic();
                            Player.Instance.NavigateToScene("IntroVideo");
                        }, 1.0f);
                    }
                    else
                    {
                        PlayNarration("Suitcase", 1f);
                    }
                }
                else
                {
                    PlayLockedDoorSoundEffect(delay: 0.5f);
                    if (!Player.Instance.HasPlayerItem(ItemCode.PadreCellDoorKey))
                        PlayNarration("LeftKeyOnDesk");
                }
            }
        }

        // The key item is granted and its world object hidden on the same delay, so the key never
        // shows in both places. The inventory button follows with the 0.5 variant of UseDelay.
        if (selectedObject == doorKeyUsable.gameObject)
        {
            doorKeyUsable.Deactivated = true;
            Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.PadreCellDoorKey, doorKeyUsable.UseDelay());
            DisableSceneObjectWithDelay(doorKeyItem, doorKeyUsable.UseDelay());
            SuperInvoke.Run(() => { GameManager.Instance.EnableInventoryButton(); }, doorKeyUsable.UseDelay(0.5f));
        }

        if (selectedObject == pictureUsable.gameObject)
        {
            // picture is saint patrick
            pictureUsable.CanBeUsed = false;
            PlayNarration("SaintPatrick", pictureUsable.UseDelay());
        }

        if (selectedObject == kwisatzPictureUsable.gameObject)
        {
            // picture is saint paul/kwisatz haderach
            if (!isSiantPaulPlayed)
            {
                PlayNarration("SaintPaul", kwisatzPictureUsable.UseDelay());
                isSiantPaulPlayed = true;
            }
            else
            {
                PlayNarration("TheKwisatzHaderach", kwisatzPictureUsable.UseDelay());
                isSiantPaulPlayed = false;
            }
        }

        if (selectedObject == wardrobeUsable.gameObject)
        {
            // Example: the first use finds the doors closed, steps back and opens them (count 1).
            // Uses 2 to 4 play the letter-dependent line. From the fifth use on, the two-part
            // sequence plays.
            wardrobeUsingTimes++;

            if (wardrobeDoorLeft.IsOpened)
            {
                if (wardrobeUsingTimes < 5)
                {
                    if (letterExamined)
                    {
                        PlayNarration("DemonHunterStuff1");
                    }
                    else
                    {
                        PlayNarration("DemonHunterStuff2");
                    }
                }
                else
                {
                    PlayNarrationSequence("MissingCookies", "DemonHunterStuff3");
                }
            }
            else
            {
                StartCoroutine(StepBack(1.5f));
                SuperInvoke.Run(() =>
                {
                    wardrobeDoorLeft.Open();
                    wardrobeDoorRight.Open();

                    if (letterExamined)
                    {
                        PlayNarration("DemonHunterStuff4", wardrobeUsable.UseDelay(0.5f));
                    }
                    else
                    {
                        PlayNarration("DemonHunterStuff5", wardrobeUsable.UseDelay(0.5f));
                    }

                    // Once the doors are open, later uses switch to NoAnimUse so the player no
                    // longer runs the use animation.
                    wardrobeUsable.useMode = UsableObjectUseMode.NoAnimUse;
                }, wardrobeUsable.UseDelay(0.35f));
            }

        }

    }

    /// <summary>
    /// Fires the StepBack trigger every frame for the given number of seconds, rather than once, so
    /// the trigger stays set throughout that window.
    /// </summary>
    IEnumerator StepBack(float time)
    {
        float t = 0;
        while (t < time)
        {
            Player.Instance.FireAnimatorTrigger("StepBack");
            t += Time.deltaTime;
            yield return null;
        }
    }

    public override void LoadState()
    {
        base.LoadState();

    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        // If the letter was already taken, its world copy is hidden. Otherwise it stays unusable
        // until LetterReceive slides it in and enables it.
        if (letterUsable.Deactivated)
            letterItem.SetActive(false);
        else
            letterUsable.CanBeUsed = false;

        // Control stays off until LetterReceive enables it at the end of the intro timing.
        GameManager.Instance.DisableUserControl();

    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        GameState.SaveState(ObjectID, currentState);
    }

    /// <summary>
    /// Reading happens here, not on pickup. The first time the inventory closes while IntroLetter
    /// is held, letterExamined is set and the post-reading sequence starts.
    /// </summary>
    public override void InventoryModeOff()
    {
        base.InventoryModeOff();

        if (Player.Instance.HasPlayerItem(ItemCode.IntroLetter) && !letterExamined)
        {
            letterExamined = true;
            StartCoroutine(LetterExamined());
        }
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
    /// Intro timing: 3 s with no control, then cam view colliders come on with camColliderNormal
    /// off so only the start colliders apply, then the dream narration. After 10 more seconds
    /// control returns, the letter slides to x -5.79 over 0.75 s and becomes usable, and one second
    /// later the light starts pulsing. Keyboard/mouse players also get a 3-second movement hint.
    /// </summary>
    IEnumerator LetterReceive()
    {
        GameManager.Instance.DisableUserControl();
        yield return new WaitForSeconds(3f);

        EnableCamViewColliders();
        camColliderNormal.SetActive(false);
        PlayNarration("ThatDream");
        yield return new WaitForSeconds(10f);
        GameManager.Instance.EnableUserControl();
        LeanTween.moveX(letterItem, -5.79f, 0.75f);
        letterUsable.CanBeUsed = true;

        yield return new WaitForSeconds(1f);
        StartCoroutine(LightToLetterPulsing());

        PlayNarration("AhhALetter");

        if (!Settings.IsControllerInput)
        {
            hintCanvasForMove.SetActive(true);
            SuperInvoke.Run(() => { hintCanvasForMove.SetActive(false); }, 3f);
        }
    }

    /// <summary>
    /// Eases the light intensity toward 4, then back toward 1.5, switching direction within 0.1 of
    /// each end. Example at 60 fps: the factor is 0.05, so the first step goes 1.5 + 0.05 × 2.5 =
    /// 1.625. The loop runs until the letter is taken, and then the light is turned off.
    /// </summary>
    IEnumerator LightToLetterPulsing()
    {
        float min = 1.5f;
        float max = 4f;
        ligthToLetter.intensity = min;

        bool increasing = true;

        while (!letterUsable.Deactivated)
        {
            if (increasing)
            {
                ligthToLetter.intensity = Mathf.Lerp(ligthToLetter.intensity, max, 3f * Time.deltaTime);
                if (ligthToLetter.intensity > max - 0.1f)
                    increasing = false;
            }
            else
            {
                ligthToLetter.intensity = Mathf.Lerp(ligthToLetter.intensity, min, 3f * Time.deltaTime);

                if (ligthToLetter.intensity < min + 0.1f)
                    increasing = true;
            }

            yield return null;
        }
        ligthToLetter.intensity = 0;

    }

    /// <summary>
    /// Plays the three-part narration and swaps the start camera colliders for the normal ones. It
    /// waits one second so the narration has begun, then polls every 0.2 s until narration stops,
    /// and only then unlocks the five objects that were disabled in Start.
    /// </summary>
    IEnumerator LetterExamined()
    {
        PlayNarrationSequence(0.7f, "IntroBen1", "IntroBen2", "IntroBen3");
        camColliderForStart.SetActive(false);
        camColliderNormal.SetActive(true);

        yield return new WaitForSeconds(1f);
        while (IsNarrationPlaying())
        {
            yield return new WaitForSeconds(0.2f);
        }


        bedUsable.CanBeUsed = true;
        crossUsable.CanBeUsed = true;
        doorKeyUsable.CanBeUsed = true;
        windowUsable.CanBeUsed = true;
        chestUsable.CanBeUsed = true;


        yield return null;
    }

    /// <summary>
    /// The hint text is looked up by key in narrationTexts, so that key must exist in the loaded
    /// texts or the lookup fails.
    /// </summary>
    public override string GetAdvisorBibleContent()
    {
        return narrationTexts["AdvisorBibleHint"];
    }

}
