/*
 * Runs a scene's play session in Unity. Awake creates or reuses the storage, music and
 * controller-input helpers, the player, the in-game canvas and a camera color effect. Start loads
 * saved state into scene objects and starts the one-liner coroutine. Each frame, Update moves the
 * cursor light and, under mouse input, picks a cursor image by raycasting under the mouse and
 * matching the hit layer against the player's state. CurrentMode is the shared state: the
 * inventory, pause, puzzle and death entry points set it, often together with Time.timeScale, and
 * the closing calls restore the mode stored in gamePlayModeBeforeInventory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JacobGames.SuperInvoke;
using KetosGames.SceneTransition;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Rewired.Integration.UnityUI;
using Rewired;
using UnityStandardAssets.ImageEffects;
using TMPro;


public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake, and only when empty. Unity's overloaded == treats a destroyed GameManager
    /// as null, so a manager in a newly loaded scene takes over once the old one is gone.
    /// </summary>
    private static GameManager instance;
    public GameObject playerPrefab;
    private Player player;
    /// <summary>
    /// One slot shared by the inventory, advisor-bible and pause paths. Opening one of them while
    /// another is open overwrites the mode that will be restored, e.g. pausing inside the inventory
    /// stores Inventory.
    /// </summary>
    private GamePlayMode gamePlayModeBeforeInventory;
    public GameObject ingameCanvasPrefab;

    public GameObject cursorLight;
    public GameObject controllerInputManagerPrefab;
    public GameObject eventSystemRootObj;

    private GameObject ingameCanvas;
    private InGameCanvas gameCanvas;
    /// <summary>
    /// Makes Activate/DeactivateCursorLight idempotent. Update moves the light only while this is
    /// true.
    /// </summary>
    private bool isCursorLightActive;
    /// <summary>
    /// Last cursor state applied. SetCursor compares against it so Cursor.SetCursor runs only when
    /// the state changes.
    /// </summary>
    private CursorState currentCursor;

	public Texture2D normalCursor;
	public Texture2D moveCursor;
	public Texture2D moveClickCursor;
	public Texture2D attackCursor;
	public Texture2D attackClickCursor;
	public Texture2D attackPlusDefenseCursor;
	public Texture2D attackPlusDefenseClickCursor;
	public Texture2D pushCursor;
	public Texture2D useCursor;
	public Texture2D useClickCursor;
	public Texture2D unavailableCursor;
	public Texture2D aimingCursor;
	public Texture2D inspectCursor;
	public Texture2D inspectClickCursor;

    /// <summary>
    /// Hotspot shared by every cursor texture, taken from moveCursor's size with integer division,
    /// e.g. 32x32 gives (16,16) and 33x33 gives (16,16).
    /// </summary>
    private Vector2 cursorCenter;
    /// <summary>
    /// Pending one-liner texts. Filled by AddOneLinerText and drained one at a time by
    /// DisplayOneLiners.
    /// </summary>
    private Queue<string> oneLinerTexts;

	//Public
	public float cursorLightMinY = -100.0f;

	/// <summary>
	/// Color effect on the main camera, set up in Awake with saturation 2.17 and kept off until
	/// EnableFlashBackCameraEffect.
	/// </summary>
	private ColorCorrectionCurves flashbackCamEffectCCC;

	private float lastAttackCursorTime = 0.0f;

    // Singleton instance.

    public static GameManager Instance => instance;
    
    // Gets the game play mode
    public GamePlayMode CurrentMode { get; set; }

    // Determines if the player should take user input
    public bool UserControlDisabled { get; private set; }

    /// <summary>
    /// True for one second after SetCursor last chose an attack cursor, e.g. attack cursor at 10.0
    /// s gives true at 10.6 s and false at 11.0 s.
    /// </summary>
    public bool ShouldIgnoreUseClick { get { return Time.time - lastAttackCursorTime < 1f; } }

    public bool IsFullscreenPuzzleHintOn { get; private set; }

    /// <summary>
    /// Both canvas values are read once in Awake, right after the canvas is instantiated.
    /// </summary>
    public float InGameCanvasScaleFactor { get; private set; }
    public Rect InGameCanvasRect { get; private set; }
    /// <summary>
    /// Recomputed by each SetCursor call in InGame mode; in other modes it keeps its last value.
    /// </summary>
    public bool IsMousePointingAtEnemy { get; private set; }

	public GameObject musicManagerPrefab;

	private void Awake() {

		Debug.Log("GameManager.Awake started");

        // First come, first kept: a second GameManager awaking while the first still exists leaves
        // Instance unchanged.
        if (instance == null)
            instance = this;

        // Hosts a StorageManager on a cube with its renderer and collider off, so the object
        // exists but is invisible and not clickable.
        if (StorageManager.Instance == null) {
			var so = GameObject.CreatePrimitive( PrimitiveType.Cube );
			so.GetComponent<MeshRenderer>().enabled = false;
			so.GetComponent<BoxCollider>().enabled = false;
			so.name = "StorageManager";
			so.AddComponent<StorageManager>();
		}

        // Must run before Settings.IsControllerInput is read further down.
        Settings.Init();

        // Finding an existing player instance
        player = FindObjectOfType<Player>();

        // Making existing player clean for a new game
        if (GameState.IsNewGameStarted)
		{
			// On a new game, any surviving player is destroyed so a fresh prefab instance is made
			// below. The flag is cleared so later scene loads keep the player.
			if (player != null) 
			{
				player.DestroyPlayer();
				player = null;
			}

			GameState.IsNewGameStarted = false;

		}
		

        if (player == null)
        {
            Debug.Log("Instantiating new Player");
            // The new player spawns at the origin with its NavMeshAgent off; the next block moves
            // it if a target start was stored.
            player = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity).GetComponent<Player>();
            player.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
         
        }

        // Vector3.zero means no stored start, so a start point exactly at the origin is ignored.
        // The stored rotation is applied around Y only.
        if (PersistentStateHelper.TargetScenePlayerStartPosition != Vector3.zero) {
            player.transform.position = PersistentStateHelper.TargetScenePlayerStartPosition;
            player.transform.rotation = Quaternion.Euler(new Vector3(0.0f, PersistentStateHelper.TargetScenePlayerStartYRotation, 0.0f));
            Debug.Log("GameManager.Awake: setting player pos and rot based on PersistentStateHelper.TargetScenePlayerStartPosition: " + PersistentStateHelper.TargetScenePlayerStartPosition.ToString());
        }
         

        // Initializing the oneliner text queue
        oneLinerTexts = new Queue<string>();

        // Getting cursor cetner postion
        cursorCenter = new Vector2(moveCursor.width / 2, moveCursor.height / 2);

        // Creating ingame canvas
        ingameCanvas = Instantiate(ingameCanvasPrefab, Vector3.zero, Quaternion.identity);
        gameCanvas = ingameCanvas.GetComponent<InGameCanvas>();

		// Stroing ingame canvas canvas Rect
		var canvas = ingameCanvas.GetComponent<Canvas>();
		InGameCanvasRect = canvas.pixelRect;
        InGameCanvasScaleFactor = canvas.scaleFactor;

        // Both lists must exist before SetCursor or the Register methods use them.
        alwaysInspectUsableItemsOnScene = new List<GameObject>();
        alwaysUseUsableItemsOnScene = new List<GameObject>();

		// Reuses an existing effect on the main camera, otherwise adds one, so the flashback
		// toggles always have a target.
		var cameraEffect = Camera.main.GetComponent<ColorCorrectionCurves>();
		if (cameraEffect != null) {
			flashbackCamEffectCCC = cameraEffect;
		} else {
			flashbackCamEffectCCC = Camera.main.gameObject.AddComponent<ColorCorrectionCurves>();
		}
		flashbackCamEffectCCC.saturation = 2.17f;
		flashbackCamEffectCCC.enabled = false;

        // Controller mode creates an InputManager only if none exists, switches the event system
        // to the Rewired input module and hides the OS cursor. Mouse mode leaves the modules as
        // configured.
        if (Settings.IsControllerInput) {
            if (FindObjectOfType<InputManager>() == null) {
                Instantiate(controllerInputManagerPrefab, Vector3.zero, Quaternion.identity);    
            }
            eventSystemRootObj.GetComponent<RewiredStandaloneInputModule>().enabled = true;
            eventSystemRootObj.GetComponent<StandaloneInputModule>().enabled = false;
            Cursor.visible = false;
        }

		// Creates MusicManager only when missing; later code calls MusicManager.Instance directly.
		if (MusicManager.Instance == null) {
			var go = Instantiate( musicManagerPrefab, Vector3.zero, Quaternion.identity );
			go.name = "MusicManager";
		}

		Debug.Log("GameManager.Awake finished");

	}

    private void Start()
    {
		Debug.Log("GameManager.Start started");

        // Enabling ev
        eventSystemRootObj.SetActive(true);

        CurrentMode = GamePlayMode.InGame;
        currentCursor = CursorState.Normal;
        // Every ObjectBase loads its state, but the player's own object is skipped unless a saved
        // game was loaded.
        ObjectBase[] objects = FindObjectsOfType<ObjectBase>();
        foreach (ObjectBase ob in objects)
        {
            if (ob.gameObject != Player.Instance.gameObject || GameState.IsGameLoaded)
                ob.LoadState();
        }

        // Covers the player when the loop skipped it, while not loading it a second time.
        if (!Player.Instance.IsStateLoaded)
            Player.Instance.LoadState();
           

        // Control is enabled and the one-liner coroutine started only after state loading.
        EnableUserControl();
        StartCoroutine(DisplayOneLiners());

		Debug.Log("GameManager.Start finished");
	}

	private void Update()
    {
        // Do the below stuff only when the game is in ingame mode
        if (CurrentMode == GamePlayMode.InGame)
        {
            if (isCursorLightActive)
                MoveLightWithCursor();            
        }
        else if (CurrentMode == GamePlayMode.Inventory)           
        {
           
        }
        else if (CurrentMode == GamePlayMode.GameOver)          
        {
          
        }
        else if (CurrentMode == GamePlayMode.Loading)
        {
           
        }

        // The cursor image is managed only for mouse input; in controller mode the cursor stays
        // hidden.
        if (!Settings.IsControllerInput)  {
            SetCursor();
        }

	}

    #region Inventory methods

	public void InventoryPressed() 
    {
        // Delegates with foundItemPopupMode false, i.e. the normal inventory view.
        InventoryPressed(false);
	}
    public void InventoryPressed(bool foundItemPopupMode)
    {
        // If the inventory was not open, stop game and open it
        if (CurrentMode != GamePlayMode.Inventory)
        {
            // Freeze taim
			EnemyBase[] enemies = FindObjectsOfType<EnemyBase>();
            foreach (EnemyBase eb in enemies) {
                // Enemies are notified before time is frozen.
                eb.InventoryMode();
			}

			Time.timeScale = 0;

            // Set current mode into inventory
            gamePlayModeBeforeInventory = CurrentMode;
            CurrentMode = GamePlayMode.Inventory;
            ingameCanvas.SetActive(false);
            // The flag decides between the player's found-item popup and the full inventory mode.
            if (foundItemPopupMode)
                Player.Instance.InventoryPopupModeOn();
            else
                Player.Instance.InventoryModeOn();
		}
	}

	/// <summary>
	/// Freezes time and enters Inventory mode like InventoryPressed. Unlike it, it neither notifies
	/// enemies nor switches the player into inventory mode.
	/// </summary>
	public void AdvisorBibleOpenedFromIngame()
	{
		Time.timeScale = 0;

		// Set current mode into inventory
		gamePlayModeBeforeInventory = CurrentMode;
		CurrentMode = GamePlayMode.Inventory;
		ingameCanvas.SetActive(false);

	}


	public void InventoryClosed()
    {
		// Forces timeScale back to 1 whatever it was before, then restores the stored mode.
		Time.timeScale = 1;
        CurrentMode = gamePlayModeBeforeInventory;
        ingameCanvas.SetActive(true);
        Player.Instance.InventoryModeOff();
    }

    #endregion

    /// <summary>
    /// Pausing freezes enemies, the current scene's narration, pending SuperInvoke calls, time and
    /// audio, in that order. It then stores the current mode and shows the pause panel.
    /// </summary>
    public void PauseMenuOpen()
    {
		EnemyBase[] enemies = FindObjectsOfType<EnemyBase>();
		foreach (EnemyBase eb in enemies) {
			eb.InventoryMode();
		}

		if (Player.Instance != null) {
            if (Player.Instance.GetCurrentScene != null) {
                Player.Instance.GetCurrentScene.PauseNarration();
                Player.Instance.GetCurrentScene.Paused();
            }                
        }

		// Call SuperInvoke's Pause if any Invoke gets triggered
		SuperInvoke.Pause();
		// Freeze taim
		Time.timeScale = 0;

        // Set current mode into paused
        gamePlayModeBeforeInventory = CurrentMode;
        CurrentMode = GamePlayMode.Paused;

		// Shows the OS cursor with the move texture directly, without updating currentCursor.
		// SetCursor has no Paused branch, so this image stays while paused.
		if (!Settings.IsControllerInput) {
			Cursor.visible = true;
            Cursor.SetCursor(moveCursor, cursorCenter, CursorMode.Auto);
        }

		AudioListener.pause = true;
		gameCanvas.pauseMenuPanel.SetActive(true);
    }

    /// <summary>
    /// Reverses PauseMenuOpen: time and SuperInvoke resume, the stored mode returns, the panel
    /// hides, narration resumes and audio unpauses.
    /// </summary>
    public void PauseMenuClosed()
    {
       // Unfreeze taim
       Time.timeScale = 1;
       // Undo SuperInvoke's pause
       SuperInvoke.Resume();

       // Restore the mode before the pause
       CurrentMode = gamePlayModeBeforeInventory;

		gameCanvas.pauseMenuPanel.SetActive(false);
		Player.Instance.InventoryModeOff();

        if (Player.Instance != null) {
            if (Player.Instance.GetCurrentScene != null) {
                Player.Instance.GetCurrentScene.UnPauseNarration();
                Player.Instance.GetCurrentScene.UnPaused();
            }
        }
      


		AudioListener.pause = false;

	}

	public void SaveGameToDisk(string saveTitle, bool saveOnlyTheCurrentMemoryState)
    {
        // Saves with the active scene's name.
        SaveGameToDisk(saveTitle, SceneManager.GetActiveScene().name, saveOnlyTheCurrentMemoryState);
    }

    public void SaveGameToDisk(string saveTitle, string sceneName, bool saveOnlyTheCurrentMemoryState)
    {
        // Unless told to keep memory as it is, every ObjectBase first writes its state to memory.
        // GameState.SaveGameToDisk then writes that memory together with the scene name set just
        // before.
        if (!saveOnlyTheCurrentMemoryState)
        {
            ObjectBase[] objectBaseArr = FindObjectsOfType<ObjectBase>();
            foreach (ObjectBase objectBase in objectBaseArr)
            {
                objectBase.SaveStateToMemory();
            }
        }

        GameState.SetCurrentScene(sceneName);
        GameState.SaveGameToDisk(saveTitle);
    }

    public void CloseGameAndNavigateToLoad()
    {
		// Time is unfrozen before loading, because the pause menu leaves timeScale at 0.
		Time.timeScale = 1;
		Destroy(player.gameObject);	
		SceneManager.LoadScene("LoadMenu");
	}

    /// <summary>
    /// Disables the UserControl.
    /// </summary>
    public void DisableUserControl()
    {
        Debug.Log("User control is disabled");
        UserControlDisabled = true;
    }

    /// <summary>
    /// Enables the UserControl after a delayted timer
    /// </summary>
    /// <param name="delay">Delay.</param>
    public void EnableUserControlWithDelay(float delay)
    {
        // MonoBehaviour.Invoke runs on scaled time, so with timeScale 0 the call waits until time
        // resumes. DisableUserControl does not cancel a pending call.
        Invoke("EnableUserControl", delay);
    }

    /// <summary>
    /// Enables the UserControl instantly
    /// </summary>
    public void EnableUserControl()
    {
       Debug.Log("User control is enabled");
       UserControlDisabled = false;
    }

    /// <summary>
    /// Puts the light 3.5 units back from the hit point along the mouse ray, facing along the ray.
    /// Clamp(y, min, y) works as max(y, min), and the height eases toward it. E.g. lastY 0, target
    /// -150 clamped to -100, deltaTime 0.02 gives t = 0.1 and y = -10. With no hit the light stays
    /// put.
    /// </summary>
    private void MoveLightWithCursor()
    {
        var lastY = cursorLight.transform.position.y;

        Ray ray = Camera.main.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            var pos = hit.point - ray.direction * 3.5f;
            pos.Set(pos.x, Mathf.Lerp(lastY, Mathf.Clamp(pos.y, cursorLightMinY, pos.y), Time.deltaTime * 5f), pos.z);
            cursorLight.transform.position = pos;
            cursorLight.transform.forward = ray.direction;
        }
    }

    public void ActivateCursorLight()
    {
        if (!isCursorLightActive)
        {
            isCursorLightActive = true;
            // Parks the light far off before showing it; the next Update moves it under the
            // cursor.
            cursorLight.transform.position = new Vector3(-100, -100, -100);
            cursorLight.SetActive(true);
        }
    }

    public void DeactivateCursorLight()
    {
        if (isCursorLightActive)
        {
            isCursorLightActive = false;
            cursorLight.SetActive(false);
        }
    }

    public enum DeathType
    {
        DemonMode, DemonModeInMirrorWorld, DarkSouls
    }

    /// <summary>
    /// A focus method to test specific mouse over interactions with the enviroment
    /// </summary>
    private void SetCursor()
    {
        CursorState oldCursor = currentCursor;

        if (CurrentMode == GamePlayMode.InGame)
        {
            gameCanvas.ShouldCurrentSelectedItemIconFollowCursor = false;
            IsMousePointingAtEnemy = false;

            // Mouse over object detection
            Ray ray = Camera.main.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            RaycastHit hit;

            // The ray is limited to 100 units and the clickable layer mask. A miss, or disabled
            // control, gives Unavailable.
            if (!UserControlDisabled && Physics.Raycast(ray, out hit, 100, LayerHelper.LayerMaskToClick))
            {
                Debug.Log("Pointing at: " + hit.collider.gameObject.name);
                if (Player.Instance.IsBlockingState)
                {
                    currentCursor = CursorState.AttakPlusDefence;
                }
                else if (hit.collider.gameObject.layer == LayerHelper.MapLayer 
                    || hit.collider.gameObject.layer == LayerHelper.DefaultLayer) {
                    // Ground hits give Move only if the player can reach the point. Pressing or
                    // holding either mouse button switches to the click variant.
                    if (Player.Instance.IsAvailableToMove(hit.point)) {
                        currentCursor = CursorState.Move;
                        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButton(0) || Input.GetMouseButton(1))
                        {
                            currentCursor = CursorState.MoveClick;
                        }
                    }                       
                    else
                        currentCursor = CursorState.Unavailable;
                }
                else if (hit.collider.gameObject.layer == LayerHelper.EnemyLayer
                         || hit.collider.gameObject.layer == LayerHelper.EnemyHeadLayer 
                         || hit.collider.gameObject.layer == LayerHelper.EnemyBodyLayer) {
                    // Enemy hits: aiming takes priority over Attack. Only Attack and AttackClick
                    // refresh lastAttackCursorTime, which feeds ShouldIgnoreUseClick.
                    if (Player.Instance.CanPlayerAttackEnemy()) {
                        if (Player.Instance.IsAimingOnEnemy) {
                            currentCursor = CursorState.Aiming;                            
                        }                           
                        else
                        {
                            currentCursor = CursorState.Attack;
                            if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
                            {
                                currentCursor = CursorState.AttackClick;
                            }
                            lastAttackCursorTime = Time.time;
                        }
                        IsMousePointingAtEnemy = true;
                    } else
                        currentCursor = CursorState.Unavailable;
                }
                else if (hit.collider.gameObject.layer == LayerHelper.PushableLayer)
                {
                    currentCursor = CursorState.Push;
                    PushableZone pz = hit.collider.gameObject.GetComponent<PushableZone>();
                    if (pz != null)
                        pz.SetUsableHighlightON();
                }
                else if (hit.collider.gameObject.layer == LayerHelper.UsableLayer)
                {
                    // Usable hits are highlighted, then resolved in order: registered
                    // always-inspect list, registered always-use list, the object's own
                    // cursorMode, else Inspect.
                    UsableObject uo = hit.collider.gameObject.GetComponent<UsableObject>();

                    if (uo != null)
                        uo.SetUsableHighlightON();

                    // Always inspect - scene kind of item
                    if (alwaysInspectUsableItemsOnScene.Contains(hit.collider.gameObject))
                    {
                        currentCursor = CursorState.Inspect;
                    }
                    // Always useable - scene kind of item
                    else if (alwaysUseUsableItemsOnScene.Contains(hit.collider.gameObject))
                    {
                        currentCursor = CursorState.Use;
                    }
                    else if (uo != null)
                    {
                        // Use only when the selected item's code matches the object's trigger
                        // item. The selected item icon then follows the cursor.
                        if (uo.cursorMode == UsableObjectCursorMode.UseWhenSelectedItemEquals)
                        {
                            if (Player.Instance.IsSelectedItemCodeEquals(uo.singleItemToTriggerUse))
                            {
                                currentCursor = CursorState.Use;
                                gameCanvas.ShouldCurrentSelectedItemIconFollowCursor = true;
                            }
                            else
                            {
                                currentCursor = CursorState.Inspect;
                            }
                        }
                        else if (uo.cursorMode == UsableObjectCursorMode.UseBySpecificTrigger)
                        {
                            // The current scene decides. With no current scene, the cursor falls
                            // back to Inspect.
                            if (Player.Instance.GetCurrentScene != null && Player.Instance.GetCurrentScene.IsUsableItemNeededUseCursor(uo))
                            {
                                currentCursor = CursorState.Use;
                                gameCanvas.ShouldCurrentSelectedItemIconFollowCursor = true;
                            }
                            else
                            {
                                currentCursor = CursorState.Inspect;
                            }
                        } 
                       else if (uo.cursorMode == UsableObjectCursorMode.AlwaysUse) 
                        {
                            currentCursor = CursorState.Use;
                        }
                        else if (uo.cursorMode == UsableObjectCursorMode.AlwaysInspect)
                        {
                            currentCursor = CursorState.Inspect;
                        }

                    }
                    else
                    {
                        currentCursor = CursorState.Inspect;
                    }

                  
                    // The click variant applies only to Use and Inspect. Other states coming from
                    // cursorMode stay unchanged.
                    if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButton(0) || Input.GetMouseButton(1))
                    {
                        if (currentCursor == CursorState.Use)
                            currentCursor = CursorState.UseClick;
                        else if (currentCursor == CursorState.Inspect)
                            currentCursor = CursorState.InspectClick;
                    }
                }
                else if (hit.collider.gameObject.layer == LayerHelper.PlayerLayer)
                {
                    currentCursor = CursorState.Move;
                    if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButton(0) || Input.GetMouseButton(1))
                    {
                        currentCursor = CursorState.MoveClick;
                    }
                }
                else if (hit.collider.gameObject.layer == LayerHelper.SceneLeaveConfirmLayer)
                {
                    // Scene-leave stones are highlighted and always show Use or UseClick.
                    var scsh = hit.collider.gameObject.GetComponent<SceneChangerStoneHighlighter>();
                    if (scsh != null)
                        scsh.SetHighlightON();
                    
                    currentCursor = CursorState.Use;

                    if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButton(0) || Input.GetMouseButton(1))
                    {
                        currentCursor = CursorState.UseClick;
                    }
                }

            }
            else
            {
                currentCursor = CursorState.Unavailable;
            }

            // Applied after every raycast branch so hovering the inventory button always wins.
            if (gameCanvas.IsInventoryButtonActive())
            {
                currentCursor = CursorState.Normal;
            }
        }
        else if (CurrentMode == GamePlayMode.Inventory)
        {
            currentCursor = CursorState.Normal;
        }
        else if (CurrentMode == GamePlayMode.GameOver)
        {
            currentCursor = CursorState.Normal;
        }
        else if (CurrentMode == GamePlayMode.Puzzle)
        {
            // Mouse over object detection
            Ray ray = Camera.main.ScreenPointToRay(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            RaycastHit hit;

            // Just change the cursor for the puzzle usable charcoal tiles
            if (!UserControlDisabled && Physics.Raycast(ray, out hit, 100, LayerHelper.LayerMaskToClick))
            {

                // In puzzle mode only usable-layer hits get Use; any other hit shows Normal.
                if (hit.collider.gameObject.layer == LayerHelper.UsableLayer)
                {
                    currentCursor = CursorState.Use;
                }
                else
                {
                    currentCursor = CursorState.Normal;
                }
            }
            else
            {
                currentCursor = CursorState.Unavailable;
            }

        }
        else if (CurrentMode == GamePlayMode.Loading)
        {
            currentCursor = CursorState.Unavailable;
        }

        // Set cursor only if its been changed
        if (currentCursor != oldCursor)
        {
            switch (currentCursor)
            {
                case CursorState.Normal:
                    Cursor.SetCursor(normalCursor, cursorCenter, CursorMode.Auto);
                    break;
                case CursorState.Move:
                    Cursor.SetCursor(moveCursor, cursorCenter, CursorMode.Auto);
                    break;
                case CursorState.MoveClick:
                    Cursor.SetCursor(moveClickCursor, cursorCenter, CursorMode.Auto);
                    break;
                case CursorState.Attack:
                    Cursor.SetCursor(attackCursor, cursorCenter, CursorMode.Auto);
                    break;
                case CursorState.AttackClick:
                    Cursor.SetCursor(attackClickCursor, cursorCenter, CursorMode.Auto);
                    break;
                case CursorState.Aiming:
                    Cursor.SetCursor(aimingCursor, cursorCenter, CursorMode.Auto);
                    break;
                case CursorState.Push:
                    Cursor.SetCursor(pushCursor, cursorCenter, CursorMode.Auto);
                    break;
                case CursorState.Use:
                    Cursor.SetCursor(useCursor, cursorCenter, CursorMode.Auto);
                    break;
                case CursorState.UseClick:
                    Cursor.SetCursor(useClickCursor, cursorCenter, CursorMode.Auto);
                    break;
                case CursorState.AttakPlusDefence:
                    Cursor.SetCursor(attackPlusDefenseCursor, cursorCenter, CursorMode.Auto);
                    break;
                case CursorState.AttakPlusDefenceClick:
                    Cursor.SetCursor(attackPlusDefenseClickCursor, cursorCenter, CursorMode.Auto);
                    break;
                case CursorState.Inspect:
                    Cursor.SetCursor(inspectCursor, cursorCenter, CursorMode.Auto);
                    break;
                case CursorState.InspectClick:
                    Cursor.SetCursor(inspectClickCursor, cursorCenter, CursorMode.Auto);
                    break;
                case CursorState.Unavailable:
                    Cursor.SetCursor(unavailableCursor, cursorCenter, CursorMode.Auto);
                    break;
            }
        }
    }

    #region Can affect game state methods

    public void PlayerDiedDarkSouls()
    {
        // PlayerDied starts DeathSequence, which runs up to its first 5-second wait before reading
        // darkSouls, so setting the flag afterwards still takes effect.
        PlayerDied();
        darkSouls = true;
    }

    public void PlayerDied()
    {
        // Records whether the player died in demon mode and in a mirror-world scene.
        // GetCurrentScene must be non-null here.
        CurrentMode = GamePlayMode.GameOver;
        GameState.PlayerDiedInDemonMode = Player.Instance.IsDemonMode;
        GameState.PlayerDiedInMirrorWorld = Player.Instance.GetCurrentScene.IsMirrorWorldScene;
        StartCoroutine(DeathSequence());
    }


    /// <summary>
    /// Plays the death sequence and loads the next scene.
    /// </summary>
    private IEnumerator DeathSequence()
    {
		// Timeline on scaled time: 5 s of death music, plus 3 s for the dark-souls panel, plus
		// 3.25 s if the death counter is shown, then the scene loads.
		MusicManager.Instance.PlayPadreDeathEffect();
		MusicManager.Instance.FadeOutAndStopMusic();
		MusicManager.Instance.FadeOutAndStopCombatThemeMusic();
        yield return new WaitForSeconds(5);
        MusicManager.Instance.PlayPurgatoryMusic();
        if (darkSouls)
        {
            gameCanvas.ShowDarkSoulsPanel();
            yield return new WaitForSeconds(3);
        }

		// Runs only when the player holds the death counter item and the stored count is below 16.
		// The item is shown at local z 2.7, the warning text is forced, and after 0.75 s the count
		// rises and the display refreshes so the change is visible.
		if (Player.Instance.HasPlayerItem(ItemCode.DeathCounter) && GameState.GetDeathCounter() < 16 ) 
		{
			Player.Instance.Inventory.SelectItemByCode(ItemCode.DeathCounter);
			Player.Instance.Inventory.SelectedItem.inventoryDisplayObject.transform.localPosition = new Vector3(0f, 0f, 2.7f);
			Player.Instance.inventoryUIRoot.SetActive(true);
			Player.Instance.inventoryUICanvas.SetActive(false);
			var dcItem = Player.Instance.Inventory.SelectedItem.inventoryDisplayObject.GetComponent<DeathCounterInventoryItem>();
			dcItem.SetToDeathCounter();
			Player.Instance.Inventory.SelectedItem.inventoryDisplayObject.transform.localPosition = new Vector3(0f, 0f, 2.7f);
			Player.Instance.PlayAngelTears();

			DisplayOneLinerForced(TextAssetsManager.GetText("DeathCounterWarning"));

			yield return new WaitForSeconds(0.75f);

			GameState.IncreaseDeathCounter(true);
			dcItem.SetToDeathCounter();

			yield return new WaitForSeconds(2.5f);
		}

		// Pending SuperInvoke calls are killed before leaving the scene.
		SuperInvoke.KillAll();
        LoadScene();
    }


    /// <summary>
    /// Loads the scene.
    /// </summary>
    private static void LoadScene()
    {
        // Normal maps go to Purgatorium. A training map starts a new game and reloads the current
        // scene instead.
        if (!Instance.isTrainingMap) {
			SceneLoader.LoadScene("Purgatorium");
        } else {
			GameState.StartNewGame();
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}        
    }
    #endregion

    #region OneLiner UI body methods

    /// <summary>
    /// Set by PlayerDiedDarkSouls and read by DeathSequence after its first wait.
    /// </summary>
    private bool darkSouls;

    public DeathType deathType;

	public void DisplayOneLiner(string text)
    {
        DisplayOneLiner(text, 0);
    }

    public void DisplayOneLiner(string text, float delay)
    {
        // A zero delay queues at once. Otherwise SuperInvoke queues the text later and drops the
        // call if this object is destroyed.
        if (delay == 0)
             AddOneLinerText(text);
        else
            SuperInvoke.Run(() => AddOneLinerText(text), delay).KillOnDetroy(gameObject);
    }

    /// <summary>
    /// Clears the queue and shows the text at once. If DisplayOneLiners is mid-wait, it blanks and
    /// hides the label when that wait ends, which also removes this text.
    /// </summary>
    public void DisplayOneLinerForced( string text ) {

        oneLinerTexts.Clear();
        gameCanvas.onelinerText.gameObject.SetActive(true);
        gameCanvas.onelinerText.text = text;

    }

	/// <summary>
	/// Only the label is cleared; queued texts still show later.
	/// </summary>
	public void ClearOneLiner() {

		gameCanvas.onelinerText.text = string.Empty;
		gameCanvas.onelinerText.gameObject.SetActive(false);

	}

    public void AddOneLinerText(string text)
    {
        // Skips a text equal to the one on screen. Equal texts already in the queue are not
        // checked, so duplicates can queue.
        if (gameCanvas.onelinerText.text != text )
            oneLinerTexts.Enqueue(text);      
    }

    /// <summary>
    /// Coroutine func. that displays the queued oneliner texts one after another
    /// </summary>
    private IEnumerator DisplayOneLiners()
    {
        while (true)
        {
			// Shoow oneliners only when theres something to show
            if (oneLinerTexts.Count > 0)
            {
                var t = oneLinerTexts.Dequeue();
                gameCanvas.onelinerText.text = t;
                gameCanvas.onelinerText.gameObject.SetActive(true);

				var waitingTime = 3.0f;

				if (t.Length > 20)
					waitingTime = 3.5f;

				if (t.Length > 25)
					waitingTime = 4f;

				if (t.Length > 30)
					waitingTime = 4.5f;

				if (t.Length > 35)
					waitingTime = 5.5f;

				yield return new WaitForSeconds(waitingTime);
                
                gameCanvas.onelinerText.text = string.Empty;
                gameCanvas.onelinerText.gameObject.SetActive(false);
                yield return new WaitForSeconds(0.25f);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Determines whether this instance is one liner contains text or waiting.
    /// </summary>
    /// <returns><c>true</c> if this instance is one liner contains text or waiting; otherwise, <c>false</c>.</returns>
    public bool IsOneLinerContainsTextOrWaiting()
    {        
        // False during the 0.25 s gap if the queue is empty, since the label is blank then.
        return gameCanvas.onelinerText.text != string.Empty || oneLinerTexts.Count > 0;    
    }

    #endregion

    public void DisableInGameCanvas()
    {
        ingameCanvas.SetActive(false);
    }

    public void EnableInGameCanvas()
    {
        ingameCanvas.SetActive(true);
    }

    public bool IsPointingToInventoryButton()
    {
        return gameCanvas.IsInventoryButtonActive();
    }

    public void DisbleInventoryButton()
    {
        gameCanvas.DisbleInventoryButton();
    }

    public void EnableInventoryButton()
    {
        gameCanvas.EnableInventoryButton();
    }

    public void StartFullScreenPuzzle()
    {
        // Hides the player's mesh, eyes and cross while the fullscreen puzzle panel is shown;
        // EndFullScreenPuzzle turns them back on.
        CurrentMode = GamePlayMode.Puzzle;
        gameCanvas.fullscreenPuzzlePanel.SetActive(true);
		MusicManager.Instance.PlayPuzzleMusic(true);

		Player.Instance.padreMesh.GetComponent<SkinnedMeshRenderer>().enabled = false;
		Player.Instance.leftEyeRenderer.enabled = false;
        Player.Instance.rightEyeRenderer.enabled = false;
        Player.Instance.crossRenderer.enabled = false;
    }

    public void EndFullScreenPuzzle()
    {
        CurrentMode = GamePlayMode.InGame;
        gameCanvas.fullscreenPuzzlePanel.SetActive(false);
		Player.Instance.FullScreenPuzzleEnded();
		MusicManager.Instance.FadeOutAndStopMusic();
		Player.Instance.padreMesh.GetComponent<SkinnedMeshRenderer>().enabled = true;
		Player.Instance.leftEyeRenderer.enabled = true;
		Player.Instance.rightEyeRenderer.enabled = true;
		Player.Instance.crossRenderer.enabled = true;

		// Background music restarts one second after the puzzle music fades.
		SuperInvoke.Run( () => MusicManager.Instance.PlayInGameBgMusic(), 1 );
    }

	public void ToggleFullscreenHintSetting() { IsFullscreenPuzzleHintOn = !IsFullscreenPuzzleHintOn; }

    /// <summary>
    /// Checked by SetCursor before an object's own cursorMode. Filled only through the Register
    /// methods and never cleared here.
    /// </summary>
    private List<GameObject> alwaysInspectUsableItemsOnScene;
    private List<GameObject> alwaysUseUsableItemsOnScene;

    public void RegisterAlwaysInspectableSceneItem(GameObject go)
    {
        // Adding the same object twice has no effect.
        if (!alwaysInspectUsableItemsOnScene.Contains(go))
            alwaysInspectUsableItemsOnScene.Add(go);
    }

    public void RegisterAlwaysUsableSceneItem(GameObject go)
    {
        if (!alwaysUseUsableItemsOnScene.Contains(go))
            alwaysUseUsableItemsOnScene.Add(go);
    }

    public void EnemyStartedAttack()
    {
		if (MusicManager.Instance != null) {
            MusicManager.Instance.PlayEnemyArrivedEffect();
        }			
    }
        
    public CursorState GetCurrentCursor()
    {
        return currentCursor;
    }

    public InGameCanvas GetInGameCanvas()
    {
        return gameCanvas;
    }

    public bool isTrainingMap;

    public void EnableFlashBackCameraEffect() {
        if ( flashbackCamEffectCCC != null ) {
            flashbackCamEffectCCC.enabled = true;
        }
    }

    public void DisableFlashbackCameraEffect() {
        if ( flashbackCamEffectCCC != null ) {
            flashbackCamEffectCCC.enabled = false;
        }
    }

    public bool Skip() {
		// Space counts only on the frame it goes down. The OK action is checked only when a player
		// exists.
		return Input.GetKeyDown( KeyCode.Space ) || (Player.Instance != null && Player.Instance.GetInputAction("OK"));
    }

    public bool IsControllerWeaponPanelActive() {
        // False under mouse input or before the canvas exists.
        if ( !Settings.IsControllerInput || gameCanvas == null) {
            return false;
        }
        return gameCanvas.IsControllerWeaponPanelActive;
    }
}
