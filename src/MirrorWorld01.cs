/*
 * Runs the first mirror-world room. It has a first-visit intro that spawns two limbo zombies, and
 * a carpet knot puzzle that appears only once two enemy deaths have been counted. It also holds
 * the pickups and portals around them. The kill count is this scene's own saved value: LoadState
 * restores it, and ApplyStateAfterLoadedItems uses it with the usables' Deactivated flags to
 * rebuild the room on return. Solving the knot puzzle dissolves the key, unlocks an achievement
 * and lowers the mobile portal into view over a timed sequence. Use handlers mostly change
 * CanBeUsed or Deactivated at once and delay the visible effect by the usable's UseDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MirrorWorld01 : SceneBase
{
    public UsableObject usableChangeToSecretLab;
    public UsableObject usableChangeToMirrorWorld03;

    public UsableObject carpetPuzzleUsable;
    public UsableObject wardrobeUsable;
    public UsableObject deskUsable;
    public GameObject deskNoteItem;
    public UsableObject ramirezUsable;

    public GameObject mobilPortal;
    public GameObject mirrorPortal;
    public CameraViewTriggerMultipleCollider knotPuzzleCamView;
    public KnotPuzzle knotPuzzle;

    public GameObject keyInCarpet;

    public CameraViewTriggerMultipleCollider mobilMirrorMovement;

    public GameObject limboZombiePrefab;
    public Transform spawn1Pos;
    public Transform spawn2Pos;

    public GameObject smokeEffectOnCarpetPuzzle;

    /// <summary>
    /// Counts enemy deaths in this scene. It is saved under "LimboZombiesKilled" and decides how
    /// many zombies respawn on a later visit.
    /// </summary>
    private int limboZombiesKilled;

    public override void Awake()
    {
        base.Awake();
        // Hooks the knot puzzle's completion callback in Awake, so it is in place before the
        // puzzle can be opened from the carpet.
        knotPuzzle.puzzleSolved = () => PuzzkeSolved();
        isMirrorWorldScene = true;
    }

    #region STANDARD UNITY FUNCTIONS

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        // Hides the carpet until EnemyDied has counted two deaths; the intro coroutine spawns the
        // zombies that must die first.
        if (isFirstVisitOnScene)
        {
            StartCoroutine(FirstVisitOnScene());
            carpetPuzzleUsable.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    #endregion

    protected override void ApplyStateAfterLoadedItems()
    {
        // A Deactivated carpet means the puzzle was solved before, so the portal is shown at once
        // and the knot puzzle object stays off.
        if (!carpetPuzzleUsable.Deactivated)
        {
            mobilPortal.SetActive(false);
        }
        else
        {
            mobilPortal.SetActive(true);
            knotPuzzle.gameObject.SetActive(false);
        }

        if (deskUsable.Deactivated)
        {
            deskNoteItem.SetActive(false);
            ramirezUsable.CanBeUsed = true;
        }
        else
        {
            ramirezUsable.CanBeUsed = false;
        }

        // Respawn on a return visit, traced: 0 kills spawns both zombies, 1 kill spawns only the
        // second, and 2 or more spawns none and leaves the carpet as it is. In the first two cases
        // the carpet is hidden again until the count reaches two.
        if (!isFirstVisitOnScene)
        {
            if (limboZombiesKilled == 0)
            {
                SpawnLimboZombie1();
                SpawnLimboZombie2();
                carpetPuzzleUsable.gameObject.SetActive(false);
            }
            else if(limboZombiesKilled == 1)
            {
                SpawnLimboZombie2();
                carpetPuzzleUsable.gameObject.SetActive(false);
            }
        }

        // Asks the helper to save the visit only when it does not yet list this scene's ObjectID
        // under the mirror-world achievement.
        if(!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_MIRROR_MASTER", ObjectID))
        {
            ScenesVisitedAchievementHelper.SaveVisitedScene();
        }
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        // Clears CanBeUsed before waiting out UseDelay. The portal is hidden and the scene changed
        // only when the delay ends.
        if (selectedObject == usableChangeToMirrorWorld03.gameObject)
        {
            usableChangeToMirrorWorld03.CanBeUsed = false;
            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                selectedObject.SetActive(false);
                SceneChange(new Vector3(-1.38f, 7.0f, -2.9f), -20, "Map_MirrorWorld03", 1f);
            }, usableChangeToMirrorWorld03.UseDelay());
        }
        if (selectedObject == carpetPuzzleUsable.gameObject)
        {
            // The smoke marks the carpet as usable. It is turned off here and turned back on by
            // FullscreenPuzzleEnded if the player leaves the puzzle unsolved.
            smokeEffectOnCarpetPuzzle.SetActive(false);

            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                // After UseDelay, the camera colliders go off and the puzzle camera is forced on.
                // The knot objects are then reset with InitFields and SetKnotObjectsToInitPos
                // before IsActive is set, so each attempt starts from the initial layout.
                DisableCamViewColliders();

                GameManager.Instance.StartFullScreenPuzzle();
                knotPuzzleCamView.gameObject.SetActive(true);
                knotPuzzleCamView.ForcedActivation();
                carpetPuzzleUsable.CanBeUsed = false;
                carpetPuzzleUsable.gameObject.SetActive(false);
                knotPuzzle.InitFields();
                knotPuzzle.SetKnotObjectsToInitPos();
                knotPuzzle.IsActive = true;
                PlayNarration("KeyIsInCarpet");

            }, carpetPuzzleUsable.UseDelay());
        }
        if(selectedObject == deskUsable.gameObject)
        {
            // Deactivated is set before the delayed pickup. ApplyStateAfterLoadedItems reads it to
            // hide the note and make the other usable available on later loads.
            deskUsable.Deactivated = true;

            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                deskNoteItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.Notebook1);
                ramirezUsable.CanBeUsed = true;
            }, deskUsable.UseDelay());
        }
        if (selectedObject == wardrobeUsable.gameObject)
        {
            wardrobeUsable.Deactivated = true;

            // The item and the two-line narration are both scheduled from UseDelay values instead
            // of being wrapped in SuperInvoke.Run.
            Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.Notebook2, wardrobeUsable.UseDelay());
            PlayNarrationSequence(wardrobeUsable.UseDelay(0.5f), "ThisGuyWasLosingHisMind", "ICantFeelAnyChange");
        }
        if (selectedObject == usableChangeToSecretLab.gameObject)
        {
            usableChangeToSecretLab.CanBeUsed = false;
            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                selectedObject.SetActive(false);
                SceneChange(new Vector3(-3.99f, 0.3499f, -5.252f), -266f, "Map_SecretLab", 1f);
            }, usableChangeToSecretLab.UseDelay());
        }
        if (selectedObject == ramirezUsable.gameObject)
        {
            // Use is blocked for 2 seconds while the narration starts after 0.5 seconds, so
            // repeated use cannot retrigger the line in that window.
            ramirezUsable.CanBeUsed = false;

            PlayNarration("AGuardian", 0.5f);

            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                ramirezUsable.CanBeUsed = true;
            }, 2);
        }
    }

    public override void FullscreenPuzzleEnded()
    {
        // Undoes the carpet setup after an unsolved exit. Camera colliders come back on, the
        // puzzle view and input go off, and the carpet and smoke return so the puzzle can be
        // reopened.
        EnableCamViewColliders();

        knotPuzzleCamView.gameObject.SetActive(false);
        knotPuzzle.IsActive = false;
        carpetPuzzleUsable.gameObject.SetActive(true);
        carpetPuzzleUsable.CanBeUsed = true;
        smokeEffectOnCarpetPuzzle.SetActive(true);
    }

    /// <summary>
    /// Timed from the callback. At 0 the key dissolves and the achievement waits 1 second plus any
    /// narration. At 3.5 s the carpet is marked Deactivated, the full-screen puzzle ends and the
    /// portal appears at y 18.21. At 3.8 s it tweens to y 10.21 over 2 seconds, so it settles about
    /// 5.8 s after solving.
    /// </summary>
    public void PuzzkeSolved()
    {
        knotPuzzle.IsActive = false;
        keyInCarpet.GetComponent<BeautifulDissolves.Dissolve>().TriggerDissolve();
        PlayNarration("TheKeyIsMelting");
        knotPuzzle.gameObject.SetActive(false);
        AchievementUnlock("ACH_CLEAN_CARPET", 1);

        JacobGames.SuperInvoke.SuperInvoke.Run(() =>
        {
            carpetPuzzleUsable.Deactivated = true;
            GameManager.Instance.EndFullScreenPuzzle();
            mobilPortal.SetActive(true);
            mobilPortal.transform.position = new Vector3(mobilPortal.transform.position.x, 18.21f, mobilPortal.transform.position.z);
            DisableCamViewColliders();
            mobilMirrorMovement.gameObject.SetActive(true);
            // Camera colliders stay off while the portal movement view is shown. The delayed calls
            // with 3 and 1 then restore the colliders and switch that view object off.
            EnableCamViewCollidersWithDelay(3);
            DisableSceneObjectWithDelay(mobilMirrorMovement.gameObject, 1);
            smokeEffectOnCarpetPuzzle.SetActive(false);
        }, 3.5f);

        JacobGames.SuperInvoke.SuperInvoke.Run(() =>
        {
            LeanTween.moveY(mobilPortal, 10.21f, 2f);
        }, 3.8f);
    }

    #region GAME STATE

    public override void LoadState()
    {
        base.LoadState();

        if (savedState != null)
        {
            // Needs the key written by SaveStateToMemory; the stored value is cast back to int.
            limboZombiesKilled = (int)savedState["LimboZombiesKilled"];
        }
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        currentState.Add("LimboZombiesKilled", limboZombiesKilled);

        GameState.SaveState(ObjectID, currentState);
    }

    #endregion

    #region INHERITED ACTION LISTENERS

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
    /// Counts every death reported to this scene, whatever the enemy. From the second death on, the
    /// carpet and its smoke are activated, and later deaths just activate the same objects again.
    /// </summary>
    public override void EnemyDied(EnemyBase enemy)
    {
        base.EnemyDied(enemy);

        limboZombiesKilled++;

        if(limboZombiesKilled >= 2)
        {
            smokeEffectOnCarpetPuzzle.SetActive(true);
            carpetPuzzleUsable.gameObject.SetActive(true);
        }
    }

    #endregion

    /// <summary>
    /// The intro removes control while the opening narration plays, polling each frame. It spawns
    /// both zombies 0.75 seconds after the narration ends, then gives control back.
    /// </summary>
    private IEnumerator FirstVisitOnScene()
    {
        GameManager.Instance.DisableUserControl();
        PlayNarration("IsThisHell");

        while (IsNarrationPlaying())
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.75f);

        SpawnLimboZombie1();
        SpawnLimboZombie2();

        GameManager.Instance.EnableUserControl();
    }

    private void SpawnLimboZombie1()
    {
        GameObject limboInst = Instantiate(limboZombiePrefab, spawn1Pos.position, spawn1Pos.rotation);
    }

    private void SpawnLimboZombie2()
    {
        GameObject limboInst = Instantiate(limboZombiePrefab, spawn2Pos.position, spawn2Pos.rotation);
    }

    /// <summary>
    /// Waits the delay, then waits every frame while narration plays. It skips the unlock call if
    /// the achievement is already unlocked.
    /// </summary>
    private void AchievementUnlock(string achievementID, float delay = 0)
    {
        StartCoroutine(DoAchievemenUnlock(delay, achievementID));
    }
    private IEnumerator DoAchievemenUnlock(float delay, string achievementID)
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

    public override void UsableObjectClicked(GameObject selectedObject)
    {
        base.UsableObjectClicked(selectedObject);

        // Clicking the carpet leaves nothing in the player's hand and refreshes the hand objects.
        if (selectedObject == carpetPuzzleUsable.gameObject)
        {
            Player.Instance.UseNoneInHand();
            Player.Instance.SetHandObjects();
        }
    }
}
