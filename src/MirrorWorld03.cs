/*
 * Runs the third mirror-world room: portals to the attic corridor and back to the first room, plus
 * a chest that opens only while the mirror item is selected. Opening the chest runs a timed
 * coroutine that plays the hand-mirror animation, lifts the lid and raises a portal mirror. A
 * SuperInvoke sequence then opens the inventory and turns the mirror item magical. Two audio
 * sources are created on the chest lid in Awake and routed to the sound-effects mixer group in
 * Start. ApplyStateAfterLoadedItems rebuilds the opened chest from the chest usable's Deactivated
 * flag.
 */
using JacobGames.SuperInvoke;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MirrorWorld03 : SceneBase
{
    public UsableObject usableChangeToCorridorToAttic;
    public UsableObject usableChangeToMirrorWorld01;
    public UsableObject usableObjectChest;

    public GameObject mirrorToCorridorToAttic;
    public GameObject chestLid;
    public GameObject mirrorChangerEffectFromChest;

    /// <summary>
    /// These sources are created at runtime on chestLid; their clips come from the public AudioClip
    /// fields below.
    /// </summary>
    private AudioSource chestOpenSound;
    private AudioSource riseSound;
    public AudioClip chestOpenSoundClip;
    public AudioClip riseSoundClip;

    public override void Awake()
    {
        base.Awake();
        chestOpenSound = chestLid.AddComponent<AudioSource>();
        chestOpenSound.clip = chestOpenSoundClip;
        riseSound = chestLid.AddComponent<AudioSource>();
        riseSound.clip = riseSoundClip;
        riseSound.volume = 0.5f;
        isMirrorWorldScene = true;
    }

    #region STANDARD UNITY FUNCTIONS

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        // Mixer routing is set in Start rather than Awake. Unity runs Start after the Awake calls
        // of the objects loaded with the scene.
        chestOpenSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        riseSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    #endregion

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        if (selectedObject == usableChangeToCorridorToAttic.gameObject)
        {
            usableChangeToCorridorToAttic.CanBeUsed = false;
            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                selectedObject.SetActive(false);
                SceneChange(new Vector3(-1.87f, 0.80f, -5.88f), 0, "Map_CorridorToAttic", 1f);
                // Leaving for the attic corridor also switches the player back to normal mode.
                Player.Instance.SwitchToNormalMode();
            }, usableChangeToCorridorToAttic.UseDelay());
        }
        else if (selectedObject == usableChangeToMirrorWorld01.gameObject)
        {
            usableChangeToMirrorWorld01.CanBeUsed = false;
            JacobGames.SuperInvoke.SuperInvoke.Run(() =>
            {
                selectedObject.SetActive(false);
                SceneChange(new Vector3(4.75f, 7.046f, 5.05f), -133, "Map_MirrorWorld01", 1f);
            }, usableChangeToMirrorWorld01.UseDelay());
        }
        else if(selectedObject == usableObjectChest.gameObject)
        {
            // Without the mirror selected, the chest only plays its lock description and stays
            // usable.
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Mirror))
            {
                // Deactivated is set before the coroutine starts; ApplyStateAfterLoadedItems uses
                // it to show the chest already opened.
                usableObjectChest.Deactivated = true;

                JacobGames.SuperInvoke.SuperInvoke.Run(() =>
                {
                    StartCoroutine(ChestOpening());
                }, usableObjectChest.UseDelay());
            }
            else
            {
                PlayNarration("LockOnTheChestDescription");
            }
        }
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        if(usableObjectChest.Deactivated)
        {
            // Zero-duration tweens snap the lid to -35 degrees and the mirror to y 11, the same
            // end pose ChestOpening animates to.
            LeanTween.rotateX(chestLid, -35f, 0f);
            mirrorToCorridorToAttic.SetActive(true);
            LeanTween.moveY(mirrorToCorridorToAttic, 11f, 0);
        }

        if (!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_MIRROR_MASTER", ObjectID))
        {
            ScenesVisitedAchievementHelper.SaveVisitedScene();
        }
    }

    #region GAME STATE

    public override void LoadState()
    {
        base.LoadState();

        if (savedState != null)
        {
        }
    }

    #endregion

    /// <summary>
    /// Runs with control disabled. At 0.5 s: rise sound and use-hand animation. At 1.2 s: hand
    /// mirror shown in a fixed pose. At 2.2 s: chest sound, optional vibration, lid to -35 over 0.2
    /// s, chest effect. At 4.2 s: portal mirror rises to y 11 over 3 s, and the hand mirror's pose
    /// is restored before it is hidden. At 8.2 s: control returns and MirrorItemChanging starts.
    /// </summary>
    private IEnumerator ChestOpening()
    {
        GameManager.Instance.DisableUserControl();

        Player.Instance.FireAnimatorTrigger("StopAction");
        Player.Instance.SetStand();

        yield return new WaitForSeconds(0.5f);

        riseSound.Play();

        Player.Instance.SetAnimatorIntParameter("UseAnimType", 2);
        Player.Instance.FireAnimatorTrigger("UseHand");
        Player.Instance.ResetAnimatorTrigger("StopAction");

        yield return new WaitForSeconds(0.7f);

        Player.Instance.mirrorObject.SetActive(true);

        // The default local pose is saved before the override so it can be put back before
        // DisableHandMirror.
        Quaternion defMirrorRot = Player.Instance.mirrorObject.transform.localRotation;
        Vector3 defMirrorPos = Player.Instance.mirrorObject.transform.localPosition;

        Player.Instance.mirrorObject.transform.localRotation = Quaternion.Euler(-58.41f, 107.553f, -9.911f);
        Player.Instance.mirrorObject.transform.localPosition = new Vector3(0.077f, -0.033f, -0.007f);

        yield return new WaitForSeconds(1);

        chestOpenSound.Play();

        if(Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(true, false, 0.3f, 2);
        }

        LeanTween.rotateX(chestLid, -35f, 0.2f);
        mirrorChangerEffectFromChest.SetActive(true);

        yield return new WaitForSeconds(2);

        mirrorToCorridorToAttic.SetActive(true);
        LeanTween.moveY(mirrorToCorridorToAttic, 11f, 3f).setEaseOutQuad();
        Player.Instance.SwitchToNormalMode();

        Player.Instance.mirrorObject.transform.localRotation = defMirrorRot;
        Player.Instance.mirrorObject.transform.localPosition = defMirrorPos;

        Player.Instance.DisableHandMirror();

        yield return new WaitForSeconds(4f);

        GameManager.Instance.EnableUserControl();

        MirrorItemChanging();
    }

    /// <summary>
    /// Steps with 0 delay run back to back, and the only waits are 1, 1.5 and 2.5 seconds, so the
    /// sequence lasts about 5 seconds. Time.timeScale is set to 1 right after the inventory opens.
    /// The mirror is added without a popup only when the player lacks it, then selected before it
    /// is changed to magical.
    /// </summary>
    private void MirrorItemChanging()
    {
        ISuperInvokeSequence sequence = SuperInvoke.CreateSequence();

        sequence.AddMethod(() => { GameManager.Instance.DisableUserControl(); }, 0);
        sequence.AddDelay(1);
        sequence.AddMethod(() => { GameManager.Instance.InventoryPressed(); }, 0);
        sequence.AddMethod(() => { Time.timeScale = 1; }, 0);
        sequence.AddMethod(() =>
        {
            if(!Player.Instance.HasPlayerItem(ItemCode.Mirror))
            {
                Player.Instance.Inventory.AddItemWithoutPopup(ItemCode.Mirror, 1);
            }

            Player.Instance.Inventory.SelectItemByCode(ItemCode.Mirror);
        }, 0);
        sequence.AddDelay(1.5f);
        sequence.AddMethod(() => { Player.Instance.Inventory.ChangeMirrorItemToMagical(); }, 0);
        sequence.AddDelay(2.5f);
        sequence.AddMethod(() => { GameManager.Instance.InventoryClosed(); }, 0);
        sequence.AddMethod(() => { Player.Instance.Inventory.DeSelect(); }, 0);
        sequence.AddMethod(() => { GameManager.Instance.EnableUserControl(); }, 0);
        sequence.AddMethod(() => { PlayNarration("TrappedTaintedPower"); }, 0);

        sequence.AddMethod(() => 
        {
            // Starts an advisor bible only if none is active already.
            if(!IsAdvisorBibleInfoActive)
            {
                ActivateAdvisorBibleWithDelay(2f);
            }

        }, 0);

        sequence.Run();
    }

    #region GAME STATE

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        GameState.SaveState(ObjectID, currentState);
    }

    #endregion

    #region INHERITED ACTION LISTENERS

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

    #endregion

    public override void LeavingScene()
    {
        base.LeavingScene();

        // Cancels an active advisor bible when the player leaves, such as the one
        // MirrorItemChanging can start with a 2 second delay.
        if(IsAdvisorBibleInfoActive)
        {
            CancelAdvisorBible();
        }
    }
}
