/*
 * Runs the player character as a single object that persists across scene loads. Awake claims the
 * static instance, fetches sibling components and adds the character's audio sources. Start binds
 * clips and mixer groups to those sources once MusicManager can supply them. Each frame, Update
 * sends input down one of two paths by game mode. With mouse input it drives the NavMeshAgent;
 * with controller input it moves the CharacterController directly. It then updates the animator
 * and agent speed, counts down demon mode and may start a flashback. LateUpdate, with controller
 * input, moves the player back to its last valid position after an invalid move.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI; 
using TMPro;
using BeautifulDissolves;
using Rewired;

public partial class Player : ObjectBase
{
	/// <summary>
	/// Set by the first Player to run Awake, which keeps its object across scene loads. Cleared
	/// when a new game has started, so Instance returns null until another Player claims it.
	/// </summary>
	private static Player instance;

	[Header("Hand items")]
	public GameObject torchObject;
	public GameObject rifleObject;
	public GameObject crossbowObject;
	public GameObject crossbowEmptyObject;
	public GameObject crossbowLoadedObject;
	public GameObject crossbowArrowPrefab;
	public GameObject pistolObject;
	public ParticleSystem rifleFireEffect;
	public ParticleSystem pistolFireEffect;
	public GameObject torchFireObject;
	public GameObject crowbarObject;
	public GameObject macheteObject;
	public GameObject mirrorObject;
	public GameObject medicineObject;
	public GameObject flaskObject;
	public GameObject alcoholBottleObject;
	public GameObject leftHandMirrorObject;
	public GameObject leftHandPowerUpEmpoweredMirror;
	public GameObject oilLampObject;
	public GameObject coin;

	[Header("Helpers, Misc, Effects")]
	public ParticleSystem hitBloodEffect;
	public GameObject crossInChest;
	public GameObject pushHelper1;
	public GameObject pushHelper2;
	public Transform aimingHelper;
	public GameObject tentacleObject;
	public SIG_GlowMask_For_Renderer leftEyeGlowRenderer;
	public MeshRenderer leftEyeRenderer;
	public SIG_GlowMask_For_Renderer rightEyeGlowRenderer;
	public MeshRenderer rightEyeRenderer;
	public SIG_GlowMask_For_Renderer crossGlowRenderer;
	public MeshRenderer crossRenderer;
	public GameObject tentacleParticleEffect;
	public GameObject defenceEffectObject;
	public GameObject regenerationEffect;
	public GameObject crowbarHurtingCollider;
	public GameObject torchHurtingCollider;
	public GameObject macheteHurtingCollider;
	public GameObject bareHandHurtingCollider;
	public GameObject padreMesh;
	public Material padreDefaultMaterial;
	public Material inquisitionMaterial;
	public GameObject InquisitionHat;
	public ParticleSystem skinChangeEffect;
	public GameObject deathDissolveEffect;
	public Dissolve padreMeshDissolve;

	[Header("IK target helpers")]
	public Transform LeftHandForIKTarget;
	public Transform RightHandForIKTarget;
	public Transform TorsoForIKTarget;

	[Header("Inventory UI")]
	public GameObject inventoryUIRoot;
	public GameObject inventoryPopupUIRoot;
	public GameObject inventoryUICanvas;
	public GameObject readingCanvas;
	public GameObject normalReadingPanel;
	public GameObject bibleReadingPanel;
	public TextMeshProUGUI readingPanelTextUI;
	public TextMeshProUGUI biblePanelTextUI;
	public Button pageForwardBtn;
	public Button pageBackBtn;
	public GameObject readingCanvasControllerCloseBtnIcon;
	public GameObject readingCanvasControllerCloseInfoLabel;
	public GameObject readingCanvasCloseBtn;
	public GameObject bibleReadingCanvasCloseBtn;

	[Header("Controller Aiming")]
	public RangeHelper pistolRangeHelper;
	public GameObject pistolAimingProjector;
	public RangeHelper rifleRangeHelper;
	public GameObject rifleAimingProjector;
	public RangeHelper crossbowRangeHelper;
	public GameObject crossbowAimingProjector;

	/// <summary>
	/// Added to this object in Awake but given their clips only in Start, so clip is still null on
	/// all of these between the two calls.
	/// </summary>
	private AudioSource walkOnWoodSound1, walkOnGravelSound1, walkOnSandSound1, currentWalkingSound;
	private AudioSource pistolFireSound, rifleFireSound, crossbowFireSound;
	private AudioSource hitSound1, hitSound2, hitSound3, hitSound4, dieSound1;
	private AudioSource hitSound1DemonPadre, hitSound2DemonPadre, hitSound3DemonPadre, hitSound4DemonPadre, dieSound1DemonPadre;
	private AudioSource inventoryOpenSound;
	/// <summary>
	/// Built in Start from the four hit sources, indices 0 to 3. The demon array below is built the
	/// same way.
	/// </summary>
	private AudioSource[] hitSounds;
	private AudioSource[] hitSoundsDemonPadre;
	private AudioSource pushingFurniture, padreSound, padreSound2, useSoundFX, non3dCustomSoundFX;
	private AudioSource footStepsOnConcrete, currentPlayingHitSound;
	private AudioSource crowbarSwingSound;
	private AudioSource crowbarHitSound;
	private AudioSource heartbeat, demonPadreSound, demonSwitchingBackSound, defenseAudio, demonFlashbackBellsAudio, demonFlashbackLaughAudio, angelTearsAudio;

	private Animator animator;
	private NavMeshAgent agent;
	private Animator tentacleAnimator;
	private Inventory inventory;
	private CharacterController characterController;
	private Rewired.Player playerControllerInput;
	private ControllerVibration controllerVibration;

	/// <summary>
	/// The point the user asked to move to. Update compares it with agent.destination, which can
	/// differ from it, to decide whether to turn toward the click.
	/// </summary>
	private Vector3 moveTargetPoint;
	private Vector3 throwTargetPoint;
	private bool turningInPlace;
	private bool isMovementDisabled;
	/// <summary>
	/// itemInUse starts as ItemCode.None in Awake and is exposed read-only as ItemInHand.
	/// </summary>
	private ItemCode itemInUse, prevItemInUse;
	private GameObject selectedEnemy;
	private bool isMeleeAttacking;
	private bool shouldAgentStartMoving;
	private bool isPreparingForPushing;
	private bool isPreparingForUsing;
	private bool isPreparingForSceneChanging;
	private SceneBase scene;
	private bool agentStopped;
	private bool doubleClicked;
	/// <summary>
	/// Times are in seconds. The negative starting values put the last click, defence and hit far
	/// in the past. With DefenseRechargeTime of 12, a lastDefenceTime of -100 gives at least 100 s
	/// since the last defence at startup.
	/// </summary>
	private float doubleClickTime = 0.7f;
	private float lastClickTime = -10, lastUsingTime;
	private float maxDistanceToSelectMovement;
	private float agentTargetSpeed = 1;
	private float lastDefenceTime = -100;
	private bool isAiming;
	private float aimingSuccessTimer;

	private bool shootInitiated;

	/// <summary>
	/// Tuning for each weapon: a damage cap and two aiming durations in seconds. The pistol uses 50
	/// damage, 0.5 s and 2 s; the rifle uses 100, 0.5 s and 3 s; the crossbow uses 100, 0.5 s and
	/// 3.5 s.
	/// </summary>
	private int pistolMaxDamage = 50;
	private float pistolMinAimingTimeForCertainHit = 0.5f;
	private float pistolAimingTimeForMaxHit = 2;

	private int rifleMaxDamage = 100;
	private float rifleMinAimingTimeForCertainHit = 0.5f;
	private float rifleAimingTimeForMaxHit = 3;

	private int crossbowMaxDamage = 100;
	private float crossbowMinAimingTimeForCertainHit = 0.5f;
	private float crossbowAimingTimeForMaxHit = 3.5f;

	/// <summary>
	/// Created empty in every Awake that gets past the new-game check.
	/// </summary>
	private Dictionary<string, object> persistentMemory;
	private float lastKillEventPhrasePlayTime = 0;
	private ItemCode readingItemCode;
	private int readingCurrentPage;
	private bool doMeleeAttackImmediately;

	/// <summary>
	/// The five base members take the values 0 to 4: BareHandsType 0, CrowbarType 1,
	/// ToperAttackType 2, TrustType 3, SwipeType 4. Each alias equals one of them, for example
	/// SwingVerticalLow == CrowbarType == 1. A switch therefore cannot list an alias and its base
	/// value as separate cases, and ToString may print either name.
	/// </summary>
	private enum MeleeAttackAnimType
	{
		BareHandsType,
		CrowbarType,
		ToperAttackType,
		TrustType,
		SwipeType,
		// The names the attack code uses, on the values the animator knows.
		SwingVerticalHigh = ToperAttackType,
		SwingVerticalLow = CrowbarType,
		SwingHorizontal = SwipeType,
		QuickVerticalHigh = TrustType
	}
	private MeleeAttackAnimType currentMeleeAttackType;

	/// <summary>
	/// Handles to coroutines this component starts, held in fields so they stay reachable after
	/// start.
	/// </summary>
	private Coroutine startMoveCoroutine;
	private Coroutine turningToCoroutine;
	private Coroutine useWhenCanCoroutine;
	private Coroutine enemyDetectedPhraseCoroutine;

	public bool IsAimingOnEnemy { get; private set; } = false;
	public bool IsWalkOnStairs { get; private set; } = false;
	public bool IsClimbingOnLadder { get; private set; } = false;
	public bool IsPreparingToAdjustPosition { get; set; } = false;
	public bool IsAiming => isAiming;
	public float AimingSuccessTimer => aimingSuccessTimer;
	public Inventory Inventory => inventory;
	/// <summary>
	/// Set to 100 in Awake and not clamped here. Any value of 0 or below makes IsAlive false, which
	/// stops all in-game input in Update.
	/// </summary>
	public int Health { get; set; }
	public bool IsAlive => Health > 0;
	public ItemCode ItemInHand => itemInUse;
	/// <summary>
	/// Null before the first Player wakes and after a new game clears it. Callers should check for
	/// null.
	/// </summary>
	public static Player Instance => instance;
	public GameObject SelectedEnemy => selectedEnemy;
	public bool IsDemonMode { get; private set; } = false;
	public bool IsBeingDamaged { get; set; }
	public bool IsSceneChangeDisabled { get; set; }
	public SceneBase GetCurrentScene => scene;
	public bool IsMovementBlockingAnimIsRunning { get; set; } = false;
	public bool IsWalkStoppingAnimIsRunning { get; set; } = false;
	public bool IsUsingAnimIsRunning { get; set; } = false;

	public bool IsLastWeaponForEnemyHitMelee { get; set; } = false;
	public bool IsInIdle { get; set; } = false;
	public bool IsInNormalIdleLayer { get; set; } = false;
	public bool IsDefenseActive { get; private set; } = false;
	public bool IsFlashbacking { get; private set; } = false;
	public bool IsRunningDisabled { get; set; }
	public bool IsEquippingWeapon { get; set; } = false;
	public bool IsStateLoaded { get; private set; } = false;
	public bool IsDefenseDisabled { get; set; }
	public ControllerVibration GetControllerVibration => controllerVibration;
	public bool IsMeleeAttackInitiated { get; private set; } = false;
	public float MeleeAttackStrenghtTime { get; private set; } = 0;
	public float LastDefenseTime => lastDefenceTime;
	public bool PlayerGotQuickHitsInARow { get; private set; } = false;
	/// <summary>
	/// These read-only wrappers expose private state from this partial class: blocking, free
	/// camera, skin and movement mode.
	/// </summary>
	public bool IsBlockingState => isBlocking;
	public bool DEV_IsFreeCam => isFreeCam;
	public bool IsInquisitionSkinActive => isInquisitionSkinActive;
	public bool IsAimingToHead { get; set; }
	public bool IsDirectCharacterMovement => isDirectCharacterMovement;
	public bool IsPushing { get; set; } = false;

	/// <summary>
	/// Set elsewhere in this class. Update clears it on the frame it starts the turn toward
	/// moveTargetPoint.
	/// </summary>
	private bool shouldTurnToWhenCan;
	private bool switchingIsInProgress;
	private bool isClimbingDown;
	/// <summary>
	/// Grows by Time.deltaTime only while demon mode is active in InGame or Puzzle mode outside a
	/// mirror-world scene. Update compares it with Settings.MIN_DEMON_TIME and MAX_DEMON_TIME.
	/// </summary>
	private float demonTimeCounter;
	private int sceneChangesInDemonMode;
	private int sceneChangesSinceLastFlashback;
	private float lastHitTime = -100;
	private bool shouldChangeBackToNormal;
	private bool shouldDoFlashbacking;
	private int gotHitCount;
	private SkinnedMeshRenderer skinRenderer;
	private Coroutine flashbacking;
	private Coroutine redemption;

	private Vector3 currentAimingStartPos;
	private Vector2 lastFrameAimingOffset;
	private float inventoryCameraDefaultBrightness;
	private float inventoryPopupCameraDefaultBrightness;
	private Vector3 lastFramePos;
	private bool shouldCheckCurrentAndLastPos = false;
	private float lastEnemyDetectedPhraseTime;
	private Vector3 aimingLastHitPointOnEnemy;
	private Vector3 selectedEnemyLastPosition;
    /// <summary>
    /// Written and read elsewhere in this class; IsBlockingState returns isBlocking.
    /// </summary>
    private bool isBlocking;
    private Vector3 blockingModeLastMousePos;
	/// <summary>
	/// Reset to false at the end of every direct-control pass in Update, so a true value lasts at
	/// most until that point in the next pass.
	/// </summary>
	private bool disableDirectCharacterUsingForTheCurrentFrame;
	/// <summary>
	/// Public constants, so other classes can read the defence recharge and melee initiation limits
	/// without an instance.
	/// </summary>
	public const float DefenseRechargeTime = 12f;
	public const float MeleeAttackInitTimeMax = 1f;

	private Vector3 lastCamPosBeforeFreeCam;
	private Quaternion lastCamRotBeforeFreeCam;
	private bool isFreeCam;
    public GameObject moveTargetIndicator;
    public GameObject selectedTargetIndicator;
	private bool isInDevMode;
	private float devModeButtonPressTimer;
	private bool isInquisitionSkinActive;
	private bool isDirectCharacterMovement;
	private float directMovementSpeed;

	/// <summary>
	/// When a new game has started, Awake clears the singleton, destroys this object and returns
	/// before any other setup. Otherwise the first Player becomes the persistent instance, and a
	/// different existing instance marks this object for destruction.
	/// </summary>
	public override void Awake()
	{
		Debug.Log("Player.Awake started");
		if (GameState.IsNewGameStarted)
		{
			Debug.Log("Player instance needs to be deleted, due to NewGameStarted");
			instance = null;
			Destroy(gameObject);
			Debug.Log("Player.Awake finished");
			return;
		}

		if (instance == null)
		{
			// Keeps this GameObject through scene loads; Unity applies this to root objects.
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
		else if (instance != this)
		{
			Debug.Log("Player instance needs to be deleted");
			Destroy(gameObject);
		}

		base.Awake();

		// Each of these components must be on this object, or on padreMesh and tentacleObject.
		// Later frames use them without null checks.
		animator = GetComponent<Animator>();
		agent = GetComponent<NavMeshAgent>();
		tentacleAnimator = tentacleObject.GetComponent<Animator>();
		inventory = GetComponent<Inventory>();
		skinRenderer = padreMesh.GetComponent<SkinnedMeshRenderer>();
		characterController = GetComponent<CharacterController>();
		controllerVibration = GetComponent<ControllerVibration>();

		//Sound effects
		walkOnWoodSound1 = gameObject.AddComponent<AudioSource>();
		walkOnGravelSound1 = gameObject.AddComponent<AudioSource>();
		walkOnSandSound1 = gameObject.AddComponent<AudioSource>();
		pistolFireSound = gameObject.AddComponent<AudioSource>();
		rifleFireSound = gameObject.AddComponent<AudioSource>();
		crossbowFireSound = gameObject.AddComponent<AudioSource>();
		hitSound1 = gameObject.AddComponent<AudioSource>();
		hitSound2 = gameObject.AddComponent<AudioSource>();
		hitSound3 = gameObject.AddComponent<AudioSource>();
		hitSound4 = gameObject.AddComponent<AudioSource>();
		dieSound1 = gameObject.AddComponent<AudioSource>();
		hitSound1DemonPadre = gameObject.AddComponent<AudioSource>();
		hitSound2DemonPadre = gameObject.AddComponent<AudioSource>();
		hitSound3DemonPadre = gameObject.AddComponent<AudioSource>();
		hitSound4DemonPadre = gameObject.AddComponent<AudioSource>();
		dieSound1DemonPadre = gameObject.AddComponent<AudioSource>();
		inventoryOpenSound = gameObject.AddComponent<AudioSource>();
		pushingFurniture = gameObject.AddComponent<AudioSource>();
		padreSound = gameObject.AddComponent<AudioSource>();
        padreSound2 = gameObject.AddComponent<AudioSource>();
        useSoundFX = gameObject.AddComponent<AudioSource>();
		non3dCustomSoundFX = gameObject.AddComponent<AudioSource>();
		crowbarHitSound = gameObject.AddComponent<AudioSource>();
		crowbarSwingSound = gameObject.AddComponent<AudioSource>();
		heartbeat = gameObject.AddComponent<AudioSource>();
		demonPadreSound = gameObject.AddComponent<AudioSource>();
		demonSwitchingBackSound = gameObject.AddComponent<AudioSource>();
		defenseAudio = gameObject.AddComponent<AudioSource>();
        demonFlashbackBellsAudio = gameObject.AddComponent<AudioSource>();
        demonFlashbackLaughAudio = gameObject.AddComponent<AudioSource>();
		angelTearsAudio = gameObject.AddComponent<AudioSource>();

		persistentMemory = new Dictionary<string, object>();
		Health = 100;
		itemInUse = ItemCode.None;

		// Must run before the Settings.Gamma and Settings.IsControllerInput reads below.
		Settings.Init();

		// The filter's original brightness is stored, then lowered by the gamma setting. For
		// example, a default of 1.0 with Gamma 0.2 becomes 0.8. Without the filter, the stored
		// default stays 0.
		var cameraFilter = inventoryUIRoot.GetComponent<CameraFilterPack_Colors_Brightness>();
		if (cameraFilter != null)
		{
			inventoryCameraDefaultBrightness = cameraFilter._Brightness;
			cameraFilter._Brightness -= Settings.Gamma;
		}

		cameraFilter = inventoryPopupUIRoot.GetComponent<CameraFilterPack_Colors_Brightness>();
		if (cameraFilter != null)
		{
            inventoryPopupCameraDefaultBrightness = cameraFilter._Brightness;
            cameraFilter._Brightness -= Settings.Gamma;
        }

		// The lambdas forward the reading panel's button clicks to the page-turning methods.
		pageForwardBtn.onClick.AddListener(() => { NextPage(); });
		pageBackBtn.onClick.AddListener(() => { PrevPage(); });
		// The movement mode is fixed here from the input setting. The CharacterController is
		// enabled only for direct movement, so mouse mode moves by NavMeshAgent alone.
		isDirectCharacterMovement = Settings.IsControllerInput;

		characterController.enabled = isDirectCharacterMovement;
		controllerVibration.enabled = Settings.IsControllerInput;
		Debug.Log("Player.Awake finished");
    }

    /// <summary>
    /// Reads MusicManager.Instance for every clip and mixer group, so MusicManager must exist by
    /// the time Start runs.
    /// </summary>
    public override void Start()
	{
		Debug.Log("Player.Start started");
		walkOnWoodSound1.clip = MusicManager.Instance.walkOnWoodSound1;
		walkOnWoodSound1.loop = true;
		walkOnWoodSound1.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		walkOnGravelSound1.clip = MusicManager.Instance.walkOnGravelSound1;
		walkOnGravelSound1.loop = true;
		walkOnGravelSound1.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		walkOnSandSound1.clip = MusicManager.Instance.walkOnSandSound1;
		walkOnSandSound1.loop = true;
		walkOnSandSound1.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		pistolFireSound.clip = MusicManager.Instance.pistolFireSound;
		pistolFireSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		rifleFireSound.clip = MusicManager.Instance.rifleFireSound;
		rifleFireSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		crossbowFireSound.clip = MusicManager.Instance.crossbowFireSound;
		crossbowFireSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		// padreHitSounds and demonPadreHitSounds each need at least four entries, or these index
		// reads throw.
		hitSound1.clip = MusicManager.Instance.padreHitSounds[0];
		hitSound1.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		hitSound2.clip = MusicManager.Instance.padreHitSounds[1];
		hitSound2.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		hitSound3.clip = MusicManager.Instance.padreHitSounds[2];
		hitSound3.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		hitSound4.clip = MusicManager.Instance.padreHitSounds[3];
		hitSound4.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		dieSound1.clip = MusicManager.Instance.padreDieSound;
		dieSound1.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		hitSounds = new AudioSource[4];
		hitSounds[0] = hitSound1;
		hitSounds[1] = hitSound2;
		hitSounds[2] = hitSound3;
		hitSounds[3] = hitSound4;

		hitSound1DemonPadre.clip = MusicManager.Instance.demonPadreHitSounds[0];
		hitSound1DemonPadre.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		hitSound2DemonPadre.clip = MusicManager.Instance.demonPadreHitSounds[1];
		hitSound2DemonPadre.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		hitSound3DemonPadre.clip = MusicManager.Instance.demonPadreHitSounds[2];
		hitSound3DemonPadre.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		hitSound4DemonPadre.clip = MusicManager.Instance.demonPadreHitSounds[3];
		hitSound4DemonPadre.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		dieSound1DemonPadre.clip = MusicManager.Instance.demonPadreDieSound;
		dieSound1DemonPadre.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		hitSoundsDemonPadre = new AudioSource[4];
		hitSoundsDemonPadre[0] = hitSound1DemonPadre;
		hitSoundsDemonPadre[1] = hitSound2DemonPadre;
		hitSoundsDemonPadre[2] = hitSound3DemonPadre;
		hitSoundsDemonPadre[3] = hitSound4DemonPadre;

		inventoryOpenSound.clip = MusicManager.Instance.inventoryOpenSound;
		inventoryOpenSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		pushingFurniture.clip = MusicManager.Instance.pushingFurnitureSound;
		pushingFurniture.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		// A spatialBlend of 0 makes a source fully 2D, so voice lines and these effects play at
		// the same volume wherever the player stands.
		padreSound.outputAudioMixerGroup = MusicManager.Instance.voiceoverAudioGroup;
		padreSound.spatialBlend = 0;

        padreSound2.outputAudioMixerGroup = MusicManager.Instance.voiceoverAudioGroup;
        padreSound2.spatialBlend = 0;

        useSoundFX.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		non3dCustomSoundFX.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
		non3dCustomSoundFX.spatialBlend = 0; ;

		crowbarHitSound.clip = MusicManager.Instance.crowbarHitSound;
		crowbarHitSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		crowbarSwingSound.clip = MusicManager.Instance.crowbarSwingSound;
		crowbarSwingSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		heartbeat.clip = MusicManager.Instance.heartbeat;
		heartbeat.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
		heartbeat.spatialBlend = 0;

		demonPadreSound.clip = MusicManager.Instance.demonPadreSound;
		demonPadreSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		demonSwitchingBackSound.clip = MusicManager.Instance.demonSwitchingBackSound;
		demonSwitchingBackSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		defenseAudio.clip = MusicManager.Instance.defenseSound;
		defenseAudio.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

        demonFlashbackBellsAudio.clip = MusicManager.Instance.demonFlashbackBellsSound;
        demonFlashbackBellsAudio.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

        demonFlashbackLaughAudio.clip = MusicManager.Instance.demonFlashbackLaughSound;
        demonFlashbackLaughAudio.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		angelTearsAudio.clip = MusicManager.Instance.angelTearsSound;
		angelTearsAudio.spatialBlend = 0;
		angelTearsAudio.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		VoicePhrases.PreLoad();

		SetHandObjects();

		// The HasItem check keeps the death counter from being added twice when Start runs again
		// for a persistent player.
		if (!inventory.HasItem(ItemCode.DeathCounter) && GameState.HasPlayerDeathCounterItem())
		{
			inventory.AddItem(ItemCode.DeathCounter, 1);
		}

		// Every scene except "Map_PadresCell" grants one AdvisorBible if the inventory lacks it.
		if (!inventory.HasItem(ItemCode.AdvisorBible))
		{
			if( SceneManager.GetActiveScene().name != "Map_PadresCell" )
				inventory.AddItem(ItemCode.AdvisorBible, 1);
		}

		StartCoroutine(CrossAsHealthMarker());
		SetPadreSkin();

		// Controller mode reads Rewired player 0. It also unparents the move target indicator, so
		// the indicator stays in world space instead of moving with the player.
		if (isDirectCharacterMovement)
		{
			playerControllerInput = Rewired.ReInput.players.GetPlayer(0);
			moveTargetIndicator.transform.parent = null;
		}
        Debug.Log("Player.Start finished");
    }

	/// <summary>
	/// Update dispatches by GamePlayMode. InGame runs movement, use, attack and aiming input.
	/// Puzzle runs puzzle input only. Paused stops aiming and walking sounds. Inventory handles
	/// Escape while reading. Loading returns before any shared step below.
	/// </summary>
	public override void Update()
	{
		if (GameManager.Instance.CurrentMode == GamePlayMode.InGame)
		{
			if (!GameManager.Instance.UserControlDisabled && IsAlive)
			{
				// All player input is skipped while the pointer is over the inventory button. This
				// avoids one click acting on both the button and the world.
				if (!GameManager.Instance.IsPointingToInventoryButton())
				{
					if (!IsPushing)
					{
						if (!isDirectCharacterMovement)
						{
							HandleUserControlForNonAiming();

							// Turns in place toward a click the agent could not reach exactly.
							// Example: the player is 1.5 m from agent.destination and the click
							// lies 3 m from it. Since 1.5 < 2 and 0.75 < 3 < 5, the player turns
							// once its desired speed drops below 0.5. A click within 0.75 m of the
							// destination, or 5 m or more from it, never turns the player.
							if (shouldTurnToWhenCan && !isAiming && !isPreparingForUsing && !isPreparingForPushing && !isMeleeAttacking &&
								!turningInPlace && !isPreparingForSceneChanging && !IsEnemySelected() &&
									Vector3.Distance(transform.position, agent.destination) < 2 &&
									Vector3.Distance(agent.destination, moveTargetPoint) > 0.75f &&
									Vector3.Distance(agent.destination, moveTargetPoint) < 5)
							{
								// A stopped agent counts as speed 0, so any desiredVelocity it
								// still reports is ignored.
								if ((agentStopped ? 0 : agent.desiredVelocity.magnitude) < 0.5f)
								{
									shouldTurnToWhenCan = false;
									SetStand();
									FireAnimatorTrigger("StopAction");
									TurnTo(moveTargetPoint);
								}
							}
						}
						else
						{
							// Direct controller input. Movement, use, melee attack and defence run
							// in this order every frame, unless the player is pushing.
							DirectCharacterMovement();
							DirectCharacterUse();
							DirectCharacterMeleeAttack();
							DirectCharacterDefence();

							// The larger step height lets the CharacterController climb stair
							// steps; elsewhere the lower value is used.
							characterController.stepOffset = IsWalkOnStairs ? 0.7f : 0.27f;
							disableDirectCharacterUsingForTheCurrentFrame = false;
						}
					}

					// Runs outside the IsPushing check, so aiming input is still read while
					// pushing.
					if (!IsDirectCharacterMovement)
						HandleUserControlForAimingAndShooting();
					else
						HandleUserControlForAimingAndShootingWithController();
				}
			}
			else
			{
				// Dead or without control, the player stops aiming. In direct mode an in-place
				// turn is cancelled too, unless a push or position adjustment is underway.
				isAiming = false;

				if (isDirectCharacterMovement && !isPreparingForPushing && !IsPreparingToAdjustPosition)
					turningInPlace = false;
			}

			// Runs in InGame mode whether or not the user has control, so footstep audio keeps
			// following movement during scripted sequences.
			WalkingSounds();
		}
		else if (GameManager.Instance.CurrentMode == GamePlayMode.Puzzle)
		{
			isAiming = false;
			if (!GameManager.Instance.UserControlDisabled && !GameManager.Instance.IsPointingToInventoryButton())
				HandleUserControlForPuzzle();
		}
		else if (GameManager.Instance.CurrentMode == GamePlayMode.Paused)
		{
			isAiming = false;
			StopWalkingSounds();
		}
		else if (GameManager.Instance.CurrentMode == GamePlayMode.Inventory)
		{
			// Escape closes either reading view, but only in Inventory mode.
			if (readingCanvas.activeSelf || bibleReadingPanel.activeSelf)
			{
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					CloseReading();
				}
			}
		}
		else if (GameManager.Instance.CurrentMode == GamePlayMode.Loading)
		{
			// Loading mode skips everything below: animator parameters, agent speed, the demon
			// timer and flashbacks.
			return;
        }

        // Controller reading input is polled in every mode except Loading.
        if (Settings.IsControllerInput)
            DirectCharacterReading();

		// Runs every frame except during Loading, so the animator follows state even while input
		// is disabled.
		SetAnimatorParameters();

		// Only the NavMeshAgent path needs these; direct movement never uses agent speed.
		if (!isDirectCharacterMovement)
		{
			CheckTooFarMovement();
			SetAgentSpeed();
		}

		// Demon mode time counts in InGame and Puzzle, outside mirror-world scenes. Past
		// MAX_DEMON_TIME, holding EmpoweredMirror latches shouldChangeBackToNormal. The switch
		// itself waits for MIN_DEMON_TIME, user control, a non-Puzzle mode, CanSwitchToNormalMode,
		// scene permission and 0.75 s after level load. For example, a latch set during a puzzle
		// takes effect on the first eligible InGame frame.
		if (IsAlive && IsDemonMode)
		{
			if (GameManager.Instance.CurrentMode == GamePlayMode.InGame || GameManager.Instance.CurrentMode == GamePlayMode.Puzzle)
			{
				if (scene != null && !scene.IsMirrorWorldScene)
				{
					demonTimeCounter += Time.deltaTime;

					if (demonTimeCounter > Settings.MAX_DEMON_TIME && HasPlayerItem(ItemCode.EmpoweredMirror))
					{
						shouldChangeBackToNormal = true;
					}

					if (shouldChangeBackToNormal && demonTimeCounter > Settings.MIN_DEMON_TIME &&
						!GameManager.Instance.UserControlDisabled && GameManager.Instance.CurrentMode != GamePlayMode.Puzzle &&
						CanSwitchToNormalMode() && !scene.DisablePlayerAutoChangeToNormal &&
						Time.timeSinceLevelLoad > 0.75f)
					{
						SwitchToNormalMode();
					}
				}
			}
		}

		// A pending flashback starts only when the player is alive, undamaged and in normal mode.
		// The player must be idle in InGame with control, at least 3 s after level load. It must
		// also not be climbing, preparing an action or blocked by an animation, and the scene must
		// allow it and have no narration playing.
		if (shouldDoFlashbacking && IsAlive && !IsBeingDamaged && !IsDemonMode &&
			GameManager.Instance.CurrentMode == GamePlayMode.InGame && !GameManager.Instance.UserControlDisabled &&
			!IsFlashbacking &&
			Time.timeSinceLevelLoad > 3f &&
			IsInIdle && !IsMovementBlockingAnimIsRunning && !IsClimbingOnLadder &&
			!IsPreparingToAdjustPosition && !isPreparingForUsing && !IsPreparingToAdjustPosition && !isPreparingForSceneChanging &&
			scene != null && !scene.IsNarrationPlaying() && !scene.DisablePlayerFlashbacking)
		{
			DoDemonFlashBack();
		}
	}

	#region NEW 26/03/2018

	/// <summary>
	/// lastFramePos is updated only on frames that pass the check. A run of invalid frames
	/// therefore keeps restoring the same last good position. While control is disabled, the
	/// current position is recorded without checking it.
	/// </summary>
	private void LateUpdate()
	{
		if (GameManager.Instance.CurrentMode == GamePlayMode.InGame && Settings.IsControllerInput)
		{
			// To avoid Character Controller collider rigidbody pushing the player when that happens
			// we will revert back to initial position
			if (!GameManager.Instance.UserControlDisabled && shouldCheckCurrentAndLastPos && !CurrentPosIsValid())
			{
				transform.position = lastFramePos;
			}
			else
			{
				lastFramePos = transform.position;
			}
		}
	}

	#endregion
}
