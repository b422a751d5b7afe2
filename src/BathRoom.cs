/// <summary>
/// Runs a bathroom scene in which the room is first calm, then a scripted sequence turns it bloody
/// and grows an attacking tentacle in the bath. The player ends the fight by using the WCPump item
/// on the tap. InspectOrUseObject routes every interaction by comparing the selected object with
/// the usable objects. Inspecting the clogged tap without the pump starts ScreenPlot, which plays
/// the timed sequence and also starts FadePrints. KillTentacles and TentaclesDeadState return the
/// room to normal mode. tapBathUsableObject.Deactivated doubles as the "tentacles dead" flag: it is
/// saved as "TentaclesDead" and re-checked by several delayed callbacks. Awake creates the audio
/// sources that Start later routes to the mixer.
/// </summary>
public class BathRoom : SceneBase
{
    /// <summary>
    /// Seconds ScreenPlot waits after the door slams before the tap sound starts.
    /// </summary>
    private float scenePlotStartDelay = 2f;
    public UnityEngine.GameObject bloodInBath;
    public UnityEngine.GameObject tentacle;
    public Door door;
    public Door cabinetDoorL;
    public Door cabinetDoorR;
    public UnityEngine.GameObject cabinetDoor;
    public UnityEngine.GameObject mirrorGlass;
    public UnityEngine.MeshRenderer mirrorGlassMeshRenderer;
    public UnityEngine.Material normalMat;
    public UnityEngine.Material bloodyMat;
    public UnityEngine.MeshRenderer roomRenderer;
    public UnityEngine.GameObject normalModeLights;
    public UnityEngine.GameObject bloodyModeLights;
    public UnityEngine.GameObject medicineItem;
    public UsableObject bloodBathUsableObject;
    public UsableObject tapBathUsableObject;
    public UsableObject cabinetUsableObject;
    public UsableObject tentacleUsableObject;
    public UsableObject medicineUsableObject;
    public UsableObject mirrorPortalUsable;
    public UnityEngine.GameObject bathDetector;
    public CameraViewTriggerMultipleCollider cameraPosAttack;
    public CameraViewTriggerMultipleCollider cameraPosDefault;
    public CameraViewTriggerMultipleCollider cameraPosCabinet;
    public UnityEngine.SpriteRenderer[] prints;
    /// <summary>
    /// Alpha range passed to SmoothStep in FadePrints, from 0 (invisible) to maximum (opaque).
    /// </summary>
    private float minimum;
    private float maximum = 1f;
    private float duration = 8f;
    /// <summary>
    /// Set in Start. FadePrints computes t = (now - startTime) / duration. Four seconds after
    /// Start, t is 0.5 and SmoothStep gives alpha 0.5. Eight or more seconds after Start, t is
    /// clamped at 1 and the prints are fully opaque.
    /// </summary>
    private float startTime;
    public UnityEngine.MeshRenderer mirrorGlassPortal;
    public UnityEngine.MeshRenderer mirrorRenderingGlass;
    public bool isPlayerNearBath;
    public UnityEngine.GameObject cameraPathCutScene;
    /// <summary>
    /// Set at the very start of ScreenPlot, so a second tap inspection narrates but does not replay
    /// the sequence.
    /// </summary>
    private bool plotStarted;
    /// <summary>
    /// Flipped one second after ActivatePortal or DeActivatePortal. While it is true, using the
    /// mirror changes scene straight away.
    /// </summary>
    private bool isPortalActive;
    private PlayerDetectorCollider playerNearBathDetector;
    private UnityEngine.Animator tentacleAnimator;
    private BathBloodTentacles tentacleBlood;
    private UnityEngine.AudioSource mirrorSound;
    public UnityEngine.AudioClip mirrorSoundClip;
    private UnityEngine.AudioSource printsSound;
    public UnityEngine.AudioClip printSoundClip;
    private UnityEngine.AudioSource doorCreepSound;
    public UnityEngine.AudioClip doorCreepSoundClip;
    private UnityEngine.AudioSource tapSound;
    public UnityEngine.AudioClip tapSoundClip;
    public UnityEngine.AudioClip glogSoundClip;
    private UnityEngine.AudioSource bathroomMusic;
    public UnityEngine.AudioClip bathroomMusicClip;
    
    public BathRoom()
    {
    }
    
    /// <summary>
    /// Adds AudioSources to the scene, mirror, first print, door and tap objects, and caches
    /// detector and tentacle components. Start reads all of these fields, and prints must hold at
    /// least one entry here. A spatialBlend of 0 makes the music 2D, so its volume does not depend
    /// on the listener's position.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        UnityEngine.AudioSource musicSource = this.gameObject.AddComponent<UnityEngine.AudioSource>();
        this.bathroomMusic = musicSource;
        musicSource.clip = this.bathroomMusicClip;
        this.bathroomMusic.spatialBlend = 0f;
        this.playerNearBathDetector = this.bathDetector.GetComponentInChildren<PlayerDetectorCollider>();
        this.tentacleAnimator = this.tentacle.GetComponent<UnityEngine.Animator>();
        this.tentacleBlood = this.tentacle.GetComponent<BathBloodTentacles>();
        UnityEngine.AudioSource mirrorSource = this.mirrorGlass.AddComponent<UnityEngine.AudioSource>();
        this.mirrorSound = mirrorSource;
        mirrorSource.clip = this.mirrorSoundClip;
        UnityEngine.AudioSource printsSource = this.prints[0].gameObject.AddComponent<UnityEngine.AudioSource>();
        this.printsSound = printsSource;
        printsSource.clip = this.printSoundClip;
        UnityEngine.AudioSource doorSource = this.door.gameObject.AddComponent<UnityEngine.AudioSource>();
        this.doorCreepSound = doorSource;
        doorSource.clip = this.doorCreepSoundClip;
        UnityEngine.AudioSource tapSource = this.tapBathUsableObject.gameObject.AddComponent<UnityEngine.AudioSource>();
        this.tapSound = tapSource;
        tapSource.clip = this.tapSoundClip;
    }
    
    /// <summary>
    /// Routes every created source to the sfx mixer group and forces normal materials and lights.
    /// The tentacle stays unusable until ScreenPlot enables it. While the tentacles are alive, the
    /// tap and blood bath are locked until the sequence or the cabinet unlocks them.
    /// </summary>
    public override void Start()
    {
        base.Start();
        this.bathroomMusic.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        this.mirrorSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        this.printsSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        this.doorCreepSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        this.tapSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
        this.startTime = UnityEngine.Time.time;
        this.SetNormalModeLights();
        this.ChangeToNormalRoomMaterial();
        this.tentacleUsableObject.Deactivated = true;
        this.tentacleUsableObject.CanBeUsed = false;
        if (!this.tapBathUsableObject.Deactivated)
        {
            this.tapBathUsableObject.CanBeUsed = false;
            this.bloodBathUsableObject.CanBeUsed = false;
        }
        // Checks the whole inventory (HasPlayerItem), not just the selected item. Just having the
        // pump while near the bath stops the attack.
        this.playerNearBathDetector.AddActionForPlayerEntersOrStays(delegate
        {
            this.isPlayerNearBath = true;
            if (Player.Instance.HasPlayerItem(ItemCode.WCPump))
            {
                this.tentacleBlood.attack = false;
                this.tentacleAnimator.SetBool("Attack", false);
            }
        });
        // Leaving the bath area restarts the attack only while the tentacles are still alive.
        this.playerNearBathDetector.AddActionForPlayerExit(delegate
        {
            this.isPlayerNearBath = false;
            if (!this.tapBathUsableObject.Deactivated)
            {
                this.tentacleBlood.attack = true;
                this.tentacleAnimator.SetBool("Attack", true);
            }
        });
    }
    
    public override void Update()
    {
        base.Update();
    }
    
    /// <summary>
    /// Keeps the medicine model hidden after a reload if it was already picked up.
    /// </summary>
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
        if (this.medicineUsableObject.Deactivated)
        {
            this.medicineItem.SetActive(false);
        }
    }
    
    /// <summary>
    /// Every interaction pauses the tentacle attack. Two seconds later only the blood attack flag
    /// comes back, and only while the tentacles live. The animator's Attack bool stays false until
    /// the detector exit callback sets it again.
    /// </summary>
    public override void InspectOrUseObject(UnityEngine.GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);
        this.tentacleBlood.attack = false;
        this.tentacleAnimator.SetBool("Attack", false);
        JacobGames.SuperInvoke.SuperInvoke.Run(delegate
        {
            if (!this.tapBathUsableObject.Deactivated)
            {
                this.tentacleBlood.attack = true;
            }
        }, 2f);
        // The cabinet never opens from direct use; opening happens in CabinetDoorDestroyed.
        // Holding the crowbar picks a different line. The door shakes half a second later in
        // either case.
        if (selectedObject == this.cabinetUsableObject.gameObject)
        {
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Crowbar))
            {
                this.PlayNarration("ICantOpenIt");
            }
            else
            {
                this.PlayNarration("ThisDoorIsStuck", this.cabinetUsableObject.UseDelay(0f));
            }
            JacobGames.SuperInvoke.SuperInvoke.Run(delegate
            {
                this.ShakeCabinetDoor();
            }, 0.5f);
        }
        else if (selectedObject == this.tapBathUsableObject.gameObject)
        {
            // Using the pump consumes it and marks the tentacles dead at once, which also locks
            // the cabinet. ApplyWireOnBath then delays the kill effects.
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.WCPump))
            {
                Player.Instance.Inventory.RemoveSelectedItem();
                this.tapBathUsableObject.Deactivated = true;
                this.cabinetUsableObject.Deactivated = true;
                this.StartCoroutine(this.ApplyWireOnBath());
            }
            else
            {
                // The first inspection without the pump starts the scripted sequence. After that,
                // only the narration plays.
                this.PlayNarration("TheDrainIsClogged", this.tapBathUsableObject.UseDelay(0f));
                if (!this.plotStarted)
                {
                    this.StartCoroutine(this.ScreenPlot());
                }
            }
        }
        else if (selectedObject == this.bloodBathUsableObject.gameObject)
        {
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.PenWithoutBlood))
            {
                // The pen is swapped only after the bath's use delay, so the exchange matches the
                // use action.
                JacobGames.SuperInvoke.SuperInvoke.Run(delegate
                {
                    Player.Instance.FoundNewInventoryItem(ItemCode.PenWithBlood);
                    Player.Instance.Inventory.RemoveSelectedItem();
                }, this.bloodBathUsableObject.UseDelay(0f));
            }
            else
            {
                this.PlayNarration("BloodBath");
            }
        }
        else if (selectedObject == this.tentacleUsableObject.gameObject)
        {
            this.PlayNarration("ICantHitIt");
        }
        else if (selectedObject == this.medicineUsableObject.gameObject)
        {
            // Deactivated is set right away, because ApplyStateAfterLoadedItems uses it to hide
            // the item on reload.
            this.medicineUsableObject.Deactivated = true;
            JacobGames.SuperInvoke.SuperInvoke.Run(delegate
            {
                this.medicineItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.Medicine);
            }, this.medicineUsableObject.UseDelay(0f));
        }
        else if (selectedObject == this.mirrorPortalUsable.gameObject)
        {
            // There are three cases: the portal is already open, the portal can be opened now, or
            // the mirror is only described.
            if (this.isPortalActive)
            {
                this.mirrorPortalUsable.CanBeUsed = false;
                JacobGames.SuperInvoke.SuperInvoke.Run(delegate
                {
                    this.MirrorWorld4SceneChange();
                }, this.mirrorPortalUsable.UseDelay(0f));
            }
            else if (this.tapBathUsableObject.Deactivated && Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror) || Player.Instance.IsDemonMode)
            {
                // Reached in demon mode, or when the tentacles are dead and EmpoweredMirror is
                // selected; && binds tighter than ||. Use is blocked so the sequence cannot be
                // started twice.
                this.ActivatePortal();
                this.mirrorPortalUsable.CanBeUsed = false;
                JacobGames.SuperInvoke.SuperInvoke.Run(delegate
                {
                    // The mirror is taken out of the hand only if it was the held item; entering
                    // through demon mode leaves the hand as it is.
                    if (Player.Instance.ItemInHand == ItemCode.EmpoweredMirror)
                    {
                        Player.Instance.UseNoneInHand();
                        Player.Instance.SetHandObjects();
                    }
                    this.MirrorWorld4SceneChange();
                }, this.mirrorPortalUsable.UseDelay(0.5f));
            }
            else
            {
                this.PlayNarration("SoManyMirrors");
            }
        }
    }
    
    /// <summary>
    /// Waits one second, then polls every frame until the player's use animation ends, so the drain
    /// effects start after it.
    /// </summary>
    private System.Collections.IEnumerator ApplyWireOnBath()
    {
        UnityEngine.Debug.Log("Applying ToiletPump on bath");
        yield return new UnityEngine.WaitForSeconds(1f);
        while (Player.Instance.IsUsingAnimIsRunning)
        {
            yield return  null;
        }
        this.KillTentacles();
        UnityEngine.Debug.Log("Finished applying ToiletPump on bath");
    }
    
    /// <summary>
    /// Writes the spawn position and yaw into the static helper before navigating, so the target
    /// scene can place the player.
    /// </summary>
    private void MirrorWorld4SceneChange()
    {
        PersistentStateHelper.TargetScenePlayerStartPosition = new UnityEngine.Vector3(31.75f, 3.22f, 10.73f);
        PersistentStateHelper.TargetScenePlayerStartYRotation = 196f;
        Player.Instance.NavigateToScene("Map_MirrorWorld04");
    }
    
    /// <summary>
    /// The three rotations are all started in this one call, with no waiting in between. Each
    /// shakes the cabinet door around Y toward its own angle.
    /// </summary>
    public void ShakeCabinetDoor()
    {
        Player.Instance.PlayUseSoundFX(MusicManager.Instance.lockedDoor);
        LeanTween.rotateY(this.cabinetDoor, 87f, 0.4f).setEaseShake();
        Player.Instance.PlayUseSoundFX(MusicManager.Instance.lockedDoor);
        LeanTween.rotateY(this.cabinetDoor, 84f, 0.6f).setEaseShake();
        LeanTween.rotateY(this.cabinetDoor, 90f, 0.5f).setEaseShake();
    }
    
    /// <summary>
    /// Only the tentacle state is added to the base state. The key must match the one LoadState
    /// reads.
    /// </summary>
    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        this.currentState.Add("TentaclesDead", this.tapBathUsableObject.Deactivated);
        GameState.SaveState(this.ObjectID, this.currentState);
    }
    
    /// <summary>
    /// Rebuilds the "tentacles dead" end state without animation. It applies TentaclesDeadState,
    /// snaps the blood to the values KillTentacles tweens toward, locks the cabinet and disables
    /// the bath detector so its callbacks stop. The first four prints become opaque dark red, since
    /// the three-argument Color has alpha 1, and the fifth becomes white. prints must hold at least
    /// five entries.
    /// </summary>
    public override void LoadState()
    {
        base.LoadState();
        if (this.savedState != null)
        {
            this.tapBathUsableObject.Deactivated = (bool)this.savedState["TentaclesDead"];
            if (this.tapBathUsableObject.Deactivated)
            {
                this.TentaclesDeadState();
                UnityEngine.Transform transform = this.bloodInBath.transform;
                UnityEngine.Vector3 position = this.bloodInBath.transform.position;
                float x = position.x;
                UnityEngine.Vector3 currentPosition = this.bloodInBath.transform.position;
                transform.position = new UnityEngine.Vector3(x, -2.15f, currentPosition.z);
                this.bloodInBath.transform.localScale = new UnityEngine.Vector3(93.6f, 259.3f, 331.1f);
                this.cabinetUsableObject.Deactivated = true;
                this.playerNearBathDetector.enabled = false;
                this.prints[0].color = new UnityEngine.Color(0.25f, 0.03f, 0.03f);
                this.prints[1].color = new UnityEngine.Color(0.25f, 0.03f, 0.03f);
                this.prints[2].color = new UnityEngine.Color(0.25f, 0.03f, 0.03f);
                this.prints[3].color = new UnityEngine.Color(0.25f, 0.03f, 0.03f);
                this.prints[4].color = new UnityEngine.Color(1f, 1f, 1f);
            }
        }
    }
    
    /// <summary>
    /// Selecting the pump while close to a usable tap uses it at once, with no click. Any other
    /// case falls back to the base behaviour.
    /// </summary>
    public override void PlayerSelectedItemChanged()
    {
        if (this.tapBathUsableObject.CanBeUsed && Player.Instance.IsSelectedItemCodeEquals(ItemCode.WCPump) && this.tapBathUsableObject.IsPlayerCloseToUse())
        {
            this.InspectOrUseObject(this.tapBathUsableObject.gameObject);
        }
        else
        {
            base.PlayerSelectedItemChanged();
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
    /// LeanTween.reset and cancelAll stop every running tween in the scene, including the rising
    /// blood from ScreenPlot, before the drain tweens start. The camera returns to the default view
    /// three seconds later.
    /// </summary>
    public void KillTentacles()
    {
        this.TentaclesDeadState();
        this.tapSound.clip = this.glogSoundClip;
        this.tapSound.PlayDelayed(0.5f);
        this.PlayNarration("DownWithYouToTheDrain", 1.5f);
        LeanTween.reset();
        LeanTween.cancelAll();
        LeanTween.moveY(this.bloodInBath, -2.15f, 2f);
        LeanTween.scale(this.bloodInBath, new UnityEngine.Vector3(93.6f, 259.3f, 331.1f), 1.5f);
        JacobGames.SuperInvoke.SuperInvoke.Run(delegate
        {
            this.cameraPosDefault.SwitchToNextCamView();
        }, 3f);
    }
    
    /// <summary>
    /// Shared by KillTentacles and LoadState. It re-enables scene changes and makes the blood bath
    /// usable. The music swap and door opening wait one second.
    /// </summary>
    private void TentaclesDeadState()
    {
        this.tentacleBlood.attack = false;
        this.tentacleUsableObject.Deactivated = true;
        this.ChangeToNormalRoomMaterial();
        this.SetNormalModeLights();
        this.EnableCamViewColliders();
        Player.Instance.IsSceneChangeDisabled = false;
        this.tentacleAnimator.SetTrigger("Die");
        this.tapBathUsableObject.Deactivated = true;
        this.bloodBathUsableObject.CanBeUsed = true;
        JacobGames.SuperInvoke.SuperInvoke.Run(delegate
        {
            MusicManager.Instance.FadeOutAndStopCombatThemeMusic();
            this.bathroomMusic.Stop();
            MusicManager.Instance.PlayInGameBgMusic();
            this.door.Open();
        }, 1f);
    }
    
    /// <summary>
    /// Turns off the glass emission and fades both glass renderers to transparent. The active flag
    /// is set only after one second.
    /// </summary>
    private void ActivatePortal()
    {
        this.RemoveEmission(this.mirrorGlassPortal, 0.75f, 0f);
        this.MakeTransparent(this.mirrorGlassPortal, 1.5f, 0f);
        this.MakeTransparent(this.mirrorRenderingGlass, 1f, 0f);
        JacobGames.SuperInvoke.SuperInvoke.Run(delegate
        {
            this.isPortalActive = true;
        }, 1f);
    }
    
    /// <summary>
    /// Reverses ActivatePortal by fading the glass back to opaque. The flag is cleared one second
    /// later.
    /// </summary>
    private void DeActivatePortal()
    {
        this.RemoveEmission(this.mirrorGlassPortal, 0.75f, 0f);
        this.MakeOpaque(this.mirrorGlassPortal, 1.5f, 0f);
        this.MakeOpaque(this.mirrorRenderingGlass, 1f, 0f);
        JacobGames.SuperInvoke.SuperInvoke.Run(delegate
        {
            this.isPortalActive = false;
        }, 1f);
    }
    
    /// <summary>
    /// Shows the use cursor only on the mirror, and only when EmpoweredMirror is selected or in
    /// demon mode. Unlike InspectOrUseObject, it does not require the tentacles to be dead.
    /// </summary>
    public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {
        if (usableObject == this.mirrorPortalUsable)
        {
            return Player.Instance.IsSelectedItemCodeEquals(ItemCode.EmpoweredMirror) || Player.Instance.IsDemonMode;
        }
        return false;
    }
    
    /// <summary>
    /// t is computed once, so all five prints get the same alpha. One print appears per second,
    /// each with the print sound.
    /// </summary>
    private System.Collections.IEnumerator FadePrints()
    {
        yield return new UnityEngine.WaitForSeconds(1f);
        // For example, if the sequence starts ten seconds after Start, FadePrints reaches this
        // line about twenty seconds after Start. t is then 20 / 8 = 2.5, which SmoothStep clamps,
        // so every print is fully opaque.
        float t = (UnityEngine.Time.time - this.startTime) / this.duration;
        this.printsSound.Play();
        this.prints[0].color = new UnityEngine.Color(0.25f, 0.03f, 0.03f, UnityEngine.Mathf.SmoothStep(this.minimum, this.maximum, t));
        yield return new UnityEngine.WaitForSeconds(1f);
        this.prints[1].color = new UnityEngine.Color(0.25f, 0.03f, 0.03f, UnityEngine.Mathf.SmoothStep(this.minimum, this.maximum, t));
        this.printsSound.Play();
        yield return new UnityEngine.WaitForSeconds(1f);
        this.prints[2].color = new UnityEngine.Color(0.25f, 0.03f, 0.03f, UnityEngine.Mathf.SmoothStep(this.minimum, this.maximum, t));
        this.printsSound.Play();
        yield return new UnityEngine.WaitForSeconds(1f);
        this.prints[3].color = new UnityEngine.Color(0.25f, 0.03f, 0.03f, UnityEngine.Mathf.SmoothStep(this.minimum, this.maximum, t));
        this.printsSound.Play();
        yield return new UnityEngine.WaitForSeconds(1f);
        this.prints[4].color = new UnityEngine.Color(0.25f, 0.03f, 0.03f, UnityEngine.Mathf.SmoothStep(this.minimum, this.maximum, t));
        this.printsSound.Play();
        yield return null;
    }
    
    /// <summary>
    /// Locks user control and scene changes, then waits for the tap narration to finish. From then
    /// on control returns after 1 + 2 + 0.4 + 2.3 + 2 + 3 + 1 + 3 = 14.7 seconds with the default
    /// delay.
    /// </summary>
    private System.Collections.IEnumerator ScreenPlot()
    {
        MusicManager.Instance.FadeOutAndStopMusic();
        this.plotStarted = true;
        Player.Instance.IsSceneChangeDisabled = true;
        GameManager.Instance.DisableUserControl();
        this.DisableCamViewColliders();
        while (this.IsNarrationPlaying())
        {
            yield return  null;
        }
        yield return new UnityEngine.WaitForSeconds(1f);
        this.DisableCamViewColliders();
        this.cameraPathCutScene.SetActive(true);
        this.doorCreepSound.PlayDelayed(0.1f);
        this.door.CloseHard(0.69f);
        yield return new UnityEngine.WaitForSeconds(this.scenePlotStartDelay);
        this.tapSound.Play();
        yield return new UnityEngine.WaitForSeconds(0.4f);
        // The blood rises to -1.5 and grows. KillTentacles and LoadState later return it to -2.15
        // and its smaller scale.
        LeanTween.moveY(this.bloodInBath, -1.5f, 4f);
        LeanTween.scale(this.bloodInBath, new UnityEngine.Vector3(105.8f, 293.1f, 374.3f), 2f);
        yield return new UnityEngine.WaitForSeconds(2.3f);
        // Started without waiting, so the prints appear while the sequence goes on.
        this.StartCoroutine(this.FadePrints());
        yield return new UnityEngine.WaitForSeconds(2f);
        this.mirrorSound.Play();
        yield return new UnityEngine.WaitForSeconds(3f);
        this.mirrorGlass.SetActive(true);
        this.mirrorGlassMeshRenderer.enabled = true;
        LeanTween.moveZ(this.mirrorGlass, -4.41f, 0.5f);
        yield return new UnityEngine.WaitForSeconds(1f);
        // The room switches to the bloody material and lights at the same moment the tentacle
        // grows.
        this.ChangeToBloodyRoomMaterial();
        this.SetBloodyModeLights();
        this.bathroomMusic.Play();
        this.tentacleAnimator.SetTrigger("Grow");
        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(true, true, 0.4f, 3f);
        }
        yield return new UnityEngine.WaitForSeconds(3f);
        MusicManager.Instance.PlayEnemyArrivedEffect();
        // The fight begins: the tentacle becomes usable, the attack camera is forced on and the
        // tap is unlocked. The bath detector is turned on so its callbacks can change the attack
        // state.
        GameManager.Instance.EnableUserControl();
        this.tentacleUsableObject.Deactivated = false;
        this.tentacleUsableObject.CanBeUsed = true;
        this.cameraPosAttack.gameObject.SetActive(true);
        this.cameraPosDefault.gameObject.SetActive(false);
        this.cameraPosAttack.ForcedActivation();
        this.tapBathUsableObject.CanBeUsed = true;
        this.bathDetector.SetActive(true);
        this.tentacleBlood.attack = true;
    }
    
    /// <summary>
    /// The CanBeUsed guard lets this run only once. The pump is handed over after the use delay,
    /// and only if the tentacles are still alive.
    /// </summary>
    public void CabinetDoorDestroyed()
    {
        if (this.cabinetUsableObject.CanBeUsed)
        {
            this.cabinetUsableObject.CanBeUsed = false;
            this.cabinetDoorR.Open();
            this.cabinetDoorL.Open();
            if (Player.Instance.GetControllerVibration.enabled)
            {
                Player.Instance.GetControllerVibration.DoVibration(true, false, 0.25f, 1f);
            }
            JacobGames.SuperInvoke.SuperInvoke.Run(delegate
            {
                if (!this.tapBathUsableObject.Deactivated)
                {
                    Player.Instance.FoundNewInventoryItem(ItemCode.WCPump, 0);
                    this.tapBathUsableObject.CanBeUsed = true;
                }
            }, this.cabinetUsableObject.UseDelay(0f));
        }
    }
    
    /// <summary>
    /// Renderer.materials returns a copy, so the array is edited and then assigned back. Only slot
    /// 0 changes. The mirror glass renderer is hidden here, and ScreenPlot enables it again.
    /// </summary>
    private void ChangeToNormalRoomMaterial()
    {
        UnityEngine.Material[] materials = this.roomRenderer.materials;
        materials[0] = this.normalMat;
        this.roomRenderer.materials = materials;
        this.mirrorGlassMeshRenderer.enabled = false;
    }
    
    /// <summary>
    /// Changes only material slot 0 and leaves the mirror glass alone; ScreenPlot enables the glass
    /// separately.
    /// </summary>
    private void ChangeToBloodyRoomMaterial()
    {
        UnityEngine.Material[] materials = this.roomRenderer.materials;
        materials[0] = this.bloodyMat;
        this.roomRenderer.materials = materials;
    }
    
    /// <summary>
    /// Exactly one of the two light groups is active after this call or SetBloodyModeLights.
    /// </summary>
    private void SetNormalModeLights()
    {
        this.bloodyModeLights.SetActive(false);
        this.normalModeLights.SetActive(true);
    }
    
    private void SetBloodyModeLights()
    {
        this.bloodyModeLights.SetActive(true);
        this.normalModeLights.SetActive(false);
    }
}
