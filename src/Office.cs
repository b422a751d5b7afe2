/*
 * Runs the office scene: it builds extra audio sources, restores saved scene flags, chooses which
 * scripted cutscene to play on entry and handles clicks on the room's usable objects. Scene state
 * lives in isKeyActive, isSonataActive, isBenedictusLeavedPortal and the active flags of vase,
 * bone and heart. SaveStateToMemory writes them and LoadState reads them back.
 * ApplyStateAfterLoadedItems then turns them into visible objects, so those flags only matter when
 * LoadState has run first. Cutscenes are coroutines that step through timed WaitForSeconds gaps,
 * switch camera path triggers on and off, and block user control until their last step.
 * Persistent-memory flags such as BoneDialogEnded keep each cutscene from playing twice.
 */
using System.Collections;
using JacobGames.SuperInvoke;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Office : SceneBase
{
    //ALLOWED ITEMS TO SHOW
    public GameObject watchItem;
    public UsableObject watchItemUsable;
    public UsableObject benedictusNoteUsable;
    public UsableObject benedictusUsable;
    
    public UsableObject keyForCellarUsable;
    public GameObject keyForCellar;
    public UsableObject upSideDownSonataUsable;
    public UsableObject mixtureUsable;
    public UsableObject portalUsable;

    public GameObject upSideDownSonataItem;
    public GameObject benedictusNoteItem;

    public GameObject vase;
    public GameObject brokenVase;

    public GameObject windowLeft;
    public GameObject windowRight;
    public GameObject flashingLight;
    public GameObject candles;

    public GameObject benedictusDarkMesh;
    public GameObject mixEffect;
    public GameObject heart;

    public GameObject bone;

    public Light padreShadowSpotlight;
    /// <summary>
    /// Light objects that FlashOn switches off; nothing in this class switches them back on.
    /// </summary>
    public GameObject[] lights;
    public Animator beneAnimator;
    /// <summary>
    /// The player's Animator, fetched in Start; every "Dialogue" integer set on the player during
    /// cutscenes goes through it, so it is null before Start runs.
    /// </summary>
    private Animator padreDialogueAnimator;

    public Transform standingPos;
    public Transform windowStandingPos;
    public Transform standUpPos;
    public Transform padreCornerPos;

    /// <summary>
    /// Camera trigger groups, one per cutscene stage: 1 first meeting, 2 after bone, 3 after heart,
    /// 4 and 5 after the bolt scene, 6 portal. Awake turns all of them off.
    /// </summary>
    public GameObject[] cameraPath;
    public GameObject[] cameraPath2;
    public GameObject[] cameraPath3;
    public GameObject[] cameraPath4;
    public GameObject[] cameraPath5;
    public GameObject[] cameraPath6;
    public GameObject endOfChapter1Canvas;
    public Text endButtonText;

    public GameObject portal;

    public GameObject beneStaff;
    public GameObject beneStaffStatic;

    public AudioClip keyFallenClip;
    public AudioClip thunderSoundClip;
    public AudioClip pistolDeepSoundClip;
    public AudioClip pistolNormalSoundClip;
    public AudioClip portalCloseSoundClip;
    public AudioClip vaseDestroySoundClip;

    public AudioSource portalMusic;
    public AudioSource portalOpenSound;

    public CameraViewTriggerMultipleCollider defaultCamView;
    public CameraFilterPack_Film_ColorPerfection cameraFilter;

    /// <summary>
    /// Effect sources created in Awake from the clip fields above and routed to the sfx mixer group
    /// in Start.
    /// </summary>
    private AudioSource keyFallen;
    private AudioSource thunderSound;
    private AudioSource pistolDeepSound;
    private AudioSource pistolNormalSound;
    private AudioSource portalCloseSound;
    private AudioSource vaseDestroySound;
    /// <summary>
    /// Filter gamma before any flash, stored when DialogueAfterBolt starts; DialogueAfterBolt and
    /// TransformationEffect set gamma back to it after each 1.6 pulse.
    /// </summary>
    private float cameraFilterInitValue;

	/// <summary>
	/// While pistolInDialogue is true, Update forces the player's pistol object to match showPistol
	/// on every frame.
	/// </summary>
	private bool showPistol = false;
	private bool pistolInDialogue = false;

    /// <summary>
    /// Set when the cellar key has been dropped but not picked up; saved as "KeyOffice".
    /// </summary>
    private bool isKeyActive = false;
    /// <summary>
    /// Set once the sonata sheet has been handed over; saved as "Sonata".
    /// </summary>
    private bool isSonataActive = false;
    /// <summary>
    /// Set at the end of PortalCutScene; when restored as true, the scene reopens in its
    /// post-portal state and no cutscene plays.
    /// </summary>
    public bool isBenedictusLeavedPortal = false;

    public enum StartWithDialogue : int { First, AfterBone, AfterHeart, AfterBolt };

    [Header("DEV")]
    public StartWithDialogue startWithDialogue;
    /// <summary>
    /// When true, ApplyStateAfterLoadedItems starts no cutscene at all.
    /// </summary>
    public bool devMode = false;

    public override void Awake()
    {
        base.Awake();
        // Four sources sit on the scene object; the portal and vase sources are attached to those
        // objects instead.
        keyFallen = gameObject.AddComponent<AudioSource>();
        keyFallen.clip = keyFallenClip;
        keyFallen.volume = 2.0f;

        thunderSound = gameObject.AddComponent<AudioSource>();
        thunderSound.clip = thunderSoundClip;
        
        pistolDeepSound = gameObject.AddComponent<AudioSource>();
        pistolDeepSound.clip = pistolDeepSoundClip;

        pistolNormalSound = gameObject.AddComponent<AudioSource>();
        pistolNormalSound.clip = pistolNormalSoundClip;
        
        portalCloseSound = portal.AddComponent<AudioSource>();
        portalCloseSound.clip = portalCloseSoundClip;
        
        vaseDestroySound = brokenVase.AddComponent<AudioSource>();
        vaseDestroySound.clip = vaseDestroySoundClip;
        // Keeps the break clip from sounding when brokenVase is activated on load;
        // DialogueAfterHeart plays it only when the vase is shot.
        vaseDestroySound.playOnAwake = false;

        padreShadowSpotlight.enabled = false;
        // Every camera path trigger starts inactive, and each cutscene enables only the group it
        // needs.
        DisableCameraPath(cameraPath);
        DisableCameraPath(cameraPath2);
        DisableCameraPath(cameraPath3);
        DisableCameraPath(cameraPath4);
        DisableCameraPath(cameraPath5);
        DisableCameraPath(cameraPath6);
        DisablePlayerFlashbacking = true;
    }

    public override void Start()
    {
        base.Start();
        // Every effect source goes through the sfx mixer group, so its level follows that group's
        // settings.
        keyFallen.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        thunderSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        pistolDeepSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        pistolNormalSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        portalCloseSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        vaseDestroySound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

        padreDialogueAnimator = Player.Instance.GetComponent<Animator>();
    }



    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
        DisablePlayerFlashbacking = true;

        // Portal and mixture start unusable every time. OpenPortal, OpenedPortalState and
        // PortalCutScene enable them later.
        portalUsable.CanBeUsed = false;
        mixtureUsable.CanBeUsed = false;

        if (watchItemUsable.Deactivated)
        {
            watchItem.SetActive(false);
        }

        if (benedictusNoteUsable.Deactivated)
        {
            benedictusNoteItem.SetActive(false);
        }
        
        // The key is first made unusable and is re-enabled only if it was dropped and not yet
        // taken. Picked up: hidden. Dropped but still on the floor: shown and usable. Never
        // dropped: left as placed in the scene and unusable.
        keyForCellarUsable.CanBeUsed = false;
        if(keyForCellarUsable.Deactivated)
        {
            keyForCellar.SetActive(false);
            isKeyActive = false;
        }
        else if(isKeyActive)
        {
            keyForCellar.SetActive(true);
            keyForCellarUsable.CanBeUsed = true;
        }

        // The vase is inactive here only when LoadState restored it that way after it was shot, so
        // the broken version is shown in its place.
        if (!vase.activeSelf)
        {
            vase.SetActive(false);
            brokenVase.SetActive(true);
        }

        // Shows the sheet's usable once it has been handed over, but shows the sheet item only if
        // the player has not already taken it.
        if (isSonataActive)
        {
            upSideDownSonataUsable.gameObject.SetActive(true);
            if (!upSideDownSonataUsable.Deactivated)
            {
                upSideDownSonataItem.SetActive(true);
            }
        }

        // Puts back the post-portal look; the check below then skips every cutscene.
        if (isBenedictusLeavedPortal)
        {
            OpenedPortalState();
        }
        
        if (!devMode && !isBenedictusLeavedPortal)
        {
            // The conditions are checked one by one, not as else-ifs. Example: the player brings
            // both bone and heart while BoneDialogEnded is unset. The bone branch runs, and the
            // heart branch fails because BoneDialogEnded is null at this point. DialogueAfterBone
            // then chains into DialogueAfterHeart(true) itself.
            if (isFirstVisitOnScene && !Player.Instance.Inventory.HasItem(ItemCode.Bone))
            {
                EnableCameraPath(cameraPath);
                StartCoroutine(DoDialogue());
            }
            if (Player.Instance.Inventory.HasItem(ItemCode.Bone) && Player.Instance.GetFromPersistentMemory("BoneDialogEnded") == null)
            {
                EnableCameraPath(cameraPath2);
                StartCoroutine(DialogueAfterBone());
            }
            // Runs when the heart is held, the bone dialogue is done and the heart dialogue has
            // not finished.
            if (Player.Instance.Inventory.HasItem(ItemCode.Heart) && Player.Instance.GetFromPersistentMemory("BoneDialogEnded") != null && Player.Instance.GetFromPersistentMemory("BoltDialogEnded") == null)
            {
                EnableCameraPath(cameraPath3);
                StartCoroutine(DialogueAfterHeart(false));
            }
            // Coming back from Map_Roof while holding BeatingHart starts the bolt scene.
            if (PersistentStateHelper.PreviousSceneName == "Map_Roof" && Player.Instance.HasPlayerItem(ItemCode.BeatingHart))
            {
                StartCoroutine(DialogueAfterBolt());
                // Read after StartCoroutine, yet still the original gamma. The coroutine runs up
                // to its first WaitUntil at once and changes no gamma before that point.
                cameraFilterInitValue = cameraFilter.Gamma;
            }
        }
    }

    public override void Update()
    {
        base.Update();
        // Outside cutscenes the pistol's visibility is left to other code.
        if(pistolInDialogue)
        {
            if (showPistol)
            {
                Player.Instance.pistolObject.SetActive(true);
            }
            else
            {
                Player.Instance.pistolObject.SetActive(false);
            }
        }
    }

    void DisableCameraPath(GameObject[] path)
    {
        foreach (GameObject i in path)
        {
            i.SetActive(false);
        }
    }

    void EnableCameraPath(GameObject[] path)
    {
        foreach (GameObject i in path)
        {
            i.SetActive(true);
        }
    }

    /// <summary>
    /// The selected object is matched against each usable's gameObject, and only the first match
    /// runs. Pickups are deferred by the usable's UseDelay through SuperInvoke.
    /// </summary>
    public override void InspectOrUseObject(GameObject selectedObject)
	{
		base.InspectOrUseObject(selectedObject);
        // POSSIBLE ITEMS TO USE
		if (selectedObject == watchItemUsable.gameObject)
		{
			SuperInvoke.Run(() =>
			{
				Player.Instance.FoundNewInventoryItem(ItemCode.Watch);
				watchItem.SetActive(false);
				// Deactivated is what ApplyStateAfterLoadedItems checks to keep the picked-up
				// watch hidden on later visits.
				watchItemUsable.Deactivated = true;
			}, watchItemUsable.UseDelay());
		}
        else if (selectedObject == benedictusNoteUsable.gameObject)
		{
			SuperInvoke.Run(() =>
			{
				Player.Instance.FoundNewInventoryItem(ItemCode.NoteBenedictusRitual);
				benedictusNoteItem.SetActive(false);
				benedictusNoteUsable.Deactivated = true;
				
				// Picking up the note leads straight into DialogueAfterNote.
				WalkBackToTalk();
			}, benedictusNoteUsable.UseDelay());
		}
		else if (selectedObject == benedictusUsable.gameObject)
		{
			// Three separate checks, so one click can queue more than one line. Unread note:
			// "YouShouldReadTheNote". Key taken and bone not placed: "YouShouldBe". Bone placed
			// and no heart: "INeedTheHeart".
			if(!benedictusNoteUsable.Deactivated)
			{
				PlayNarration("YouShouldReadTheNote");
			}
			if(keyForCellarUsable.Deactivated && !bone.activeSelf)
			{
				PlayNarration("Benedictus:YouShouldBe");
			}
			if(bone.activeSelf && !Player.Instance.Inventory.HasItem(ItemCode.Heart))
			{
                PlayNarration("Benedictus:INeedTheHeart");
			}
		}
		else if (selectedObject == keyForCellarUsable.gameObject)
		{
			// Made unusable at once so a second click during the delay cannot start another
			// pickup. The HasPlayerItem check below stops a duplicate Key6.
			keyForCellarUsable.CanBeUsed = false;
			SuperInvoke.Run(() =>
			{
                if(!Player.Instance.HasPlayerItem(ItemCode.Key6))
                    Player.Instance.FoundNewInventoryItem(ItemCode.Key6);
				keyForCellar.SetActive(false);
                isKeyActive = false;
				keyForCellarUsable.Deactivated = true;
			}, keyForCellarUsable.UseDelay());
		}
		else if (selectedObject == upSideDownSonataUsable.gameObject)
		{
			// Same guard as the key: blocked immediately, and the sheet is added only if it is not
			// already owned.
			upSideDownSonataUsable.CanBeUsed = false;
			SuperInvoke.Run(() =>
			{
                if(!Player.Instance.HasPlayerItem(ItemCode.SheetMusicUpsideDown))
                    Player.Instance.FoundNewInventoryItem(ItemCode.SheetMusicUpsideDown);
				upSideDownSonataItem.SetActive(false);
                isSonataActive = false;
				upSideDownSonataUsable.Deactivated = true;
			}, upSideDownSonataUsable.UseDelay());
		}
        else if (selectedObject == mixtureUsable.gameObject)
		{
			// Only EmpoweredMirror works on the mixture. The hand animation starts now, and the
			// inventory swap to EmpoweredMirror2 lands UseDelay + 1.5 s later.
			if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror))
			{
                mixtureUsable.CanBeUsed = false;
				StartCoroutine(ShowHandMirror());

                SuperInvoke.Run(() =>
                {
                    Player.Instance.Inventory.RemoveSelectedItem();
                    if(!Player.Instance.HasPlayerItem(ItemCode.EmpoweredMirror2))
                        Player.Instance.FoundNewInventoryItem(ItemCode.EmpoweredMirror2);
                    mixtureUsable.Deactivated = true;
                }, mixtureUsable.UseDelay() + 1.5f);
			}
			else
			{
				PlayWrongItemUsePhrase();
			}
		}
		else if (selectedObject == portalUsable.gameObject)
		{
			// EmpoweredMirror only previews the portal through TryPortal. EmpoweredMirror2 goes
			// through it. Any other item plays "ICannotFit".
			if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror))
			{
                portalUsable.CanBeUsed = false;
                StartCoroutine(TryPortal());
				PlayNarration("TheMirror", portalUsable.UseDelay());
			}
			else if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror2))
			{
                OpenPortal();
                portalOpenSound.PlayDelayed(0.2f);
                // The newest save is deleted and an autosave written before leaving, then the
                // scene change fires UseDelay + 2 s later.
                GameState.DeleteLastSavedGame();
                GameManager.Instance.SaveGameToDisk("Autosave", false);
                SceneChange(new Vector3(-8f, 16f, -20.5f), 195f, "Map_MirrorWorldWell", portalUsable.UseDelay() + 2f);
			}
			else
			{
				PlayNarration("ICannotFit", portalUsable.UseDelay());
			}
		}
	}

    /// <summary>
    /// Plays a short use animation with the mirror in hand, about 1.9 s in all: 0.5, 0.7, 0.7.
    /// </summary>
    IEnumerator ShowHandMirror()
    {
        GameManager.Instance.DisableUserControl();
        Player.Instance.FireAnimatorTrigger("StopAction");
        Player.Instance.SetStand();
        
        yield return new WaitForSeconds(0.5f);
        Player.Instance.SetAnimatorIntParameter("UseAnimType", 2);
        Player.Instance.FireAnimatorTrigger("TorchSetFire");
        Player.Instance.ResetAnimatorTrigger("StopAction");
        yield return new WaitForSeconds(0.7f);
        // Checked about 1.2 s in. The swap is scheduled for UseDelay + 1.5 s, so with a
        // non-negative delay the first mirror is still held and is the one shown.
        if(Player.Instance.HasPlayerItem(ItemCode.EmpoweredMirror))
        {
            Player.Instance.SwitchHandObject(ItemCode.EmpoweredMirror);
        }
        else
        {
            Player.Instance.SwitchHandObject(ItemCode.EmpoweredMirror2);
        }
        Player.Instance.SetHandObjects();
        yield return new WaitForSeconds(0.7f);
        GameManager.Instance.EnableUserControl();

        // Once control returns, the hand is emptied again.
        Player.Instance.SwitchHandObject(ItemCode.None);
        Player.Instance.SetHandObjects();
        yield return null;
    }

    /// <summary>
    /// Previews the portal. It grows for 1.5 s, is shrunk to half size at 2 s and becomes usable
    /// again.
    /// </summary>
    IEnumerator TryPortal()
    {
        OpenPortal();
        yield return new WaitForSeconds(2f);
        ClosePortal();
        portalUsable.CanBeUsed = true;

        yield return null;
    }

    public override void LoadState()
    {
        base.LoadState();
        // "Sonata" is the only key read with a presence check, and it falls back to false when the
        // save has no such entry.
        if (savedState != null)
        {
            vase.SetActive((bool)savedState["Vase"]);
            bone.SetActive((bool)savedState["Bone"]);
            heart.SetActive((bool)savedState["Heart"]);
            isKeyActive = (bool)savedState["KeyOffice"];
            isBenedictusLeavedPortal = (bool)savedState["BenedictusPortal"];
            isSonataActive = savedState.ContainsKey("Sonata") ? (bool)savedState["Sonata"] : false;
        }
    }
    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // Keys here must match the ones LoadState reads.
        currentState.Add("Vase", vase.activeSelf);
        currentState.Add("Bone", bone.activeSelf);
        currentState.Add("Heart", heart.activeSelf);
        currentState.Add("KeyOffice", isKeyActive);
        currentState.Add("Sonata", isSonataActive);
        currentState.Add("BenedictusPortal", isBenedictusLeavedPortal);
        GameState.SaveState(ObjectID, currentState);
    }
    /// <summary>
    /// Empty and does not call the base method, so changing the selected item does nothing extra in
    /// this scene.
    /// </summary>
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
    /// First meeting. Once normal mode is confirmed, the timed gaps add up to 89.5 s before control
    /// returns through DialogueOff.
    /// </summary>
    IEnumerator DoDialogue()
    {
        GameManager.Instance.DisableUserControl();
        Player.Instance.UseNoneInHand();
        ChangeFromDemonMode();
        // Waits for demon mode to end before any walking or dialogue starts.
        yield return new WaitUntil(IsSwitchedFromDemonMode);
        yield return new WaitForSeconds(3f);
        // The unlock is deferred until narration stops, see DoAchievemenUnlock.
        AchievementUnlock("ACH_FACE_TO_FACE");
        SetPadreDestination(standingPos.transform.position);

        yield return new WaitForSeconds(3f);
        Player.Instance.TurnTo(benedictusUsable.gameObject);
		yield return new WaitForSeconds(2f);
        // Ends the walk 8 s after it was ordered, whether or not the agent has arrived.
        PadreMovedToDestination();
        DialogueOn();

        padreDialogueAnimator.SetInteger("Dialogue", 1);
        PlayNarration("Padre:AhHereLies");

        yield return new WaitForSeconds(5f);
        PlayNarration("Benedictus:Coughing");

        yield return new WaitForSeconds(2f);
        padreDialogueAnimator.SetInteger("Dialogue", 2);
        PlayNarration("Padre:IHadHopes");

        yield return new WaitForSeconds(8f);
        PlayNarration("Benedictus:Sandro");

        yield return new WaitForSeconds(2f);
        padreDialogueAnimator.SetInteger("Dialogue", 3);
        PlayNarration("Padre:YouBecome");

        yield return new WaitForSeconds(10f);
        beneAnimator.SetInteger("Dialogue", 1);
        PlayNarration("Benedictus:YouFoundTheWell");

        yield return new WaitForSeconds(9f);
        padreDialogueAnimator.SetInteger("Dialogue", 4);
        PlayNarration("Padre:ThisIsNone");

        yield return new WaitForSeconds(5f);
        beneAnimator.SetInteger("Dialogue", 2);
        PlayNarration("Benedictus:YouBecame");

        yield return new WaitForSeconds(4.5f);
        padreDialogueAnimator.SetInteger("Dialogue", 5);
        PlayNarration("Padre:ShutYourMouth");

        yield return new WaitForSeconds(3f);
        beneAnimator.SetInteger("Dialogue", 7);
        // Two random poses, at 3 s and 9 s into the 20 s narration pair.
        PlayeBeneRandomAnimation(3f);
        PlayeBeneRandomAnimation(9f);
        PlayNarrationSequence("Benedictus:ImNotTheMan", "Benedictus:IMayNot");

        yield return new WaitForSeconds(20f);
        padreDialogueAnimator.SetInteger("Dialogue", 6);
        PlayNarration("Padre:IDontWant");

        yield return new WaitForSeconds(4f);
        beneAnimator.SetInteger("Dialogue", 6);
        PlayNarration("Benedictus:JustRead");

        yield return new WaitForSeconds(9f);
        // Note and Benedictus become usable only now. Taking the note goes through WalkBackToTalk
        // into DialogueAfterNote.
        benedictusNoteUsable.CanBeUsed = true;
        benedictusUsable.CanBeUsed = true;
        DialogueOff();

        yield return null;
    }

    /// <summary>
    /// Unlike the other dialogues, this one does not call DialogueOn. It disables control and
    /// camera colliders itself, yet still fades back to background music at the end.
    /// </summary>
    IEnumerator DialogueAfterNote()
    {
        GameManager.Instance.DisableUserControl();
        ChangeFromDemonMode();
        yield return new WaitUntil(IsSwitchedFromDemonMode);
        SetPadreDestination(standingPos.transform.position);

        yield return new WaitForSeconds(1f);
        Player.Instance.TurnTo(benedictusUsable.gameObject);
        GameManager.Instance.DisableUserControl();
        DisableCamViewColliders();

		yield return new WaitForSeconds(0.2f);
        PadreMovedToDestination();

        padreDialogueAnimator.SetInteger("Dialogue", 7);
        PlayNarration("Padre:YouDisgust");

        yield return new WaitForSeconds(9f);
        beneAnimator.SetInteger("Dialogue", 7);
        PlayNarrationSequence("Benedictus:WeNeedThree", "Benedictus:HereTakeThisKey");
        // Invoked by method name, so renaming GiveKeyForCellar breaks the key drop with no compile
        // error. The key falls 8 s into the 14 s wait.
        Invoke("GiveKeyForCellar", 8f);

        yield return new WaitForSeconds(14f);
        beneAnimator.SetInteger("Dialogue", 2);
        PlayNarration("Benedictus:GodSees");
        yield return new WaitForSeconds(8f);

        EnableCamViewColliders();
        defaultCamView.ForcedActivation();
        GameManager.Instance.EnableUserControl();
        MusicManager.Instance.FadeOutAndStopMusic();
        SuperInvoke.Run(() => { MusicManager.Instance.PlayInGameBgMusic(); }, 1f);

        yield return null;
    }
    
    /// <summary>
    /// The bone is placed in the room and taken out of the inventory before the scene begins.
    /// </summary>
    IEnumerator DialogueAfterBone()
    {
        bone.SetActive(true);
        if(Player.Instance.Inventory.HasItem(ItemCode.Bone))
        {
            Player.Instance.Inventory.SelectItemByCode(ItemCode.Bone);
            Player.Instance.Inventory.RemoveSelectedItem();
        }

        Player.Instance.UseNoneInHand();
        ChangeFromDemonMode();
        yield return new WaitUntil(IsSwitchedFromDemonMode);

        GameManager.Instance.DisableUserControl();
        yield return new WaitForSeconds(3f);

        SetPadreDestination(standingPos.transform.position);
        yield return new WaitForSeconds(3f);

        Player.Instance.TurnTo(benedictusUsable.gameObject);
        yield return new WaitForSeconds(3f);

        PadreMovedToDestination();
        DialogueOn();
        yield return new WaitForSeconds(1f);

        beneAnimator.SetInteger("Dialogue", 7);
        PlayNarration("Benedictus:NowYouNeed");

        yield return new WaitForSeconds(5f);
        padreDialogueAnimator.SetInteger("Dialogue", 9);
        PlayNarration("Padre:WhatDoesThatMean");
        yield return new WaitForSeconds(3.5f);

        beneAnimator.SetInteger("Dialogue", 3);
        PlayNarration("Benedictus:ThereAreSome");
        yield return new WaitForSeconds(3.3f);

        PlayNarration("Padre:HowDoYouKnow");

        yield return new WaitForSeconds(2f);
        beneAnimator.SetInteger("Dialogue", 4);
        PlayNarrationSequence("Benedictus:IMayBeOld", "Benedictus:TakeThis");

        yield return new WaitForSeconds(9.5f);

        //GIVING MUSIC SHEET
        isSonataActive = true;
        upSideDownSonataItem.SetActive(true);
        upSideDownSonataUsable.gameObject.SetActive(true);
        keyFallen.Play();

        // When the heart is also held, control stays blocked and the heart dialogue continues
        // straight on. Otherwise this coroutine restores camera, control and music itself.
        if(Player.Instance.Inventory.HasItem(ItemCode.Heart))
        {
            StartCoroutine(DialogueAfterHeart(true));
        }
        else
        {
            EnableCamViewColliders();
            defaultCamView.ForcedActivation();
            GameManager.Instance.EnableUserControl();
            MusicManager.Instance.FadeOutAndStopMusic();
            SuperInvoke.Run(() => { MusicManager.Instance.PlayInGameBgMusic(); }, 1f);
        }

        // Pushed after the chained coroutine has run to its first yield; this flag stops the bone
        // scene from repeating on later visits.
        Player.Instance.PushToPersistentMemory("BoneDialogEnded", true);
        yield return null;
    }


    /// <summary>
    /// continueAfterBone is true when chained from DialogueAfterBone. In that case the walk-in is
    /// skipped because the player is already in place, and only cameraPath3 and dialogue music are
    /// switched on.
    /// </summary>
    IEnumerator DialogueAfterHeart(bool continueAfterBone)
    {
        //Also do when only heart present
        if (!continueAfterBone)
        {
            GameManager.Instance.DisableUserControl();
            Player.Instance.UseNoneInHand();
            ChangeFromDemonMode();
            yield return new WaitUntil(IsSwitchedFromDemonMode);

            yield return new WaitForSeconds(3f);

            SetPadreDestination(standingPos.transform.position);

            yield return new WaitForSeconds(3f);
            Player.Instance.TurnTo(benedictusUsable.gameObject);

            yield return new WaitForSeconds(2f);
            PadreMovedToDestination();
            DialogueOn();

            yield return new WaitForSeconds(0.5f);
            beneAnimator.SetInteger("Dialogue", 1);
            PlayNarration("Benedictus:YouHaveIt");
        }
        else
        {
            EnableCameraPath(cameraPath3);
            DialogueOn();

            beneAnimator.SetInteger("Dialogue", 1);
            PlayNarration("Benedictus:YouHaveTheHeart");
        }

        yield return new WaitForSeconds(5f);
        padreDialogueAnimator.SetInteger("Dialogue", 11);
        PlayNarration("Padre:DoNotThink");

        yield return new WaitForSeconds(5f);
        PlayNarration("Benedictus:IKnowWhy");

        yield return new WaitForSeconds(6f);
        // CanUsePistol is asked again at each branch. With a pistol this part takes 7 s plus 7 s,
        // and the vase is shot. Without one it takes 0 s plus 2 s.
        if(CanUsePistol())
        {
            padreDialogueAnimator.SetInteger("Dialogue", 10);
            PlayNarration("Padre:HowDareYou");
            yield return new WaitForSeconds(7f);
        }

        beneAnimator.SetInteger("Dialogue", 5);
        PlayNarration("Benedictus:ItWasTheRight");

        yield return new WaitForSeconds(5f);

        if(CanUsePistol())
        {
            padreDialogueAnimator.SetInteger("Dialogue", 12);
            Player.Instance.EnablePistolWithDelay();
		    pistolInDialogue = true;
		    showPistol = true;
            Player.Instance.Inventory.SelectItemByCode(ItemCode.Pistol);

            PlayNarration("Padre:ShutUp");

            yield return new WaitForSeconds(4f);
            PlayNarration("Benedictus:SandroWhat");

            yield return new WaitForSeconds(1f);
            padreDialogueAnimator.SetInteger("Dialogue", 13);
            pistolNormalSound.Play();
            // The shot vase becomes inactive, which SaveStateToMemory records so later loads show
            // it broken.
            vase.SetActive(false);
            brokenVase.SetActive(true);
            vaseDestroySound.Play();
            brokenVase.GetComponent<ParticleSystem>().Play();

            yield return new WaitForSeconds(2f);
            PlayNarration("Padre:Breath");

        }
        else
        {
            PlayNarration("Padre:ShutUp");
            yield return new WaitForSeconds(2f);
        }

        yield return new WaitForSeconds(3f);
        PlayNarrationSequence("Benedictus:IUnderstand", "Benedictus:WeDoNotHave");

        yield return new WaitForSeconds(16f);
        beneAnimator.SetInteger("Dialogue", 6);
        PlayNarration("Benedictus:TheHighest");

        yield return new WaitForSeconds(3f);
        PlayNarration("Padre:HowDoIGetThere");
        if (CanUsePistol())
        {
            padreDialogueAnimator.SetInteger("Dialogue", 19);
        }

        yield return new WaitForSeconds(1f);
        Player.Instance.UseNoneInHand();
        // Hides the pistol through Update, which keeps enforcing visibility until pistolInDialogue
        // is cleared 9 s later.
        showPistol = false;

        yield return new WaitForSeconds(1f);
        beneAnimator.SetInteger("Dialogue", 2);
        PlayNarration("Benedictus:IDoNotKnowSandro");

        yield return new WaitForSeconds(8f);
		pistolInDialogue = false;
        EnableCamViewColliders();
        defaultCamView.ForcedActivation();

        GameManager.Instance.EnableUserControl();
        MusicManager.Instance.FadeOutAndStopMusic();
        SuperInvoke.Run(() => { MusicManager.Instance.PlayInGameBgMusic(); }, 1f);
        Player.Instance.UseNoneInHand();
        // Marks the heart scene done so the check in ApplyStateAfterLoadedItems does not start it
        // again.
        Player.Instance.PushToPersistentMemory("BoltDialogEnded", true);

        yield return null;
    }

    /// <summary>
    /// Bolt scene. Bone and heart are put on stage, and the player is placed by the window, then
    /// stood up after a lightning flash. After the dialogue, the transformation and PortalCutScene
    /// follow.
    /// </summary>
    IEnumerator DialogueAfterBolt()
    {
        GameManager.Instance.DisableUserControl();
        bone.SetActive(true);
        heart.SetActive(true);
        padreShadowSpotlight.enabled = true;
        Player.Instance.UseNoneInHand();
        ChangeFromDemonMode();
        yield return new WaitUntil(IsSwitchedFromDemonMode);

        EnableCameraPath(cameraPath4);
        yield return new WaitForSeconds(3f);

        DialogueOn();
        StartCoroutine(Lightning());

        yield return new WaitForSeconds(0.5f);
        // The agent is switched off before moving the transform so it cannot pull the player back.
        // It is switched on again after the second placement.
        Player.Instance.GetComponent<NavMeshAgent>().enabled = false;
        Player.Instance.transform.position = windowStandingPos.transform.position;
        // A zero-length tween snaps the rotation at once.
        LeanTween.rotateY(Player.Instance.gameObject, 0, 0);

        padreDialogueAnimator.SetInteger("Dialogue", 14);
        padreShadowSpotlight.enabled = true;
        // Gamma 1.6 is the flash look, set back to cameraFilterInitValue 4.5 s later.
        cameraFilter.Gamma = 1.6f;

        yield return new WaitForSeconds(4f);
        FlashOn();
        padreShadowSpotlight.enabled = false;

        Player.Instance.transform.position = standUpPos.transform.position;
        padreDialogueAnimator.SetInteger("Dialogue", 15);
        Player.Instance.GetComponent<NavMeshAgent>().enabled = true;

        yield return new WaitForSeconds(0.5f);
        cameraFilter.Gamma = cameraFilterInitValue;

        yield return new WaitForSeconds(1.5f);
        FlashOff();

        Player.Instance.TurnTo(beneAnimator.gameObject);
        beneAnimator.SetInteger("Dialogue", 2);
        PlayNarration("Benedictus:YouMadeIt");

        yield return new WaitForSeconds(5f);
        padreDialogueAnimator.SetInteger("Dialogue", 1);
        PlayNarration("Padre:DontGetSentimental");

        yield return new WaitForSeconds(5f);
        PlayNarrationSequence("Benedictus:AllRight", "Benedictus:WeHaveToDrop", "Benedictus:ItWillSuck");

        yield return new WaitForSeconds(22f);
        padreDialogueAnimator.SetInteger("Dialogue", 2);
        PlayNarration("Padre:ItWouldBeBetter");

        yield return new WaitForSeconds(3f);
        beneAnimator.SetInteger("Dialogue", 3);
        PlayNarration("Benedictus:IWouldRather");

        yield return new WaitForSeconds(5f);
        PlayNarration("Padre:Yourself");
        // Runs alongside this coroutine. The fixed waits here are timed around its 7.5 s walk.
        StartCoroutine(BenedictusWalk());

        yield return new WaitForSeconds(2f);
        PlayNarrationSequence("Benedictus:YesICannotBeSure", "Benedictus:SoIHave", "Benedictus:IBegYou");

        yield return new WaitForSeconds(21f);
        PlayNarration("Padre:ImJustAServant");
        StartCoroutine(PadreWalkToCorner());

        yield return new WaitForSeconds(4f);
        beneAnimator.SetInteger("Dialogue", 9);
        PlayNarration("Benedictus:PleaseLeave");
        // Pistol branch adds 8 s of aiming; without a pistol the scene goes straight to the 3 s
        // wait.
        if (CanUsePistol())
        {
            pistolInDialogue = true;
            showPistol = true;
            yield return new WaitForSeconds(1f);
            padreDialogueAnimator.SetInteger("Dialogue", 16);
            yield return new WaitForSeconds(2f);

            PlayNarration("Padre:NoChance");
            yield return new WaitForSeconds(5f);
            padreDialogueAnimator.SetInteger("Dialogue", 17);
        }

        yield return new WaitForSeconds(3f);
        PlayNarration("Padre:NowBegin");
        yield return new WaitForSeconds(1f);

        LeanTween.rotateY(beneAnimator.gameObject, 90, 2f);

        DisableCameraPath(cameraPath4);
        EnableCameraPath(cameraPath5);
        beneAnimator.SetInteger("Dialogue", 12);
        yield return new WaitForSeconds(6f);

        mixEffect.SetActive(true);
        yield return new WaitForSeconds(2f);

        StartCoroutine(TransformationEffect());
        beneAnimator.SetInteger("Dialogue", 10);

        yield return new WaitForSeconds(3f);
        benedictusDarkMesh.SetActive(true);
        beneAnimator.SetInteger("Dialogue", 11);
        
        LeanTween.rotateY(beneAnimator.gameObject, 230, 5f);
        
        padreDialogueAnimator.SetInteger("Dialogue", 18);

        yield return new WaitForSeconds(4f);

        // Each shot sound plays only if the pistol is still owned at that moment.
        if (CanUsePistol())
        {
            pistolDeepSound.Play();
        }
        yield return new WaitForSeconds(2f);

        if (CanUsePistol())
        {
            pistolDeepSound.Play();
        }
        PlayNarration("Benedictus:TooLate");

        // Polls once per frame until the final line ends, then fades the music out.
        while (IsNarrationPlaying())
        {
            yield return null;
        }
        MusicManager.Instance.FadeOutAndStopMusic();

        yield return new WaitForSeconds(2f);
        portalMusic.Play();
        StartCoroutine(PortalCutScene());
        // Detaches the staff so it stays behind when the Benedictus object is deactivated in
        // PortalCutScene.
        MakeBenesStaffStatic();
        
        yield return new WaitForSeconds(3f);
        yield return null;
    }

    /// <summary>
    /// Shutters swing past their rest angle and settle. Left goes 100, 90, 102, 98 and right goes
    /// -100, -90, -102, -98. FlashOn lights the flash only after 0.5 s, so it is visible from 0.5 s
    /// to the FlashOff at 0.9 s.
    /// </summary>
    IEnumerator Lightning()
    {
        FlashOn();

        LeanTween.rotateY(windowLeft, 100, 0.2f);

        yield return new WaitForSeconds(0.2f);
        LeanTween.rotateY(windowRight, -100, 0.2f);

        yield return new WaitForSeconds(0.2f);
        LeanTween.rotateY(windowLeft, 90, 0.1f);

        yield return new WaitForSeconds(0.1f);
        LeanTween.rotateY(windowRight, -90, 0.1f);

        yield return new WaitForSeconds(0.1f);
        LeanTween.rotateY(windowLeft, 102, 0.2f);

        yield return new WaitForSeconds(0.3f);
        FlashOff();

        LeanTween.rotateY(windowLeft, 98, 0.2f);
        LeanTween.rotateY(windowRight, -102, 0.2f);

        yield return new WaitForSeconds(0.3f);
        LeanTween.rotateY(windowRight, -98, 0.2f);

        yield return null;
    }

    /// <summary>
    /// The pose is set, then after 3 s a 5 s tween moves the object to world X -0.8. Walking stops
    /// at 4.5 s, half a second before the tween ends.
    /// </summary>
    IEnumerator BenedictusWalk()
    {
        beneAnimator.SetInteger("Dialogue", 8);
        yield return new WaitForSeconds(3f);
        LeanTween.moveX(beneAnimator.gameObject, -0.8f, 5f);
        beneAnimator.SetBool("Walk", true);

        yield return new WaitForSeconds(4.5f);
        Player.Instance.TurnTo(beneAnimator.gameObject);
        beneAnimator.SetBool("Walk", false);
        LeanTween.rotateY(beneAnimator.gameObject, 230, 2f);

        yield return null;
    }


    /// <summary>
    /// The walk to the corner is ended after 5 s whether or not the agent arrived.
    /// </summary>
    IEnumerator PadreWalkToCorner()
    {
        yield return new WaitForSeconds(1f);
        SetPadreDestination(padreCornerPos.transform.position);
        yield return new WaitForSeconds(2f);
        Player.Instance.TurnTo(beneAnimator.gameObject);

        yield return new WaitForSeconds(2f);
        PadreMovedToDestination();


        yield return null;
    }
    /// <summary>
    /// Gamma and flash pulses over about 4 s. The last step leaves gamma at 1.6 with the flash on,
    /// the same look OpenedPortalState restores later.
    /// </summary>
    IEnumerator TransformationEffect()
    {
        thunderSound.Play();
        cameraFilter.Gamma = 1.6f;
        yield return new WaitForSeconds(0.5f);
        cameraFilter.Gamma = cameraFilterInitValue;

        FlashOn();
        yield return new WaitForSeconds(1.5f);
        FlashOff();

        cameraFilter.Gamma = 1.6f;
        cameraFilter.Gamma = 1.6f;

        yield return new WaitForSeconds(0.8f);
        cameraFilter.Gamma = cameraFilterInitValue;

        yield return new WaitForSeconds(1.2f);
        thunderSound.Play();

        cameraFilter.Gamma = 1.6f;
        FlashOn();

        yield return null;
    }

    IEnumerator MoveCloserToBenedictus()
    {
        // SetPadreDestination calls EnablePlayerMovement, so movement blocked here comes back 3 s
        // later.
        Player.Instance.DisablePlayerMovement();
        GameManager.Instance.DisableUserControl();

        yield return new WaitForSeconds(3f);
        SetPadreDestination(standingPos.transform.position);

        yield return new WaitForSeconds(3f);
        Player.Instance.TurnTo(benedictusUsable.gameObject);

        yield return new WaitForSeconds(2f);
        PadreMovedToDestination();

        yield return null;
    }

    IEnumerator PadreMoveToPortal()
    {
        Player.Instance.SetAnimatorIntParameter("Dialogue", 19);
        yield return new WaitForSeconds(1f);
        SetPadreDestination(portal.transform.position);

        yield return new WaitForSeconds(1f);
        Player.Instance.TurnTo(portal.gameObject);

        yield return new WaitForSeconds(1f);
        PadreMovedToDestination();

        yield return null;
    }

    /// <summary>
    /// Scene exits are disabled first so the player cannot leave while the portal is open.
    /// </summary>
    IEnumerator PortalCutScene()
    {
        DisableCameraPath(cameraPath5);
        EnableCameraPath(cameraPath6);
        DisableAllSceneChanger();

        yield return new WaitForSeconds(10f);
        beneAnimator.SetInteger("Dialogue", 13);
        OpenPortal();

        yield return new WaitForSeconds(1f);
        beneAnimator.SetBool("Walk", true);
        yield return new WaitForSeconds(0.3f);

        // Walks the Benedictus object to local Z -16 over 5 s, then deactivates it.
        LeanTween.moveLocalZ(beneAnimator.gameObject, -16f, 5f);
        LeanTween.rotateY(beneAnimator.gameObject, 170, 2f);

        yield return new WaitForSeconds(5f);
        beneAnimator.gameObject.SetActive(false);
        StartCoroutine(PadreMoveToPortal());

        ClosePortal();
        portalMusic.Stop();
        MusicManager.Instance.PlayInGameBgMusic();
        // From now on SaveStateToMemory stores the post-portal state, and a later visit calls
        // OpenedPortalState instead of any cutscene.
        isBenedictusLeavedPortal = true;
        showPistol = false;



        PlayNarration("RunYouFool", 3f);

        yield return new WaitForSeconds(5f);
        pistolInDialogue = false;
        // The mixture becomes usable only now, so the EmpoweredMirror2 swap and the portal trip
        // are reachable only after this scene.
        mixtureUsable.CanBeUsed = true;
        GameManager.Instance.EnableUserControl();
        EnableCamViewColliders();
        defaultCamView.ForcedActivation();
        // BeatingHart is taken from the inventory if it is still held.
        if(Player.Instance.HasPlayerItem(ItemCode.BeatingHart))
        {
            Player.Instance.Inventory.SelectItemByCode(ItemCode.BeatingHart);
            Player.Instance.Inventory.RemoveSelectedItem();
        }
        GameManager.Instance.EnableUserControl();

        yield return null;
    }
    
    void OpenPortal()
    {
        // An inactive portal is snapped to scale 0 and made usable, so it grows from nothing to
        // 1.25 over 1.5 s. An already active one grows from its current scale, for example 0.5
        // after ClosePortal.
        if(!portal.activeSelf)
        {
            LeanTween.scale(portal, new Vector3(0f, 0f, 0f), 0f);
            portalUsable.CanBeUsed = true;
        }
        portal.SetActive(true);
        LeanTween.scale(portal, new Vector3(1.25f, 1.25f, 1.25f), 1.5f);

    }

    /// <summary>
    /// Shrinks to half size only. The object stays active, so it can still be clicked.
    /// </summary>
    void ClosePortal()
    {
        LeanTween.scale(portal, new Vector3(0.5f, 0.5f, 0.5f), 1f);
        portalCloseSound.PlayDelayed(0.2f);
    }

    /// <summary>
    /// Thunder plays at once and the flashing light comes on 0.5 s later. A FlashOff sooner than
    /// that would be undone by the delayed activation.
    /// </summary>
    void FlashOn()
    {
        thunderSound.Play();
        SuperInvoke.Run(() => { flashingLight.SetActive(true); }, 0.5f);
        // Reading .material gives this renderer its own material instance, so blacking out
        // emission affects only these candles.
        Material candleEmis = candles.GetComponent<MeshRenderer>().material;
        candleEmis.SetColor("_EmissionColor", Color.black);

        foreach (var light in lights)
        {
            light.SetActive(false);
        }
    }

    void FlashOff()
    {
        flashingLight.SetActive(false);
    }

    void PlayeBeneRandomAnimation(float delay)
    {
        // Integer Range excludes the maximum, so the pose is 1 to 6.
        int rand = Random.Range(1, 7);
        SuperInvoke.Run(() => { beneAnimator.SetInteger("Dialogue", rand); }, delay);
    }

    /// <summary>
    /// Must be paired with PadreMovedToDestination. In direct movement mode the agent is switched
    /// on only for the walk, and that call switches it off again.
    /// </summary>
    void SetPadreDestination(Vector3 position)
    {
        Player.Instance.IsPreparingToAdjustPosition = true;
        if (Player.Instance.IsDirectCharacterMovement)
        {
            Player.Instance.GetAgent().enabled = true;
        }
        Player.Instance.GetAgent().ResetPath();
        Player.Instance.SetAgentDestinationPos(position);
        Player.Instance.EnablePlayerMovement();
    }

    void PadreMovedToDestination()
    {
        Player.Instance.IsPreparingToAdjustPosition = false;
        if (Player.Instance.IsDirectCharacterMovement)
        {
            Player.Instance.GetAgent().enabled = false;
        }
    }

    /// <summary>
    /// Rebuilds the end state of PortalCutScene and TransformationEffect on later visits: portal
    /// open and usable, exits disabled, Benedictus gone, flash look on. The mixture stays unusable.
    /// </summary>
    void OpenedPortalState()
    {
        OpenPortal();
        DisableAllSceneChanger();
        portalUsable.CanBeUsed = true;
        mixtureUsable.CanBeUsed = false;
        benedictusUsable.CanBeUsed = false;
        beneAnimator.gameObject.SetActive(false);
        mixEffect.SetActive(true);
        thunderSound.Play();
        cameraFilter.Gamma = 1.6f;
        FlashOn();
    }

    void MakeBenesStaffStatic()
    {
        beneStaff.SetActive(false);
        beneStaffStatic.SetActive(true);
        // The static staff is unparented so deactivating its old parent does not hide it.
        beneStaffStatic.transform.parent = null;
    }

    /// <summary>
    /// Switches to dialogue music 1 s after the fade starts. DialogueOff and the other cutscene
    /// ends reverse this.
    /// </summary>
    void DialogueOn()
    {
        GameManager.Instance.DisableUserControl();
        DisableCamViewColliders();
        MusicManager.Instance.FadeOutAndStopMusic();
        SuperInvoke.Run(() => { MusicManager.Instance.PlayDialogueMusic(); }, 1f);
    }

    void DialogueOff()
    {
        EnableCamViewColliders();
        // If no camera trigger is active, the first CameraViewTriggerMultipleCollider found is
        // forced on so the view is not left without a camera.
        if(GetActiveCamViewCollider() == null)
        {
            CameraViewTriggerMultipleCollider cv = FindObjectOfType<CameraViewTriggerMultipleCollider>();
            if(cv != null)
            {
                cv.ForcedActivation();
            }
        }
        else
        {
            GetActiveCamViewCollider().ForcedActivation();
        }
        GameManager.Instance.EnableUserControl();
        MusicManager.Instance.FadeOutAndStopMusic();
        SuperInvoke.Run(() => { MusicManager.Instance.PlayInGameBgMusic(); }, 1f);
    }

    /// <summary>
    /// Called by name from DialogueAfterNote; sets isKeyActive so a reload before pickup shows the
    /// key again.
    /// </summary>
    void GiveKeyForCellar()
    {
        keyFallen.Play();
        keyForCellar.SetActive(true);
        isKeyActive = true;
        keyForCellarUsable.CanBeUsed = true;
    }

    void WalkBackToTalk()
    {
		SetPadreDestination(standingPos.transform.position);
		StartCoroutine(DialogueAfterNote());
		// The approach is ended after 3 s, while DialogueAfterNote runs its own approach at the
		// same time.
		SuperInvoke.Run(() => { PadreMovedToDestination(); }, 3f);
    }
    void ChangeFromDemonMode()
    {
        if (Player.Instance.IsDemonMode)
        {
            Player.Instance.SwitchToNormalMode();
        }
    }

    /// <summary>
    /// Predicate for WaitUntil; if the player never leaves demon mode, the waiting coroutine never
    /// continues.
    /// </summary>
    bool IsSwitchedFromDemonMode()
    {
        if (Player.Instance.IsDemonMode)
        {
            return false;
        }
        return true;
    }

    void AchievementUnlock(string achievementID, float delay = 0f)
    {
        StartCoroutine(DoAchievemenUnlock(delay, achievementID));
    }

    /// <summary>
    /// Waits the delay, then for narration to finish, then unlocks only if the achievement is still
    /// locked.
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

    bool CanUsePistol()
    {
        // True when the inventory reports the pistol either by HasItem or by a positive quantity.
        if (Player.Instance.Inventory.HasItem(ItemCode.Pistol) || Player.Instance.Inventory.GetQuantityByCode(ItemCode.Pistol) > 0)
            return true;
        return false;
    }
}
