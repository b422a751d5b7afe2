/*
 * Runs the in-game inventory screen. It builds one UI element per inventory item in either the
 * items list or the notes list, then each frame copies the player's inventory selection into a
 * detail panel or a reading canvas. Update checks the selected item and takes one of two paths: a
 * reading path for notes and the advisor bible, or an item path that sets the name, quantity and
 * use-button label. Controller input goes through ControllerBasedInput, which moves focus between
 * list buttons and keeps the inventory's SelectedItem in step with that focus. Each tab remembers
 * the last item code chosen in it and restores it when the tab is reopened. A development panel,
 * toggled with Left Shift in dev mode, can add or remove items and load scenes directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class InventoryCanvas : MonoBehaviour
{
    public Button closeButton;
    public Button useButton;
    public Text useButtonText;

    [Header("Items List")]
    public GameObject ItemsRoot;
    public GameObject notControllerIconsForItemsTab;
    public GameObject controllerIconsForItemsTab;    
    public GameObject contentList;
    public Scrollbar itemsScroll;
    public Button selectReadableTabBtn;

    [Header("Notes List")]
    public GameObject ReadableRoot;
    public GameObject notControllerIconsForNotesTab;
    public GameObject controllerIconsForNotesTab;
    public GameObject readableContentList;
    public Scrollbar readableScroll;
    public Button selectItemsTabBtn;  

    [Header("ReadingCanvases")]
    public GameObject bibleReadingCanvas;
    public GameObject normalReadingCanvas;    
    public TextMeshProUGUI readingPanelTextUI;
    public TextMeshProUGUI biblePanelTextUI;    
    public Button pageForwardBtn;
    public Button pageBackBtn;
    public Text readableItemName;

    [Header("Misc")]
    public GameObject weaponContentList;
    public Scrollbar weaponsScroll;
    public GameObject baseItemsContentList;
    public Scrollbar baseItemsScroll;
    public Text quantityLabel;
    public Text nameLabel;
    public GameObject selectedItemPanel;
    public GameObject inventoryItemUIElementPrefab;
    public GameObject usageHelpPanel;
    
    [Header("Development stuff")]
    public GameObject DEVStuffsPanel; 

    public Dropdown newItemToAddDDL;
    public Dropdown mapsDDL;
    public Button addInventoryItem;
    public Button delSelectedItem;
    public Button jumpToMap;
    public Text currentSceneNameLabel;
    public Text deathcounterlabel;
    /// <summary>
    /// Dropdown option i is itemCodesList[i], so the two must keep the same order, and every entry
    /// must be the exact name of an ItemCode member.
    /// </summary>
    private List<string> itemCodesList;
    /// <summary>
    /// Scene names without their prefix; the jump button adds "Map_" in front.
    /// </summary>
    private List<string> mapsList;

    public GameObject controllerInputUsagePanel;

    public Text healthLabel;

    /// <summary>
    /// Set by CreateItems once Player.Instance exists. Until then, AddInventoryItem builds the
    /// whole list instead of a single element, and Update retries every frame.
    /// </summary>
    private bool isInitialized;

    private Scrollbar currentSelectedScrollbar;

    /// <summary>
    /// Unscaled time of the last controller-driven selection move, used to limit moves to one per
    /// 0.125 s. OnEnable sets it to -1 so the first move after opening is never held back.
    /// </summary>
    private float lastSelectionChangeTime;

    private Selectable lastSelectedWeaponUIItem;
    private Selectable lastSelectedReadableUIItem;
    private Selectable lastSelectedNormalUIItem;
    private Selectable lastSelectedBaseUIItem;

    /// <summary>
    /// True only until the end of the first Update in this component's life; ControllerBasedInput
    /// reads it to select the visible tab once. OnEnable does not reset it.
    /// </summary>
    private bool firstOpening = true;

    /// <summary>
    /// Lets the detail panel stay visible for one frame with no selection before Update hides it.
    /// It is set again on every frame that has a selection.
    /// </summary>
    private bool firstFrameWithNoSelectedObject;

    /// <summary>
    /// Runs once, so each listener below is attached exactly once for the component's lifetime.
    /// </summary>
    void Start()
    {
        DEVStuffsPanel.SetActive(false);

        // The click is ignored while user control is disabled, the same check that guards keyboard
        // and controller closing in Update.
        closeButton.onClick.AddListener(() => 
        {
            if (!GameManager.Instance.UserControlDisabled)
            {
                MusicManager.Instance.PlayButtonClickEffect();
                GameManager.Instance.InventoryClosed();
            }

        });

        // Whether controller input is active is read here only once, at Start.
        controllerInputUsagePanel.SetActive(Settings.IsControllerInput);

        // DEV
        itemCodesList = new List<string>()
        {
            "Torch",
            "Crowbar",
            "Machete",
            "Pistol",
            "PistolBullet",
            "Rifle",
            "RifleBullet",
            "Crossbow",
            "CrossbowArrow",

            "AtticLetter",
            "Bell",
            "BearTrap",
            "BeatingHart",
            "Bone",
            "Book1",
            "Book2",
            "Book3",
            "BlueVase",
            "Candle",
            "CandleSecretDoor",
            "CandleSnuffer",
            "CoalCold",
            "CoalHot",
            "Chicken",
            "Coin",
            "ClockPendulumDeformed",
            "DarkSouls",
            "DiaryNote1", "DiaryNote2", "DiaryNote3", 
            "Doll",
            "DetectiveNotebook",
            "DetectiveLostDiary",            
            "EmpoweredMirror",
            "EmpoweredMirror2",
            "EmptyFlask", "FilledFlask",
            "GreenVase", 
            "GombocMese",
            "HellraiserBox",
            "Ham",
            "Heart",
            "Key1", "Key2", "Key3", "Key4", "Key5", "Key6",
            "KeysCellar",
            "Knife",
            "LibraryLetterOriginal", "LibraryLetterRewritten", 
            "Matches",
            "MazeMap",
            "MeatBucket",
            "Medicine",
            "Mirror",
            "MirrorShard_1", "MirrorShard_2", "MirrorShard_3", "MirrorShard_4", "MirrorShard_5",
            "Newspaper",
            "NoteForBell",
            "NoteBenedictusRitual",
            "Notebook1",
            "Notebook2",
            "Oilcan",
            "OilLamp",
            "PenWithoutBlood",
            "PenWithBlood",
            "PoundingBox",
            "PinkVase",
            "SandClock",
            "SheetMusicUpsideDown",
            "SonataOfHealing",
            "SheetMusicRedemption",            
            "Super8Cap",
            "Urna",
            "YellowVase",
            "Watch",
            "WCPump",
            "Wire",

        };

        // The dropdown value indexes itemCodesList directly, so this call fixes the index mapping
        // used by the add button.
        newItemToAddDDL.AddOptions(itemCodesList);

        addInventoryItem.onClick.AddListener(() =>
        {
            // Enum.Parse throws ArgumentException if the chosen name has no matching ItemCode
            // member. Each click adds a quantity of 1 without a popup.
            ItemCode codeToSet = (ItemCode)System.Enum.Parse(typeof(ItemCode), itemCodesList[newItemToAddDDL.value]);
            Player.Instance.Inventory.AddItemWithoutPopup(codeToSet, 1);
        });

        delSelectedItem.onClick.AddListener(() =>
        {
            // Removal only happens when the inventory has a selection.
            if (Player.Instance.Inventory.SelectedItem != null)
            {
                Player.Instance.Inventory.RemoveSelectedItem();
            }
        });

        mapsList = new List<string>()
        {
            "MirrorWorldWell", "Attic", "Balcony", "Bathroom", "Bedroom", "Cloakroom", "CorridorOfEternity", "CorridorOfHorror",
            "CorridorOfTime", "CorridorToAttic", "CorridorToCorridors", "CorridorToDiningRoom", "CorridorToGarden", "CorridorToCellar", "CorridorOfJoy","CellarA", "CellarB", "CellarC", "CellarD", "CellarE", "DiningRoom", 
            "Hall", "Kitchen", "Library_1", "Library_2", "Library_3", "Library_4", "LadderToRoof",
            "MirrorWorld01", "MirrorWorld02", "MirrorWorld03", "MirrorWorld04", "MirrorWorld05", "MirrorWorld06", "MirrorWorld07",
            "MirrorWorld08", "MirrorWorld09", "MirrorWorld10", "MirrorWorldLimboPrison", "Office", "Pantry", "PianoRoom", "RoomWithWindows", "Roof",
            "SecretLab", "SecretRoom", "ServantRoom", "Stairs1", "StudyRoom", 
            "StorageRoom"
        };

        mapsDDL.AddOptions(mapsList);

        jumpToMap.onClick.AddListener(() =>
        {
            // For example, choosing "Attic" loads the scene "Map_Attic".
            string mapToJump = "Map_" + mapsList[mapsDDL.value];
            
            // The inventory is closed first, then a zero start position and zero Y rotation are
            // stored for the target scene before navigating.
            GameManager.Instance.InventoryClosed();

            PersistentStateHelper.TargetScenePlayerStartPosition = Vector3.zero;
            PersistentStateHelper.TargetScenePlayerStartYRotation = 0f;
            Player.Instance.NavigateToScene(mapToJump);
        });
        // ^DEV

        if (SceneManager.GetActiveScene().name == "Map_PadresCell")
        {
            // The usage help panel is turned on only when the inventory starts in the
            // Map_PadresCell scene.
            usageHelpPanel.SetActive(true);            
        }

        if (Settings.IsControllerInput)
        {
            // With a controller the close button is hidden; closing then goes through the Back
            // action checked in Update.
            closeButton.gameObject.SetActive(false);            
        }
        selectItemsTabBtn.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            SelectItemsTab();
        });
        selectReadableTabBtn.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            SelectReadableTab();
        });
        pageBackBtn.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            Player.Instance.DoReadablePagePrev();
            // Clearing the flag makes the next Update rewrite the reading text for the page just
            // turned to.
            readingCanvasFilledForItem = false;            
        });
        pageForwardBtn.onClick.AddListener(() =>
        {
            MusicManager.Instance.PlayButtonClickEffect();
            Player.Instance.DoReadablePageNext();
            readingCanvasFilledForItem = false;
        });

        if(Settings.IsControllerInput)
        {
            // With a controller, the page buttons show shoulder-button icons; the paging itself is
            // handled in Update through the PageBack and PageForward actions.
            pageBackBtn.gameObject.GetComponent<Image>().sprite = ControllerIcons.Get(ControllerIcons.InputIcon.LeftShoulder1);
            pageForwardBtn.gameObject.GetComponent<Image>().sprite = ControllerIcons.Get(ControllerIcons.InputIcon.RightShoulder1);

            //ugly hack
            pageForwardBtn.gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100f);
            // Both page buttons are reset to identity rotation so the controller sprites are drawn
            // unrotated.
            pageBackBtn.gameObject.GetComponent<RectTransform>().rotation = Quaternion.identity;
            pageForwardBtn.gameObject.GetComponent<RectTransform>().rotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Builds a UI element for every item Player.Instance.Inventory returns, and does nothing while
    /// Player.Instance is null. isInitialized is set before the loop so each AddInventoryItem call
    /// takes the element-building path instead of calling back into CreateItems.
    /// </summary>
    public void CreateItems()
    {
        Debug.Log("InventoryCanvas.CreateItems started, creating itemlist from Player's inventory");
        if (Player.Instance != null)
        {
            isInitialized = true;
            foreach (InventoryItem item in Player.Instance.Inventory.GetItems())
            {
                AddInventoryItem(item);
            }
        }
        Debug.Log("InventoryCanvas.CreateItems finished");
    }

    private bool IsWeaponLikeItem(InventoryItem item)
    {
        return item.IsWeapon;
    }
    
    private bool IsBaseItem(InventoryItem item)
    {
        return item.Code == ItemCode.AdvisorBible || item.Code == ItemCode.DeathCounter;
    }

    Vector3 lastUIElementPosition;
    /// <summary>
    /// The last item codes per tab, restored by SelectItemsTab and SelectReadableTab. The value
    /// None means there is nothing to restore.
    /// </summary>
    private ItemCode lastSelectedItemCode;
    private ItemCode lastSelectedReadableCode;
    /// <summary>
    /// True once the reading text for lastSelectedReadableCode has been written. The page buttons,
    /// tab switches and the item path clear it to force a refill.
    /// </summary>
    private bool readingCanvasFilledForItem;
    /// <summary>
    /// Unscaled seconds the advisor bible has been shown without a break; it is reset to 0 whenever
    /// anything else is shown.
    /// </summary>
    private float adviserBibleTimer;

    /// <summary>
    /// Places one item's element in the right list and keeps the special elements at the top.
    /// Before initialization it builds the full list instead, so this item appears only if the
    /// inventory already returns it.
    /// </summary>
    public void AddInventoryItem(InventoryItem item)
    {
        Debug.Log("InventoryCanvas.AddInventoryItem started, item: " + (item == null ? "null" : item.ToString()));
        if (isInitialized)
        {
            var parent = contentList.transform;
            // Weapons and Medicine get no list element, except the Torch. For example, a Pistol
            // returns here, while a Torch continues.
            if (item.IsWeapon || item.Code == ItemCode.Medicine)
            {
                if (item.Code != ItemCode.Torch)
                {
                    Debug.Log("InventoryCanvas.AddInventoryItem finished, item not needed to be in list, code: " + item.Code);
                    return;
                }
            }
            // Readable items go into the notes list; everything else stays in the items list.
            if(item.IsReadable)            
            {
                parent = readableContentList.transform;
            }
            var result = Instantiate(inventoryItemUIElementPrefab, parent).GetComponent<InventoryItemUIElement>();
            result.transform.localRotation = Quaternion.Euler(0, 0, 0);
            result.Create(item);
            // A new element becomes the first child of its list. The blocks below then move the
            // death counter and advisor bible elements back to the top of their own parents.
            result.transform.SetAsFirstSibling();

            if (item.Code == ItemCode.DeathCounter)
            {
                // The death counter item keeps a reference to its element so it can update it.
                Player.Instance.Inventory.DeathCounterItem.UIElement = result;
                Player.Instance.Inventory.DeathCounterItem.SetToDeathCounter();
            }
            else
            {
                if (Player.Instance.Inventory.DeathCounterItem != null && Player.Instance.Inventory.DeathCounterItem.UIElement != null)
                {
                    Player.Instance.Inventory.DeathCounterItem.UIElement.transform.SetAsFirstSibling();
                }
            }
            if (item.Code == ItemCode.AdvisorBible)
            {
                Player.Instance.Inventory.AdvisorBible.UIElement = result;
                Player.Instance.Inventory.AdvisorBible.UpdateState();
            }
            else
            {
                if (Player.Instance.Inventory.AdvisorBible != null && Player.Instance.Inventory.AdvisorBible.UIElement != null)
                {
                    Player.Instance.Inventory.AdvisorBible.UIElement.transform.SetAsFirstSibling();
                }
            }

            // The new item becomes the remembered code for its tab, so switching to that tab
            // selects the newest item.
            if(item.IsReadable)
            {
                lastSelectedReadableCode = item.Code;
            }
            else
            {
                lastSelectedItemCode = item.Code;
            }
            Debug.Log("InventoryCanvas.AddInventoryItem finished, item: " + item.ToString() + ", created UI item: " + result.ToString());

        }
        else
        {
            Debug.Log("Inventory item list is not initialized yet, creating all items");
            CreateItems();
            Debug.Log("InventoryCanvas.AddInventoryItem finished");
        }
    }

    private void CloseAndNavigateToLoadScene()
    {
        GameManager.Instance.CloseGameAndNavigateToLoad();
    }

    /// <summary>
    /// Runs every frame. It mirrors the inventory selection into the panels, handles closing, the
    /// dev panel and, for controllers, navigation.
    /// </summary>
    void Update()
    {
        if (Player.Instance != null)
        {
            // Keeps trying to build the list until Player.Instance exists.
            if (!isInitialized)
            {
                readingCanvasFilledForItem = false;
                CreateItems();
            }
            if (Player.Instance.Inventory != null && Player.Instance.Inventory.SelectedItem != null)
            {                
                if (Player.Instance.Inventory.SelectedItem.IsReadable)
                {
                    // The reading text is refilled only when the selected readable changes or the
                    // cache has been cleared. For example, switching from Book1 to Book2 refills
                    // once, and later frames skip this block.
                    if (lastSelectedReadableCode != Player.Instance.Inventory.SelectedItem.Code || !readingCanvasFilledForItem)
                    {                        
                        lastSelectedReadableCode = Player.Instance.Inventory.SelectedItem.Code;
                        Player.Instance.StartReading(lastSelectedReadableCode);
                        // Ordinary readables are paged through Player. The advisor bible's text
                        // comes from the current scene.
                        if (lastSelectedReadableCode != ItemCode.AdvisorBible)
                        {                                                   
                            Player.Instance.StartReading(lastSelectedReadableCode);
                            readingPanelTextUI.text = Player.Instance.GetReadItemCurrentPageText(lastSelectedReadableCode);
                            readableItemName.text = Player.Instance.Inventory.SelectedItem.DisplayName;
                        }
                        else
                        {
                            biblePanelTextUI.text = Player.Instance.GetCurrentScene.GetAdvisorBibleContent();
                        }
                        readingCanvasFilledForItem = true;
                    }
                    // Exactly one of the two reading canvases is active, chosen by whether the
                    // code is AdvisorBible.
                    normalReadingCanvas.SetActive(lastSelectedReadableCode != ItemCode.AdvisorBible);
                    bibleReadingCanvas.SetActive(lastSelectedReadableCode == ItemCode.AdvisorBible);
                    // Each page button is shown only when Player reports that a previous or next
                    // page exists.
                    pageBackBtn.gameObject.SetActive(Player.Instance.IsReadablePrevPageAvailable());
                    pageForwardBtn.gameObject.SetActive(Player.Instance.IsReadableNextPageAvailable());
                    selectedItemPanel.SetActive(false);                    

                    if(lastSelectedReadableCode == ItemCode.AdvisorBible)
                    {
                        // After more than 2 s of unscaled time on the bible, the scene's active
                        // hint is marked as read. The IsAdvisorBibleInfoAlreadyRead check stops it
                        // from being marked again.
                        adviserBibleTimer += Time.unscaledDeltaTime;
                        if(adviserBibleTimer > 2f)
                        {
                            if(Player.Instance.GetCurrentScene.IsAdvisorBibleInfoActive && !Player.Instance.GetCurrentScene.IsAdvisorBibleInfoAlreadyRead)
                            {
                                Player.Instance.GetCurrentScene.AdvisorBibleHintHasBeenRead();
                            }
                        }                        
                    }
                    else
                    {
                        adviserBibleTimer = 0f;
                    }

                    // Controller paging writes the new page text directly instead of clearing the
                    // cache. At most one direction is handled per frame, and only while that page
                    // button is visible.
                    if (Settings.IsControllerInput)
                    {
                        if (pageBackBtn.gameObject.activeSelf && Player.Instance.GetInputAction("PageBack"))
                        {
                            Player.Instance.DoReadablePagePrev();
                            readingPanelTextUI.text = Player.Instance.GetReadItemCurrentPageText(lastSelectedReadableCode);
                        }
                        else if (pageForwardBtn.gameObject.activeSelf && Player.Instance.GetInputAction("PageForward"))
                        {
                            Player.Instance.DoReadablePageNext();
                            readingPanelTextUI.text = Player.Instance.GetReadItemCurrentPageText(lastSelectedReadableCode);
                        }                        
                    }
                }
                else if (!IsWeaponLikeItem(Player.Instance.Inventory.SelectedItem) || Player.Instance.Inventory.SelectedItem.Code == ItemCode.Torch)
                {
                    readingCanvasFilledForItem = false;
                    lastSelectedItemCode = Player.Instance.Inventory.SelectedItem.Code;
                    selectedItemPanel.SetActive(true);
                    normalReadingCanvas.SetActive(false);
                    bibleReadingCanvas.SetActive(false);
                    nameLabel.text = Player.Instance.Inventory.SelectedItem.DisplayName;
                    if (Player.Instance.Inventory.SelectedItem.ShowQuantity)
                    {
                        quantityLabel.text = Player.Instance.Inventory.SelectedItem.Quantity.ToString();
                    }
                    else
                    {
                        quantityLabel.text = string.Empty;
                    }

                    // Visibility is set here: "Use" for usable items, "Read" for readables,
                    // otherwise the button is hidden. The switch below only replaces the label
                    // text.
                    if (Player.Instance.Inventory.SelectedItem.CanBeUsedInInventory)
                    {
                        useButton.gameObject.SetActive(true);
                        useButtonText.text = TextAssetsManager.GetText("Use");
                    }
                    else if(Player.Instance.Inventory.SelectedItem.IsReadable)
                    {
                        useButton.gameObject.SetActive(true);
                        useButtonText.text = TextAssetsManager.GetText("Read");
                    }
                    else
                    {
                        useButton.gameObject.SetActive(false);
                    }
                    // specials
                    switch (Player.Instance.Inventory.SelectedItem.Code)
                    {
                        case ItemCode.Torch:
                        case ItemCode.Pistol:
                        case ItemCode.Rifle:
                        case ItemCode.Crowbar:
                        case ItemCode.Machete:
                        case ItemCode.Crossbow:
                        case ItemCode.OilLamp:
                            // Equippable items read "Pack" when already in hand and "Equip"
                            // otherwise.
                            if (Player.Instance.ItemInHand != Player.Instance.Inventory.SelectedItem.Code)
                            {
                                useButtonText.text = TextAssetsManager.GetText("Equip");
                            }
                            else
                            {
                                useButtonText.text = TextAssetsManager.GetText("Pack");
                            }
                            break;
                        case ItemCode.FilledFlask:
                        case ItemCode.Medicine:
                        case ItemCode.DeathCounter:
                            useButtonText.text = TextAssetsManager.GetText("Drink");
                            break;
                        case ItemCode.DarkSouls:
                            useButtonText.text = TextAssetsManager.GetText("Open");
                            break;
                    }                    
                    // Disabled user control hides the use button, whatever the label logic chose.
                    if (GameManager.Instance.UserControlDisabled)
                    {
                        useButton.gameObject.SetActive(false);
                    }
                    adviserBibleTimer = 0f;
                }
                firstFrameWithNoSelectedObject = true;
            }
            else
            {
                // On the first frame without a selection, the detail panel stays visible; on the
                // next it is hidden. The labels and use button are cleared right away in both
                // cases.
                if(firstFrameWithNoSelectedObject)
                {
                    firstFrameWithNoSelectedObject = false;
                }
                else
                {
                    selectedItemPanel.SetActive(false);

                }                
                nameLabel.text = string.Empty;
                quantityLabel.text = string.Empty;
                useButton.gameObject.SetActive(false);
                adviserBibleTimer = 0f;
            }
        }
        if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape) || (Player.Instance != null && Player.Instance.GetInputAction("Back")) || Input.GetKeyDown(KeyCode.I) || 
            Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt))
        {
            if (!GameManager.Instance.UserControlDisabled)
            {
                MusicManager.Instance.PlayButtonClickEffect();
                GameManager.Instance.InventoryClosed();
            }
        }

        // The dev panel only works in dev mode. Its scene, health and death-count labels refresh
        // every frame while it is open.
        if(Player.Instance != null && Player.Instance.IsInDEVMode)
        {
            if(DEVStuffsPanel.activeSelf)
            {
                currentSceneNameLabel.text = SceneManager.GetActiveScene().name;
                healthLabel.text = Player.Instance.Health.ToString();
                deathcounterlabel.text = GameState.GetDeathCounter().ToString();
                if(Input.GetKeyDown(KeyCode.LeftShift)) // close on Left Shift key
                {
                    DEVStuffsPanel.SetActive(false);
                }
            }
            else if(Input.GetKeyDown(KeyCode.LeftShift)) // open on Left Shift key
            {
                DEVStuffsPanel.SetActive(true);
            }
        }

        if(Settings.IsControllerInput)            
        {
            ControllerBasedInput();
        }

        // Cleared at the end of the first frame, after ControllerBasedInput has already read it.
        if (firstOpening)
        {
            firstOpening = false;
        }
    }

    /// <summary>
    /// Handles controller tab switching, keeps UI focus on the selected item's button, moves the
    /// selection by direction and triggers use on OK.
    /// </summary>
    private void ControllerBasedInput()
    {
        // Only the visible tab listens for the switch action. On the first frame the visible tab
        // is selected again so its remembered item is restored.
        if (ItemsRoot.activeSelf)
        {            
            if (firstOpening)
            {
                SelectItemsTab();
            }
            if (Player.Instance.GetInputAction("SelectNotes"))
            {
                MusicManager.Instance.PlayButtonClickEffect();
                SelectReadableTab();
            }            
        }
        else if (ReadableRoot.activeSelf)
        {
            if (firstOpening)
            {
                SelectReadableTab();
            }
            if (Player.Instance.GetInputAction("SelectItems"))
            {
                MusicManager.Instance.PlayButtonClickEffect();
                SelectItemsTab();
            }
        }

        Selectable targetToSelect = null;

        if(Player.Instance.Inventory.SelectedItem != null)
        {
            // The same filter as AddInventoryItem: only items that have a list element can receive
            // focus.
            if ((!Player.Instance.Inventory.SelectedItem.IsWeapon && Player.Instance.Inventory.SelectedItem.Code != ItemCode.Medicine) ||
                Player.Instance.Inventory.SelectedItem.Code == ItemCode.Torch)
            {
                // the selected item's button has to be selected
                targetToSelect = Player.Instance.Inventory.SelectedItem.UIElement.selectBtn;
                if (targetToSelect != null)
                {
                    targetToSelect.Select();
                }
            }
        }
        else
        {
            // With no selection, the first child of the active tab root is checked; if it is a
            // button whose parent carries an InventoryItemUIElement, that item is selected and
            // focused.
            Transform rootTransform = ItemsRoot.activeSelf ? ItemsRoot.transform : ReadableRoot.transform;
            if (rootTransform != null && rootTransform.GetChildCount() > 0)
            {
                Transform firstChild = rootTransform.GetChild(0);
                if (firstChild != null && firstChild.GetComponent<Button>() != null)
                {
                    InventoryItemUIElement item = firstChild.transform.parent.gameObject.GetComponent<InventoryItemUIElement>();
                    if (item != null)
                    {
                        Player.Instance.Inventory.SelectItem(item.ItemToShow);
                        item.selectBtn.Select();
                    }
                }                
            }
        }

        // Falls back to the first element in the active tab's content list. The inventory
        // selection is only forced when nothing is selected.
        if(targetToSelect == null)
        {
            var contentRoot = ItemsRoot.activeSelf ? contentList : readableContentList;
            var firstUIElement = contentRoot.GetComponentInChildren<InventoryItemUIElement>();
            if(firstUIElement != null)
            {
                targetToSelect = firstUIElement.selectBtn;
                if(Player.Instance.Inventory.SelectedItem == null)
                {
                    Player.Instance.Inventory.SelectItem(firstUIElement.ItemToShow);
                }
            }
        }              

        // Moves are limited to one per 0.125 s, so a held stick steps through at most about 8
        // items a second. Right, left, up and down are tested in that order and only the first
        // match is used; axes count past ±0.1.
        if (targetToSelect != null && Time.unscaledTime - lastSelectionChangeTime > 0.125f)
        {
            bool selectionDone = false;
            Selectable nextSelectable = null;
            if (Player.Instance.GetInputAction("Move Right") || Player.Instance.GetInputAxis("UIHorizontal") > 0.1f)
            {
                nextSelectable = targetToSelect.FindSelectableOnRight();
            }
            else if (Player.Instance.GetInputAction("Move Left") || Player.Instance.GetInputAxis("UIHorizontal") < -0.1f)
            {
                nextSelectable = targetToSelect.FindSelectableOnLeft();
            }
            else if (Player.Instance.GetInputAction("Move Up") || Player.Instance.GetInputAxis("UIVertical") > 0.1f)
            {
                nextSelectable = targetToSelect.FindSelectableOnUp();
            }
            else if (Player.Instance.GetInputAction("Move Down") || Player.Instance.GetInputAxis("UIVertical") < -0.1f)
            {
                nextSelectable = targetToSelect.FindSelectableOnDown();
            }

            // A neighbour is accepted only if it is a Button whose parent carries an
            // InventoryItemUIElement. The inventory selection follows it, and the next Update
            // refreshes the panels.
            if (nextSelectable != null && nextSelectable is Button && nextSelectable.transform.parent != null)
            {
                InventoryItemUIElement item = nextSelectable.transform.parent.gameObject.GetComponent<InventoryItemUIElement>();
                if (item != null)
                {
                    Player.Instance.Inventory.SelectItem(item.ItemToShow);
                    item.selectBtn.Select();
                    lastSelectionChangeTime = Time.unscaledTime;
                }
            }            
        }
        // Uses the selected item on each frame the OK action is reported.
        if (Player.Instance.GetInputAction("OK"))
        {
            UseSelectedItem();
        }
    }
    /// <summary>
    /// Plays the click sound and passes the use to the inventory; does nothing when the player or
    /// inventory is missing.
    /// </summary>
    public void UseSelectedItem()
    {
        if (Player.Instance != null && Player.Instance.Inventory != null)
        {
            MusicManager.Instance.PlayButtonClickEffect();
            Player.Instance.Inventory.UseSelectedItem();
        }
    }
    
    /// <summary>
    /// Runs each time the screen is enabled: it hides the detail and dev panels, resets the move
    /// limiter and refreshes the advisor bible's state. Player.Instance is read without a null
    /// check here.
    /// </summary>
    private void OnEnable()
    {
        selectedItemPanel.SetActive(false);
        DEVStuffsPanel.SetActive(false);
        lastSelectionChangeTime = -1f;

        if(Player.Instance.Inventory.AdvisorBible != null)
        {
            Player.Instance.Inventory.AdvisorBible.UpdateState();
        }        
    }

    /// <summary>
    /// Shows the items list and hides the notes list and both reading canvases. It then restores
    /// the last item if the player still holds it, otherwise clears the selection. Clearing the
    /// reading flag makes a return to notes refill the text.
    /// </summary>
    public void SelectItemsTab()
    {
        ItemsRoot.SetActive(true);
        ReadableRoot.SetActive(false);
        bibleReadingCanvas.SetActive(false);
        normalReadingCanvas.SetActive(false);
        controllerIconsForItemsTab.SetActive(Settings.IsControllerInput);
        notControllerIconsForItemsTab.SetActive(!Settings.IsControllerInput);
        readingCanvasFilledForItem = false;

        if (lastSelectedItemCode != ItemCode.None && Player.Instance.Inventory.HasItem(lastSelectedItemCode))
        {
            Player.Instance.Inventory.SelectItemByCode(lastSelectedItemCode);
        }        
        else
        {
            Player.Instance.Inventory.DeSelect();
        }
    }
    /// <summary>
    /// Shows the notes list without touching the reading canvases; Update turns the right one on
    /// once a readable is selected. The remembered readable is restored if still held, otherwise
    /// the selection is cleared.
    /// </summary>
    public void SelectReadableTab()
    {
        ItemsRoot.SetActive(false);
        ReadableRoot.SetActive(true);
        controllerIconsForNotesTab.SetActive(Settings.IsControllerInput);
        notControllerIconsForNotesTab.SetActive(!Settings.IsControllerInput);
        readingCanvasFilledForItem = false;

        if (lastSelectedReadableCode != ItemCode.None && Player.Instance.Inventory.HasItem(lastSelectedReadableCode))
        {
            Player.Instance.Inventory.SelectItemByCode(lastSelectedReadableCode);
        }
        else
        {
            Player.Instance.Inventory.DeSelect();
        }
    }
}
