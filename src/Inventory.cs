/*
 * Keeps the player's item list as a Unity component. AddItem turns an ItemCode into an
 * InventoryItem built from the matching inspector prefab and icon, either as a new entry or, for
 * ammunition, medicine and flasks, by adding to the entry already held. AddItemWithPopup and
 * AddItemWithoutPopup wrap AddItem, register the entry with inventoryCanvas and park its model
 * under the popup root or the inventory root. The popup path leaves merging ammo into its weapon,
 * and removing read-only entries, to PopupClosed through the lastAddedItem fields. SelectItem,
 * DeSelect and UseSelectedItem track one selected entry, show only its model and drive the
 * player's hand object, while list order keeps a death counter first and newer entries ahead of
 * older ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Relies on Player.Instance and GameManager.Instance being present whenever items are added,
/// selected or used, because every creation path parents models under
/// Player.Instance.inventoryUIRoot and every use path ends in a GameManager or Player call.
/// </summary>
public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Each prefab and icon pair below feeds one AddItem case. The prefab is instantiated as the
    /// entry's model under the player's inventory root, and the sprite is stored as the entry's
    /// inventoryIcon. An unassigned prefab makes that case throw at Instantiate instead of adding
    /// the item.
    /// </summary>
    public GameObject medicineItemPrefab;
    public Sprite medicineItemIcon;

    /// <summary>
    /// The pistol entry takes its Quantity from the amount passed to AddItem and shows it. Pistol
    /// bullets picked up separately are later folded into this entry by PopupClosed or
    /// AddItemWithoutPopup.
    /// </summary>
    public GameObject pistolItemPrefab;
    public Sprite pistolItemIcon;

    public GameObject rifleItemPrefab;
    public Sprite rifleItemIcon;

    public GameObject crossbowItemPrefab;
    public Sprite crossbowItemIcon;

    public GameObject torchItemPrefab;
    public Sprite torchItemIcon;

    public GameObject urnaItemPrefab;
    public Sprite urnaItemIcon;

    /// <summary>
    /// Shared by the Mirror and EmpoweredMirror cases. The empowered version toggles child objects
    /// of this same prefab instead of using a prefab of its own, and it also reuses this icon.
    /// </summary>
    public GameObject mirrorItemPrefab;
    public Sprite mirrorItemIcon;

    public GameObject necronomiconItemPrefab;
    public Sprite necronomiconItemIcon;

    public GameObject pistolBulletItemPrefab;
    public Sprite pistolBulletItemIcon;

    public GameObject rifleBulletItemPrefab;
    public Sprite rifleBulletItemIcon;

    public GameObject crossbowArrowsItemPrefab;
    public Sprite crossbowArrowsItemIcon;

    public GameObject fonografItemPrefab;
    public Sprite fonografItemIcon;

    public GameObject chainsawItemPrefab;
    public Sprite chainsawItemIcon;

    public GameObject key1ItemPrefab;
    public Sprite key1ItemIcon;

    public GameObject key2ItemPrefab;
    public Sprite key2ItemIcon;

    public GameObject book1ItemPrefab;
    public Sprite book1ItemIcon;

    public GameObject book2ItemPrefab;
    public Sprite book2ItemIcon;

    public GameObject book3ItemPrefab;
    public Sprite book3ItemIcon;

    public GameObject oilcanItemPrefab;
    public Sprite oilcanItemIcon;

    public GameObject candleItemPrefab;
    public Sprite candleItemIcon;

    public GameObject potItemPrefab;
    public Sprite potItemIcon;

    public GameObject dollItemPrefab;
    public Sprite dollItemIcon;

    public GameObject oilLampItemPrefab;
    public Sprite oilLampItemIcon;

    public GameObject mazeMapItemPrefab;
    public Sprite mazeMapItemIcon;

    public GameObject blueVaseItemPrefab;
    public Sprite blueVaseItemIcon;

    public GameObject greenVaseItemPrefab;
    public Sprite greenVaseItemIcon;

    public GameObject yellowVaseItemPrefab;
    public Sprite yellowVaseItemIcon;

    public GameObject pinkVaseItemPrefab;
    public Sprite pinkVaseItemIcon;

    public GameObject matchesItemPrefab;
    public Sprite matchesItemIcon;

    public GameObject crowbarItemPrefab;
    public Sprite crowbarItemIcon;

    public GameObject libraryLetterOriginalItemPrefab;
    public Sprite libraryLetterOriginalItemIcon;

    public GameObject libraryLetterRewrittenItemPrefab;
    public Sprite libraryLetterRewrittenItemIcon;

    public GameObject atticLetterItemPrefab;
    public Sprite atticLetterItemIcon;

    /// <summary>
    /// Used by the PenWithoutBlood case; the blood variant has its own pair below.
    /// </summary>
    public GameObject penItemPrefab;
    public Sprite penItemIcon;

    public GameObject penWithBloodItemPrefab;
    public Sprite penWithBloodItemIcon;

    public GameObject poundingBoxItemPrefab;
    public Sprite poundingBoxItemIcon;

    public GameObject coinItemPrefab;
    public Sprite coinItemIcon;

    public GameObject wireItemPrefab;
    public Sprite wireItemIcon;

    public GameObject bellItemPrefab;
    public Sprite bellItemIcon;

    public GameObject noteForBellItemPrefab;
    public Sprite noteForBellItemIcon;

    public GameObject macheteItemPrefab;
    public Sprite macheteItemIcon;

    public GameObject ropeItemPrefab;
    public Sprite ropeItemIcon;

    public GameObject emptyFlaskItemPrefab;
    public Sprite emptyFlaskItemIcon;

    public GameObject filledFlaskItemPrefab;
    public Sprite filledFlaskItemIcon;

    public GameObject noteForSecretLabItemPrefab;
    public Sprite noteForSecretLabItemIcon;

    public GameObject darkSoulsItemPrefab;
    public Sprite darkSoulsItemIcon;

    public GameObject diaryNote1ItemPrefab;
    public Sprite diaryNote1ItemIcon;

    public GameObject diaryNote2ItemPrefab;
    public Sprite diaryNote2ItemIcon;

    public GameObject diaryNote3ItemPrefab;
    public Sprite diaryNote3ItemIcon;

    public GameObject candleSnufferItemPrefab;
    public Sprite candleSnufferItemIcon;

    public GameObject introLetterItemPrefab;
    public Sprite introLetterItemIcon;

    public GameObject luggageItemPrefab;
    public Sprite luggageItemIcon;

    public GameObject padreCellDoorKeyItemPrefab;
    public Sprite padreCellDoorKeyItemIcon;

    public GameObject key3ItemPrefab;
    public Sprite key3ItemIcon;

    public GameObject key4ItemPrefab;
    public Sprite key4ItemIcon;

    public GameObject key5ItemPrefab;
    public Sprite key5ItemIcon;

    public GameObject key6ItemPrefab;
    public Sprite key6ItemIcon;

    public GameObject keysCellarItemPrefab;
    public Sprite keysCellarItemIcon;

    public GameObject notebook1ItemPrefab;
    public Sprite notebook1ItemIcon;

    public GameObject notebook2ItemPrefab;
    public Sprite notebook2ItemIcon;

    public GameObject candleSecretDoorItemPrefab;
    public Sprite candleSecretDoorItemIcon;

    public GameObject sandClockItemPrefab;
    public Sprite sandClockItemIcon;

    public GameObject watchItemPrefab;
    public Sprite watchItemIcon;

    public GameObject clockPendulumItemPrefab;
    public Sprite clockPendulumItemIcon;

    public GameObject clockPendulumDeformedItemPrefab;
    public Sprite clockPendulumDeformedItemIcon;

    public GameObject hellraiserBoxItemPrefab;
    public Sprite hellraiserBoxItemIcon;

    public GameObject knifeItemPrefab;
    public Sprite knifeItemIcon;

    public GameObject portraitFemaleItemPrefab;
    public Sprite portraitFemaleItemIcon;

    public GameObject portraitMaleItemPrefab;
    public Sprite portraitMaleItemIcon;

    public GameObject alcoholBottleItemPrefab;
    public Sprite alcoholBottleItemIcon;

    public GameObject newspaperItemPrefab;
    public Sprite newspaperItemIcon;

    public GameObject detectiveNotebookItemPrefab;
    public Sprite detectiveNotebookItemIcon;

    public GameObject detectiveLostDiaryItemPrefab;
    public Sprite detectiveLostDiaryItemIcon;

    public GameObject detectiveLostDiaryReadableItemPrefab;
    public Sprite detectiveLostDiaryReadableItemIcon;

    public GameObject pinItemPrefab;
    public Sprite pinItemIcon;

    public GameObject chickenItemPrefab;
    public Sprite chickenItemIcon;

    public GameObject hamItemPrefab;
    public Sprite hamItemIcon;

    public GameObject meatBucketItemPrefab;
    public Sprite meatBucketItemIcon;

    public GameObject bearTrapItemPrefab;
    public Sprite bearTrapItemIcon;

    public GameObject noteBenedictusRitualItemPrefab;
    public Sprite noteBenedictusRitualItemIcon;

    public GameObject boneItemPrefab;
    public Sprite boneItemIcon;

    public GameObject heartItemPrefab;
    public Sprite heartItemIcon;

    public GameObject patBookItemPrefab;
    public Sprite patBookItemIcon;

    public GameObject sheetMusicUpsideDownPrefab;
    public Sprite sheetMusicUpsideDownIcon;

    public GameObject tornDiaryPrefab;
    public Sprite tornDiaryIcon;

    public GameObject tornDiarySheetsPrefab;
    public Sprite tornDiarySheetsIcon;

    public GameObject gombocMesePrefab;
    public Sprite gombocMeseIcon;

    public GameObject beatingHartItemPrefab;
    public Sprite beatingHeartItemIcon;

    public GameObject secretRoomLetterPrefab;
    public Sprite secretRoomLetterIcon;

    public GameObject brokenRoseryPrefab;
    public Sprite brokenRoseryIcon;

    public GameObject goldenGlassesPrefab;
    public Sprite goldenGlassesIcon;

    /// <summary>
    /// The death counter entry takes its icon from the DeathCounterInventoryItem component on the
    /// instantiated prefab, its inventoryIcons[0], not from a sprite field of this class.
    /// </summary>
    public GameObject deathcounterPrefab;
    public Sprite[] deathCounterIcon;

    public GameObject sheetMusicRedemptionPrefab;
    public Sprite sheetMusicRedemptionIcon;

    public GameObject advisorBiblePrefab;
    public Sprite advisorBibleIcon;

    public GameObject bibleLetterPrefab;
    public Sprite bibleLetterIcon;

    public GameObject mirrorWorld08ChestLetterPrefab;
    public Sprite mirrorWorld08ChestLetterIcon;

    public GameObject wcPumpPrefab;
    public Sprite wcPumpIcon;

    public GameObject super8CapPrefab;
    public Sprite super8CapIcon;

    public GameObject coalColdPrefab;
    public Sprite coalColdIcon;

    public GameObject coalHotPrefab;
    public Sprite coalHotIcon;

    public GameObject sonataOfHealingPrefab;
    public Sprite sonataOfHealingIcon;

    public GameObject mirrorShard1Prefab;
    public Sprite mirrorShard1Icon;

    public GameObject mirrorShard2Prefab;
    public Sprite mirrorShard2Icon;

    public GameObject mirrorShard3Prefab;
    public Sprite mirrorShard3Icon;

    public GameObject mirrorShard4Prefab;
    public Sprite mirrorShard4Icon;

    public GameObject mirrorShard5Prefab;
    public Sprite mirrorShard5Icon;

    /// <summary>
    /// Unlike EmpoweredMirror, the EmpoweredMirror2 code has its own prefab and icon and gets no
    /// child toggling when it is created.
    /// </summary>
    public GameObject empoweredMirror2Prefab;
    public Sprite empoweredMirror2Icon;

    public GameObject servantRoomDiaryPrefab;
    public Sprite servantRoomDiaryIcon;


    /// <summary>
    /// Live list of owned entries, created in Awake. AddItem keeps its order: a DeathCounter entry
    /// sits at index 0 and every other new entry is inserted right after it, or at index 0 when
    /// there is none, so the newest item comes first. GetItemByCode and HasItem scan it front to
    /// back.
    /// </summary>
    private List<InventoryItem> items;

    /// <summary>
    /// The entry whose model is currently shown. SelectItem sets it, DeSelect and
    /// RemoveSelectedItem clear it, and UseSelectedItem plus the icon and quantity getters read it.
    /// Null means nothing is selected.
    /// </summary>
    public InventoryItem SelectedItem
    {
        get;
        private set;
    }

    /// <summary>
    /// Component on the death counter's instantiated prefab, captured once when the DeathCounter
    /// entry is first created. AddItemWithoutPopup later copies that entry's UIElement onto it.
    /// </summary>
    public DeathCounterInventoryItem DeathCounterItem
    {
        get;
        private set;
    }

    /// <summary>
    /// Component on the advisor bible's instantiated prefab, captured when that entry is first
    /// created. AddItemWithoutPopup copies the entry's UIElement onto it in the same way as for the
    /// death counter.
    /// </summary>
    public AdvisorBible AdvisorBible
    {
        get;
        private set;
    }

    private Vector3 objectLocalPosition = new Vector3(0.66f, 0.97f, 4.66f);

    /// <summary>
    /// Time.time at the last change of selection. SelectItem compares a repeated click on the same
    /// entry against it to emulate a double click.
    /// </summary>
    private float lastTimeSelect = 0f;

    /// <summary>
    /// Entry from the most recent AddItemWithPopup or AddItemWithoutPopup call that returned one.
    /// PopupClosed finishes its placement, merging or removal and then sets it back to null.
    /// </summary>
    private InventoryItem lastAddedItem = null;

    /// <summary>
    /// Set from onlyForRead in AddItemWithPopup, and forced true in PopupClosed when picked-up ammo
    /// is folded into a held weapon. When true, PopupClosed removes and destroys lastAddedItem
    /// instead of returning its model to the inventory.
    /// </summary>
    private bool lastAddedItemShouldBeRemovedWhenPopupClosed = false;

    /// <summary>
    /// Found-item popup whose name, quantity and button texts AddItemWithPopup fills and
    /// PopupClosed clears.
    /// </summary>
    public InventoryPopup foundItemPopup;

    /// <summary>
    /// Receives each entry that has no UIElement yet, so the UI list gets one element per entry,
    /// not one per pickup.
    /// </summary>
    public InventoryCanvas inventoryCanvas;

    void Awake()
    {
        // Created in Awake, which Unity runs before any Start, so other components can add items
        // from their own Start methods without hitting a null list.
        this.items = new List<InventoryItem>();
    }

    // Use this for initialization
    void Start ()
    {
		
	}

    public InventoryItem AddItem(ItemCode itemCode)
    {
        // Adds a single unit. The result follows the same rules as the two-argument overload: the
        // created or topped-up entry, or null.
        return AddItem(itemCode, 1);
    }

    public InventoryItem AddItem(ItemCode itemCode, int quantity)
    {
        // Logged at start and end so a null result can be traced back to the code and quantity
        // that produced it.
        Debug.Log(
            string.Format("Inventory.AddItem started, item: {0}, quantity: {1}", itemCode.ToString(), quantity)
            );

        // Stays null unless a case creates a new entry or tops up a stacking one. The block after
        // the switch keys everything off it, and the method returns it unchanged.
        InventoryItem createdItem = null;

        // First entry with the same code, or null. Each case uses it to choose between creating an
        // entry and adding to the held one, and non-stacking cases treat a non-null value as
        // already owned.
        InventoryItem alreadyExistingItem = this.GetItemByCode(itemCode);
        // Dropping the selection first keeps SelectedItem from pointing at an entry whose model
        // the block after the switch moves and hides, which it does for every stacking code that
        // finds an existing entry.
        if (alreadyExistingItem != null && alreadyExistingItem == this.SelectedItem)
        {
            this.DeSelect();
        }

        // Taking the pistol while pistol bullets are selected also drops the selection, because
        // PopupClosed or AddItemWithoutPopup then fold the bullet entry into the pistol and
        // destroy it.
        if (itemCode == ItemCode.Pistol &&
            this.SelectedItem != null &&
            this.SelectedItem.Code == ItemCode.PistolBullet)
        {
            DeSelect();
        }

        // Same rule for a rifle taken while rifle bullets are selected, since that bullet entry is
        // merged and destroyed too.
        if (itemCode == ItemCode.Rifle &&
            this.SelectedItem != null &&
            this.SelectedItem.Code == ItemCode.RifleBullet)
        {
            DeSelect();
        }

        // Same rule for a crossbow taken while arrows are selected.
        if (itemCode == ItemCode.Crossbow &&
            this.SelectedItem != null &&
            this.SelectedItem.Code == ItemCode.CrossbowArrow)
        {
            DeSelect();
        }

        // Every case follows one pattern: only when no entry with the code exists, build a new
        // InventoryItem, look up its display text through TextAssetsManager, instantiate its
        // prefab under the player's inventory UI root and attach its icon. Cases differ in flags,
        // quantity handling, pickup sound and a few component hookups. A code with no case here
        // leaves createdItem null.
        switch (itemCode)
        {

            case ItemCode.Pistol:
                
                    // Already holding a pistol leaves createdItem null, so the quantity passed
                    // with a second pistol is dropped rather than added. On first pickup the
                    // amount goes into Quantity and is shown, and one of two ammo pickup sounds
                    // plays.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Pistol");
                        createdItem.Quantity = quantity;
                        createdItem.ShowQuantity = true;
                        // The position given to Instantiate is in world space; the block after the
                        // switch overwrites it with a fixed local offset, so the zero vector here
                        // has no lasting effect.
                        createdItem.inventoryDisplayObject =  Instantiate(this.pistolItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.pistolItemIcon;
                        // IsWeapon is set for Pistol, Rifle, Crossbow, Torch, Crowbar and Machete
                        // only; Knife and Chainsaw do not get it.
                        createdItem.IsWeapon = true;
                        PlayAmmoWeaponPickupSound();
                    }
                
            break;

            case ItemCode.Rifle:
                
                    // Same as the pistol case: a second rifle returns null and its quantity is
                    // lost, while the first one starts with the passed quantity, shows it and
                    // plays an ammo pickup sound.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Rifle");
                    createdItem.Quantity = quantity;
                    createdItem.ShowQuantity = true;
                        createdItem.inventoryDisplayObject = Instantiate(this.rifleItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.rifleItemIcon;
                        createdItem.IsWeapon = true;
                        PlayAmmoWeaponPickupSound();
                    }
                

            break;

            case ItemCode.Crossbow:
               
                    // Like the rifle case, with the passed quantity stored and shown on first
                    // pickup, except that no pickup sound is played here.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Crossbow");
                    createdItem.Quantity = quantity;
                    createdItem.ShowQuantity = true;
                        createdItem.inventoryDisplayObject =  Instantiate(this.crossbowItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.crossbowItemIcon;
                        createdItem.IsWeapon = true;
                    }
                

            break;

            case ItemCode.CrossbowArrow:
               
                    // Arrows stack: a repeat pickup adds to the held entry and returns that entry,
                    // for example 4 held plus 3 picked up leaves Quantity 7 on the same object.
                    // They are not usable from the inventory, and unlike the bullet cases no sound
                    // plays.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("CrossbowArrow");
                        createdItem.Quantity = quantity;
                        createdItem.ShowQuantity = true;
                        createdItem.inventoryDisplayObject =  Instantiate(this.crossbowArrowsItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.crossbowArrowsItemIcon;
                    }
                    else
                    {
                    alreadyExistingItem.Quantity += quantity;
                        createdItem = alreadyExistingItem;
                    }
                

            break;

            case ItemCode.Torch:
               
                    // Torch quantity is fixed at 1 and hidden whatever amount is passed. It is
                    // flagged as a weapon, and UseSelectedItem only raises it outside puzzle mode.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Torch");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.torchItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.torchItemIcon;
                        createdItem.IsWeapon = true;
                    }
                

            break;

            case ItemCode.Urna:
                
                    // The display text key is Urn, which differs from the code's name; the entry
                    // is single-copy with quantity fixed at 1.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Urn");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.urnaItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.urnaItemIcon;
                    }
                

            break;

            case ItemCode.Mirror:
               
                    // A held Mirror blocks a second one. After ChangeMirrorItemToMagical recodes
                    // that entry to EmpoweredMirror, adding Mirror again finds no match and
                    // creates a fresh plain mirror.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Mirror");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.mirrorItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.mirrorItemIcon;
                    }
                

            break;

            case ItemCode.EmpoweredMirror:

                // Reuses the plain mirror prefab and icon and switches the MirrorItem children so
                // the portal version shows, the same visual result ChangeMirrorItemToMagical gives
                // a held mirror. An EmpoweredMirror entry already held, including one recoded from
                // Mirror, blocks a second.
                if (alreadyExistingItem == null)
                {
                    createdItem = new InventoryItem();
                    createdItem.CanBeUsedInInventory = true;
                    createdItem.Code = itemCode;
                    createdItem.DisplayName = TextAssetsManager.GetText("EmpoweredMirror");
                    createdItem.Quantity = 1;
                    createdItem.ShowQuantity = false;
                    createdItem.inventoryDisplayObject = Instantiate(this.mirrorItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                    createdItem.inventoryIcon = this.mirrorItemIcon;
                    // GetComponent here expects the mirror prefab to carry a MirrorItem with both
                    // the normal and the portal child assigned; otherwise these two lines throw.
                    MirrorItem mirror = createdItem.inventoryDisplayObject.GetComponent<MirrorItem>();
                    mirror.normalMirror.SetActive(false);
                    mirror.portalMirror.SetActive(true);
                }


                break;

            case ItemCode.Necronomicon:
                
                    // Single-copy pattern: the quantity argument is ignored, Quantity is fixed at
                    // 1 and not shown, and the entry is usable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Necronomicon");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.necronomiconItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.necronomiconItemIcon;
                    }
                

            break;

            // megkeressuk hogy a listanak van es itemom aki ilyen
            // aztan hozzaadjuk az ammo szamahoz
            case ItemCode.PistolBullet:
                
                    // The ammo sound plays only when the entry is first created; later pickups
                    // raise the held stack silently. Bullets are not usable from the inventory and
                    // are folded into the pistol by PopupClosed or AddItemWithoutPopup when one is
                    // held.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("PistolBullet");
                        createdItem.Quantity = quantity;
                        createdItem.ShowQuantity = true;
                        createdItem.inventoryDisplayObject = Instantiate(this.pistolBulletItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.pistolBulletItemIcon;
                        PlayAmmoWeaponPickupSound();
                    }
                    else
                    {
                        alreadyExistingItem.Quantity += quantity;
                        createdItem = alreadyExistingItem;
                    }
                

            break;

            // Repeat pickups add quantity to the existing entry.
            case ItemCode.RifleBullet:
                
                    // Same stacking as pistol bullets: 5 held plus 5 picked up returns the same
                    // entry with Quantity 10, and the pickup sound plays only on creation.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("RifleBullet");
                        createdItem.Quantity = quantity;
                        createdItem.ShowQuantity = true;
                        createdItem.inventoryDisplayObject = Instantiate(this.rifleBulletItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.rifleBulletItemIcon;
                        PlayAmmoWeaponPickupSound();
                    }
                    else
                    {
                       alreadyExistingItem.Quantity += quantity;
                        createdItem = alreadyExistingItem;
                    }
                

            break;

            case ItemCode.Fonograf:
                
                    // Usable single-copy item; the quantity argument is ignored and nothing is
                    // shown for it.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Fonograf");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.fonografItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.fonografItemIcon;
                    }
                

            break;

            case ItemCode.Chainsaw:
                
                    // Not flagged IsWeapon, unlike the machete and crowbar, and it has no branch
                    // of its own in UseSelectedItem, so using it goes through the default
                    // UseNoneInHand call.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Chainsaw");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.chainsawItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.chainsawItemIcon;
                    }
                

            break;

            case ItemCode.Key1:
                
                    // Keys play one of two key sounds, but only when a new entry is created; a
                    // duplicate key pickup is silent and returns null, so AddItemWithPopup shows
                    // nothing for it.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Key1");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.key1ItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.key1ItemIcon;
                        PlayKeyPickupSound();
                    }
                
            break;

            case ItemCode.Key2:
               
                    // Same single-copy key pattern as Key1, with the key pickup sound on first
                    // pickup only.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Key2");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.key2ItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.key2ItemIcon;
                        PlayKeyPickupSound();
                    }
                

            break;

            case ItemCode.Key3:
               
                    // From Key3 on, the key cases set IsReadable to false explicitly, which keeps
                    // UseSelectedItem from refusing the key as a readable entry.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Key3");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.key3ItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.key3ItemIcon;
                        createdItem.IsReadable = false;
                        PlayKeyPickupSound();
                    }
                

            break;

            case ItemCode.Key4:
                
                    // Same key pattern as Key3: usable, not readable, quantity fixed at 1, key
                    // sound on creation.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Key4");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.key4ItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.key4ItemIcon;
                        createdItem.IsReadable = false;
                        PlayKeyPickupSound();
                    }
               

            break;

            case ItemCode.Key5:
               
                    // Same key pattern as Key3; each numbered key is its own code, so all of them
                    // can be held together.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Key5");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.key5ItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.key5ItemIcon;
                        createdItem.IsReadable = false;
                        PlayKeyPickupSound();
                    }
                

            break;

            case ItemCode.Key6:
                
                    // Same key pattern as Key3, with its own prefab and icon.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Key6");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.key6ItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.key6ItemIcon;
                        createdItem.IsReadable = false;
                        PlayKeyPickupSound();
                    }
                

            break;

            case ItemCode.KeysCellar:
                
                    // One entry stands for the whole set of cellar keys; the quantity argument is
                    // ignored like for the single keys, and the key sound plays on creation.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("KeysCellar");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.keysCellarItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.keysCellarItemIcon;
                        createdItem.IsReadable = false;
                        PlayKeyPickupSound();
                    }
                

            break;

            case ItemCode.Book1:
                
                    // Books are usable but not flagged readable here, so using one from the
                    // inventory goes through UseNoneInHand and then closes the inventory.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Book1");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.book1ItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.book1ItemIcon;
                    }
                

            break;

            case ItemCode.Book2:
                
                    // Same book pattern as Book1, with its own code so both can be held.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Book2");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.book2ItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.book2ItemIcon;
                    }
                

            break;

            case ItemCode.Book3:
                
                    // Same book pattern as Book1.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Book3");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.book3ItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.book3ItemIcon;
                    }
                

            break;

            case ItemCode.Oilcan:
                
                    // The display text key is OilCan, capitalised differently from the code.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("OilCan");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.oilcanItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.oilcanItemIcon;
                    }
                

            break;

            case ItemCode.Candle:
                
                    // Single-copy usable item; distinct from CandleSecretDoor, which has its own
                    // code and prefab.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Candle");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.candleItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.candleItemIcon;
                    }
                

            break;

            case ItemCode.Pot:
                
                    // Single-copy usable item with quantity fixed at 1.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Pot");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.potItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.potItemIcon;
                    }
                

            break;

            case ItemCode.Doll:
                
                    // Single-copy usable item with quantity fixed at 1.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Doll");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.dollItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.dollItemIcon;
                    }
                

            break;

            case ItemCode.OilLamp:
                
                    // Not flagged as a weapon, yet UseSelectedItem handles it as a hand object and
                    // GetCurrentItemIcon shows its icon only while it is in the player's hand.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("OilLamp");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.oilLampItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.oilLampItemIcon;
                    }
                

            break;

            case ItemCode.MazeMap:
               
                    // Single-copy usable item; the quantity argument is ignored.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("MazeMap");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.mazeMapItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.mazeMapItemIcon;
                    }
                

            break;

            case ItemCode.BlueVase:
                
                    // The four vase codes are separate items with separate prefabs, so all four
                    // can be held at once and each blocks only its own duplicate.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("BlueVase");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.blueVaseItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.blueVaseItemIcon;
                    }
                

            break;

            case ItemCode.GreenVase:
                
                    // Same vase pattern as BlueVase.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("GreenVase");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.greenVaseItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.greenVaseItemIcon;
                    }
                

            break;

            case ItemCode.PinkVase:
                
                    // Same vase pattern as BlueVase.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("PinkVase");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.pinkVaseItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.pinkVaseItemIcon;
                    }
                

            break;

            case ItemCode.YellowVase:
                
                    // Same vase pattern as BlueVase.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("YellowVase");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.yellowVaseItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.yellowVaseItemIcon;
                    }
                

            break;

            case ItemCode.Matches:
                
                    // Quantity is fixed at 1 and hidden; matches do not stack, so a second pickup
                    // returns null.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Matches");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.matchesItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.matchesItemIcon;
                    }
                

            break;

            case ItemCode.Crowbar:
                
                    // Flagged as a weapon; UseSelectedItem toggles it into and out of the hand,
                    // refreshing the hand objects both ways.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Crowbar");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.crowbarItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.crowbarItemIcon;
                        createdItem.IsWeapon = true;
                    }
            

            break;

            case ItemCode.LibraryLetterOriginal:
                
                    // Letters are not usable but are readable: the popup offers ReadAndTake,
                    // PopupClosed hands the code to Player.ReadItem, and UseSelectedItem refuses
                    // them and keeps the inventory open.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("LibraryLetterOriginal");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.libraryLetterOriginalItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.libraryLetterOriginalItemIcon;
                        createdItem.IsReadable = true;
                    }
                

            break;

            case ItemCode.LibraryLetterRewritten:
                
                    // A separate code from the original letter, so both letters can be held at
                    // once, each readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("LibraryLetterRewritten");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.libraryLetterRewrittenItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.libraryLetterRewrittenItemIcon;
                        createdItem.IsReadable = true;
                    }
                

            break;

            case ItemCode.AtticLetter:
                
                    // Readable, not usable letter, handled by the same read path as the library
                    // letters.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("AtticLetter");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.atticLetterItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.atticLetterItemIcon;
                        createdItem.IsReadable = true;
                    }
            

            break;

            case ItemCode.PenWithoutBlood:
                
                    // Uses the penItemPrefab and penItemIcon fields; usable and explicitly not
                    // readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("PenWithoutBlood");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.penItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.penItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.PenWithBlood:
                
                    // A different code from PenWithoutBlood, so holding one does not block adding
                    // the other.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("PenWithBlood");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.penWithBloodItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.penWithBloodItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.PoundingBox:
               
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("PoundingBox");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.poundingBoxItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.poundingBoxItemIcon;
                        createdItem.IsReadable = false;
                    }
            

            break;

            case ItemCode.Coin:
                
                    // Coin does not stack; a repeat pickup returns null, and Player.CoinCollected
                    // runs only when the first coin entry is inserted after the switch.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Coin");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.coinItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.coinItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.Wire:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Wire");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.wireItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.wireItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.NoteForBell:
                
                    // Readable note that cannot be used from the inventory; closing its popup
                    // opens it through Player.ReadItem.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("NoteForBell");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.noteForBellItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.noteForBellItemIcon;
                        createdItem.IsReadable = true;
                    }
               

            break;

            case ItemCode.Bell:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Bell");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.bellItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.bellItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.Machete:
                
                    // Weapon flag set together with IsReadable false; UseSelectedItem toggles it
                    // into and out of the hand.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Machete");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.macheteItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.macheteItemIcon;
                        createdItem.IsReadable = false;
                        createdItem.IsWeapon = true;
                    }
                

            break;

            case ItemCode.Rope:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Rope");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.ropeItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.ropeItemIcon;
                        createdItem.IsReadable = false;
                    }
               

            break;

            // Medicine and both flask kinds stack by adding quantity. Their first entry takes
            // quantity as given.
            case ItemCode.Medicine:
                
                    // Besides stacking, every Medicine add, first or repeat, is followed after the
                    // switch by a persistent-memory write and enabling the medicine button on the
                    // combat panel.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Medicine");
                        createdItem.Quantity = quantity;
                        createdItem.ShowQuantity = true;
                        createdItem.inventoryDisplayObject = Instantiate(this.medicineItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.medicineItemIcon;
                        createdItem.IsReadable = false;

                    }
                    else
                    {
                    alreadyExistingItem.Quantity += quantity;
                        createdItem = alreadyExistingItem;
                    }
                

            break;

            case ItemCode.EmptyFlask:
                
                    // Stacks like Medicine, but triggers no persistent-memory or combat-panel
                    // update after the switch.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("EmptyFlask");
                        createdItem.Quantity = quantity;
                        createdItem.ShowQuantity = true;
                        createdItem.inventoryDisplayObject = Instantiate(this.emptyFlaskItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.emptyFlaskItemIcon;
                        createdItem.IsReadable = false;
                    }
                    else
                    {
                    alreadyExistingItem.Quantity += quantity;
                        createdItem = alreadyExistingItem;
                    }
                

            break;

            case ItemCode.FilledFlask:
                
                    // Stacks like Medicine; after the switch each add also pushes FilledFlask to
                    // persistent memory and enables the flask combat button. Using it from the
                    // inventory only lowers long hand items.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("FilledFlask");
                        createdItem.Quantity = quantity;
                        createdItem.ShowQuantity = true;
                        createdItem.inventoryDisplayObject = Instantiate(this.filledFlaskItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.filledFlaskItemIcon;
                        createdItem.IsReadable = false;
                    }
                    else
                    {
                    alreadyExistingItem.Quantity += quantity;
                        createdItem = alreadyExistingItem;
                    }
                

            break;

            case ItemCode.NoteFromSecretLab:
               
                    // Shows the generic Note text, the same key as ServantRoomDiary, but it is a
                    // separate code with its own prefab and is readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Note");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject  = Instantiate(this.noteForSecretLabItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.noteForSecretLabItemIcon;
                        createdItem.IsReadable = true;
                    }
                

            break;

            case ItemCode.DarkSouls:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("DarkSouls");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.darkSoulsItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.darkSoulsItemIcon;
                        createdItem.IsReadable = false;
                    }

                break;

            case ItemCode.DiaryNote1:
                
                    // The three diary notes are separate readable codes; each is blocked only by
                    // an earlier copy of itself.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("DiaryNote1");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.diaryNote1ItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.diaryNote1ItemIcon;
                        createdItem.IsReadable = true;
                    }

               
            break;

            case ItemCode.DiaryNote2:
                
                    // Same readable diary-note pattern as DiaryNote1.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("DiaryNote2");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.diaryNote2ItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.diaryNote2ItemIcon;
                        createdItem.IsReadable = true;
                    }

                
            break;

            case ItemCode.DiaryNote3:
                
                    // Same readable diary-note pattern as DiaryNote1.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("DiaryNote3");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.diaryNote3ItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.diaryNote3ItemIcon;
                        createdItem.IsReadable = true;
                    }
               

            break;

            case ItemCode.CandleSnuffer:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("CandleSnuffer");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.candleSnufferItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.candleSnufferItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.IntroLetter:
                
                    // Readable letter that is not usable from the inventory.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("IntroLetter");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.introLetterItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.introLetterItemIcon;
                        createdItem.IsReadable = true;
                    }
                

            break;

            case ItemCode.Luggage:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Luggage");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.luggageItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.luggageItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.PadreCellDoorKey:
                
                    // Plays the key pickup sound on creation like the numbered keys.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("PadreCellDoorKey");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.padreCellDoorKeyItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.padreCellDoorKeyItemIcon;
                        createdItem.IsReadable = false;
                        PlayKeyPickupSound();
                    }
                

            break;

            case ItemCode.Notebook1:
                
                    // Readable notebook, not usable from the inventory.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Notebook1");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.notebook1ItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.notebook1ItemIcon;
                        createdItem.IsReadable = true;
                    }
                

            break;

            case ItemCode.Notebook2:
               
                    // Separate readable code from Notebook1.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Notebook2");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.notebook2ItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.notebook2ItemIcon;
                        createdItem.IsReadable = true;
                    }
                

            break;

            case ItemCode.CandleSecretDoor:
                
                    // A code distinct from Candle, with its own prefab, so both candles can be
                    // held at once.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("CandleSecretDoor");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject  = Instantiate(this.candleSecretDoorItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.candleSecretDoorItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.SandClock:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("SandClock");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.sandClockItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.sandClockItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.Watch:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Watch");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.watchItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.watchItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.ClockPendulum:
                
                    // Single-copy usable item; the deformed pendulum is a separate code.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("ClockPendulum");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.clockPendulumItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.clockPendulumItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.ClockPendulumDeformed:
                
                    // Separate code from ClockPendulum, so holding the plain pendulum does not
                    // block this one.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("ClockPendulumDeformed");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.clockPendulumDeformedItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.clockPendulumDeformedItemIcon;
                        createdItem.IsReadable = false;
                    }
            

            break;

            case ItemCode.HellraiserBox:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("HellraiserBox");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.hellraiserBoxItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.hellraiserBoxItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.Knife:
                
                    // Not flagged IsWeapon and not listed in UseSelectedItem's switch or in
                    // GetCurrentItemIcon's hand items, so it is treated like any other usable
                    // item.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Knife");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.knifeItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.knifeItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.PortraitFemale:
                
                    // Single-copy usable item; the male portrait is a separate code.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("PortraitFemale");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.portraitFemaleItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.portraitFemaleItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.PortraitMale:
                
                    // Separate code from PortraitFemale.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("PortraitMale");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.portraitMaleItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.portraitMaleItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.AlcoholBottle:
                
                    // The display text key is Rum.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Rum");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.alcoholBottleItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.alcoholBottleItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.Newspaper:
                
                    // Readable and not usable from the inventory.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Newspaper");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.newspaperItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.newspaperItemIcon;
                        createdItem.IsReadable = true;
                    }
                

            break;

            case ItemCode.DetectiveNotebook:
                
                    // Readable and not usable from the inventory.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("DetectiveNotebook");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.detectiveNotebookItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.detectiveNotebookItemIcon;
                        createdItem.IsReadable = true;
                    }
                

            break;

            case ItemCode.DetectiveLostDiary:
                
                    // Usable and not readable; the readable counterpart is a separate code that
                    // uses the same display text key.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("DetectiveLostDiary");
                        createdItem.ShowQuantity = false;
                        createdItem.Quantity = 1;
                        createdItem.inventoryDisplayObject = Instantiate(this.detectiveLostDiaryItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.detectiveLostDiaryItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.DetectiveLostDiaryReadable:
                
                    // Shares the DetectiveLostDiary display text but is readable and not usable;
                    // because the codes differ, holding one does not stop the other from being
                    // added.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("DetectiveLostDiary");
                        createdItem.ShowQuantity = false;
                        createdItem.Quantity = 1;
                        createdItem.inventoryDisplayObject = Instantiate(this.detectiveLostDiaryReadableItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.detectiveLostDiaryReadableItemIcon;
                        createdItem.IsReadable = true;
                    }

                break;

            case ItemCode.Pin:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Pin");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.pinItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.pinItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.Chicken:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Chicken");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.chickenItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.chickenItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.Ham:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Ham");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.hamItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.hamItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.MeatBucket:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("MeatBucket");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.meatBucketItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.meatBucketItemIcon;
                        createdItem.IsReadable = false;
                    }
               

            break;

             case ItemCode.BearTrap:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("BearTrap");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.bearTrapItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.bearTrapItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.NoteBenedictusRitual:
                
                    // Readable note that cannot be used from the inventory.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("NoteBenedictusRitual");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.noteBenedictusRitualItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.noteBenedictusRitualItemIcon;
                        createdItem.IsReadable = true;
                    }
                

            break;

            case ItemCode.Bone:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Bone");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.boneItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.boneItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.Heart:
                
                    // Single-copy usable item; BeatingHart is a separate code with its own prefab.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Heart");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.heartItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.heartItemIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.PatBook:
                
                    // Neither usable nor readable: the popup offers Take, and UseSelectedItem
                    // sends it through the default UseNoneInHand call.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("PatBook");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.patBookItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.patBookItemIcon;
                        createdItem.IsReadable = false;
                    }
          


             break;

            case ItemCode.SheetMusicUpsideDown:
                
                    // Usable, explicitly not readable; SheetMusicRedemption is a separate code.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("SheetMusicUpsideDown");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.sheetMusicUpsideDownPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.sheetMusicUpsideDownIcon;
                        createdItem.IsReadable = false;
                    }
               

            break;

            case ItemCode.TornDiary:
                
                    // Readable, not usable; the loose sheets are a separate code.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("TornDiary");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.tornDiaryPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.tornDiaryIcon;
                        createdItem.IsReadable = true;
                    }
                break;

            case ItemCode.TornDiarySheets:
                
                    // Readable, not usable, and independent of TornDiary.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("TornDiarySheets");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.tornDiarySheetsPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.tornDiarySheetsIcon;
                        createdItem.IsReadable = true;
                    }
               

            break;

            case ItemCode.GombocMese:
                
                    // Readable and not usable from the inventory.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("GombocMese");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.gombocMesePrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.gombocMeseIcon;
                        createdItem.IsReadable = true;
                    }
          

            break;

            case ItemCode.BeatingHart:
                
                    // The display text key is BeatingHeart; not usable and not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("BeatingHeart");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.beatingHartItemPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.beatingHeartItemIcon;
                        createdItem.IsReadable = false;
                    }
          

            break;

            case ItemCode.SecretRoomLetter:
                
                    // Readable and not usable from the inventory.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("SecretRoomLetter");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.secretRoomLetterPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.secretRoomLetterIcon;
                        createdItem.IsReadable = true;
                    }
                
            break;

            case ItemCode.BrokenRosery:
                
                    // Neither usable nor readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("BrokenRosery");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.brokenRoseryPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.brokenRoseryIcon;
                        createdItem.IsReadable = false;
                    }
           

            break;

            case ItemCode.GoldenGlasses:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("GoldenGlasses");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.goldenGlassesPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.goldenGlassesIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.DeathCounter:
                
                    if (alreadyExistingItem == null)
                    {
                        // we insert this item always on the first index,
                        // so it is displayed always on the top of the
                        // inventory list
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("DeathCounter");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.deathcounterPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        // Captures the component on first creation only; its inventoryIcons[0]
                        // becomes the entry icon, so a prefab without DeathCounterInventoryItem
                        // fails right here.
                        this.DeathCounterItem = createdItem.inventoryDisplayObject.GetComponent<DeathCounterInventoryItem>();
                        createdItem.inventoryIcon = this.DeathCounterItem.inventoryIcons[0];
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.SheetMusicRedemption:
                
                    // Single-copy usable item, explicitly not readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("SheetMusicRedemption");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.sheetMusicRedemptionPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.sheetMusicRedemptionIcon;
                        createdItem.IsReadable = false;
                    }
                

            break;

            case ItemCode.AdvisorBible:
                
                    // Readable and not usable; its AdvisorBible component is stored in the
                    // AdvisorBible property, whose UIElement AddItemWithoutPopup fills in later.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("AdvisorBible");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.advisorBiblePrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.advisorBibleIcon;
                        createdItem.IsReadable = true;
                        this.AdvisorBible = createdItem.inventoryDisplayObject.GetComponent<AdvisorBible>();
                    }
                

            break;

            case ItemCode.BibleLetter:
                
                    // Readable letter, not usable from the inventory.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("BibleLetter");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.bibleLetterPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.bibleLetterIcon;
                        createdItem.IsReadable = true;
                    }
                

            break;

            case ItemCode.MirrorWorld08ChestLetter:
                
                    // Readable letter, not usable from the inventory.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("MirrorWorld08ChestLetter");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.mirrorWorld08ChestLetterPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.mirrorWorld08ChestLetterIcon;
                        createdItem.IsReadable = true;
                    }
                

            break;

            case ItemCode.WCPump:
                
                    // This case and the ones up to EmpoweredMirror2 leave IsReadable untouched,
                    // like several earlier cases, so it keeps the value a new InventoryItem starts
                    // with.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("WCPump");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.wcPumpPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.wcPumpIcon;
                    }
                

            break;

            case ItemCode.Super8Cap:
                
                    // Single-copy usable item with quantity fixed at 1.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Super8Cap");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.super8CapPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.super8CapIcon;
                    }
                

            break;

            case ItemCode.CoalCold:
                
                    // The cold and hot coal are separate codes, so each can be held once and both
                    // side by side.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("CoalCold");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.coalColdPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.coalColdIcon;
                    }
                

            break;

            case ItemCode.CoalHot:
                
                    // Separate code from CoalCold with its own prefab and icon.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("CoalHot");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.coalHotPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.coalHotIcon;
                    }
                

            break;

            case ItemCode.SonataOfHealing:
                
                    // Single-copy usable item with quantity fixed at 1.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("SonataOfHealing");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.sonataOfHealingPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.sonataOfHealingIcon;
                    }
                

            break;

            case ItemCode.MirrorShard_1:
                
                    // The five shards share the MirrorShard display text but are separate codes
                    // with separate prefabs and icons, so each can be held once and all five
                    // together.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("MirrorShard");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.mirrorShard1Prefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.mirrorShard1Icon;
                    }
                

            break;
            case ItemCode.MirrorShard_2:
                
                    // Same shard pattern as MirrorShard_1.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("MirrorShard");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.mirrorShard2Prefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.mirrorShard2Icon;
                    }
                

            break;
            case ItemCode.MirrorShard_3:
                
                    // Same shard pattern as MirrorShard_1.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("MirrorShard");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.mirrorShard3Prefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.mirrorShard3Icon;
                    }
                

            break;
            case ItemCode.MirrorShard_4:
                
                    // Same shard pattern as MirrorShard_1.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("MirrorShard");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.mirrorShard4Prefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.mirrorShard4Icon;
                    }
                

            break;
            case ItemCode.MirrorShard_5:
                
                    // Same shard pattern as MirrorShard_1.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("MirrorShard");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject =  Instantiate(this.mirrorShard5Prefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.mirrorShard5Icon;
                    }
                

            break;

            case ItemCode.EmpoweredMirror2:
                
                    // Single-copy usable item with its own prefab; no mirror children are toggled
                    // here.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = true;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("EmpoweredMirror2");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.empoweredMirror2Prefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.empoweredMirror2Icon;
                    }
                

            break;

            case ItemCode.ServantRoomDiary:
                
                    // Shows the generic Note text shared with NoteFromSecretLab and is readable.
                    if (alreadyExistingItem == null)
                    {
                        createdItem = new InventoryItem();
                        createdItem.CanBeUsedInInventory = false;
                        createdItem.Code = itemCode;
                        createdItem.DisplayName = TextAssetsManager.GetText("Note");
                        createdItem.Quantity = 1;
                        createdItem.ShowQuantity = false;
                        createdItem.inventoryDisplayObject = Instantiate(this.servantRoomDiaryPrefab, Vector3.zero, Quaternion.identity, Player.Instance.inventoryUIRoot.transform);
                        createdItem.inventoryIcon = this.servantRoomDiaryIcon;
                        createdItem.IsReadable = true;
                    }
                

            break;
        }


        // Runs for both new and topped-up entries: the model is moved to the fixed inventory
        // offset and hidden, so a stacked entry's model is reset as well.
        if (createdItem != null)
        {
            // Example: a model created at world (0,0,0) ends at local (-1.2, 0, 2.7) under the
            // inventory root; AddItemWithPopup then moves it to (0, 0, 2.7) under the popup root.
            createdItem.inventoryDisplayObject.transform.localPosition = new Vector3(-1.2f, 0f, 2.7f);
            createdItem.inventoryDisplayObject.SetActive(false);

            // Skips insertion for stacked entries, which are already in the list, so quantities
            // grow without duplicate entries and the coin callback fires once.
            if (!items.Contains(createdItem))
            {

                // the death counter should be always on the first
                // position of the item list.
                if (createdItem.Code == ItemCode.DeathCounter)
                {
                    items.Insert(0, createdItem);
                } else if (HasItem(ItemCode.DeathCounter))
                {
                    // With a death counter at index 0, new items go to index 1, just below it:
                    // [DeathCounter, Key1] plus Coin gives [DeathCounter, Coin, Key1].
                    items.Insert(1, createdItem);
                } else {
                    // Without a death counter, the newest item goes to the front of the list.
                    items.Insert(0, createdItem);
                }
                // Tied to insertion, so it fires once per new coin entry and not for duplicate
                // pickups, which return null earlier.
                if (createdItem.Code == ItemCode.Coin)
                {
                    Player.Instance.CoinCollected();
                }
            }

            // Handled for every successful add, stacked or new, so the persistent flag and combat
            // button are refreshed on each medicine pickup.
            if (createdItem.Code == ItemCode.Medicine)
            {
                Player.Instance.PushToPersistentMemory("Medicine", true);
                GameManager.Instance.GetInGameCanvas().SetMedicineButtonOnCombatPanelAvailable();
            }

            // Same refresh for FilledFlask; EmptyFlask gets none.
            if (createdItem.Code == ItemCode.FilledFlask)
            {
                Player.Instance.PushToPersistentMemory("FilledFlask", true);
                GameManager.Instance.GetInGameCanvas().SetFlaskButtonOnCombatPanelAvailable();
            }

            Debug.Log("Inventory.AddItem finished, new item created");
        } else
        {
            Debug.Log("Inventory.AddItem finished, new item NOT created, returning null");
        }

        return createdItem;
    }

    public void AddItemWithPopup(ItemCode itemCode, int quantity)
    {
        // Shows the pickup popup for an item that stays in the inventory after the popup closes.
        this.AddItemWithPopup(itemCode, quantity, false);
    }

    /// <summary>
    /// Adds the item and, only when AddItem returns an entry, stages it as lastAddedItem and fills
    /// the found-item popup; a duplicate non-stacking pickup leaves the popup texts and
    /// lastAddedItem as they were. The entry's model moves under the popup root until PopupClosed
    /// returns or destroys it. With onlyForRead the button reads Close and the entry is removed
    /// when the popup closes.
    /// </summary>
    public void AddItemWithPopup(ItemCode itemCode, int quantity, bool onlyForRead)
    {
        Debug.Log(
            string.Format("Inventory.AddItemWithPopup started, item: {0}, quantity: {1}", itemCode.ToString(), quantity)
            );

        InventoryItem itemAdded = this.AddItem(itemCode, quantity);

        if (itemAdded != null)
        {
            this.lastAddedItem = itemAdded;
            // Remembered until PopupClosed, which uses it to decide whether the entry is
            // destroyed.
            lastAddedItemShouldBeRemovedWhenPopupClosed = onlyForRead;
            // Setting transform.parent keeps the world position, so localPosition is set right
            // after to place the model at a fixed offset under the popup root.
            this.lastAddedItem.inventoryDisplayObject.transform.parent = Player.Instance.inventoryPopupUIRoot.transform;
            this.lastAddedItem.inventoryDisplayObject.transform.localPosition = new Vector3(0f, 0f, 2.7f);
            this.lastAddedItem.inventoryDisplayObject.SetActive(true);

            HackItemMeshrenderForGlow(lastAddedItem.inventoryDisplayObject);

            // The name shown is the localized DisplayName stored on the entry, not the code.
            foundItemPopup.foundItemDisplayName.text = this.lastAddedItem.DisplayName;

            if (this.lastAddedItem.ShowQuantity)
            {
                // The popup shows the amount passed in, not the running total.
                foundItemPopup.foundItemQuantity.text = quantity.ToString();
            } else
            {
                foundItemPopup.foundItemQuantity.text = string.Empty;
            }

            // Readable items offer ReadAndTake; PopupClosed then opens them through
            // Player.ReadItem.
            if (this.lastAddedItem.IsReadable)
            {
                foundItemPopup.buttonText.text = TextAssetsManager.GetText("ReadAndTake");
            } else
            {
                foundItemPopup.buttonText.text = TextAssetsManager.GetText("Take");
            }

            // onlyForRead overrides either label with Close, matching the removal PopupClosed
            // performs for such entries.
            if (onlyForRead)
            {
                foundItemPopup.buttonText.text = TextAssetsManager.GetText("Close");
            }

            // A stacked entry already has its UI element, so only new entries are added to the
            // canvas.
            if (this.lastAddedItem.UIElement == null)
            {
                inventoryCanvas.AddInventoryItem(this.lastAddedItem);
            }
        }

        Debug.Log(
            string.Format("Inventory.AddItemWithPopup finished, item: {0}, quantity: {1}, created inventory item: {2}", itemCode.ToString(), quantity, itemAdded == null ? "null" : itemAdded.ToString())
            );
    }

    /// <summary>
    /// Finishes a popup pickup: merges ammo with its weapon, then either destroys lastAddedItem for
    /// read-only or merged ammo entries, or returns its model, hidden, to the inventory root.
    /// Readable items are then opened through Player.ReadItem; everything else closes the inventory
    /// through GameManager. With no pending item it only resets the popup and closes the inventory.
    /// </summary>
    public void PopupClosed()
    {
        MusicManager.Instance.PlayButtonClickEffect();

        // Copied before lastAddedItem is cleared below, because the read step at the end still
        // needs the readable flag and the code.
        bool lastAddedItemIsReadable = false;
        ItemCode code = ItemCode.Unknown;

        if (this.lastAddedItem != null)
        {

            lastAddedItemIsReadable = this.lastAddedItem.IsReadable;
            code = lastAddedItem.Code;

            // Bullets taken while the pistol is held are moved wholesale into the pistol, and
            // their entry is flagged for removal below. The whole bullet entry's Quantity is
            // moved, e.g. pistol at 6 and 10 bullets taken gives pistol 16 and no bullet entry.
            if (this.lastAddedItem.Code == ItemCode.PistolBullet)
            {
                InventoryItem p = this.GetItemByCode(ItemCode.Pistol);
                if (p != null)
                {
                    lastAddedItemShouldBeRemovedWhenPopupClosed = true;
                    p.Quantity += this.lastAddedItem.Quantity;
                }

            }

            // The reverse: a pistol taken while a bullet entry exists absorbs that entry's count,
            // and the bullet entry's UI element, list slot and model are removed here. E.g. 12
            // loose bullets and a pistol added with 6 leave one pistol entry at 18.
            if (this.lastAddedItem.Code == ItemCode.Pistol)
            {
                InventoryItem b = this.GetItemByCode(ItemCode.PistolBullet);
                if (b != null)
                {
                    
                    this.lastAddedItem.Quantity += b.Quantity;
                    b.UIElement.Delete();
                    items.Remove(b);
                    Destroy(b.inventoryDisplayObject);
                    b = null;
                }
            }

            // Rifle bullets follow the pistol-bullet rule: the count moves into a held rifle and
            // the bullet entry is flagged for removal.
            if (this.lastAddedItem.Code == ItemCode.RifleBullet)
            {
                InventoryItem r = this.GetItemByCode(ItemCode.Rifle);
                if (r != null)
                {
                    lastAddedItemShouldBeRemovedWhenPopupClosed = true;
                    r.Quantity += this.lastAddedItem.Quantity;
                }

            }

            // A newly taken rifle absorbs a held rifle-bullet entry and removes it, as the pistol
            // does.
            if (this.lastAddedItem.Code == ItemCode.Rifle)
            {
                InventoryItem bb = this.GetItemByCode(ItemCode.RifleBullet);
                if (bb != null)
                {
                    this.lastAddedItem.Quantity += bb.Quantity;
                    bb.UIElement.Delete();
                    items.Remove(bb);
                    Destroy(bb.inventoryDisplayObject);
                    bb = null;
                }
            }

            // Arrows go into a held crossbow the same way, and their entry is flagged for removal.
            if (this.lastAddedItem.Code == ItemCode.CrossbowArrow)
            {
                InventoryItem r = this.GetItemByCode(ItemCode.Crossbow);
                if (r != null)
                {
                    lastAddedItemShouldBeRemovedWhenPopupClosed = true;
                    r.Quantity += this.lastAddedItem.Quantity;
                }

            }

            // A newly taken crossbow absorbs held arrows and removes their entry.
            if (this.lastAddedItem.Code == ItemCode.Crossbow)
            {
                InventoryItem bb = this.GetItemByCode(ItemCode.CrossbowArrow);
                if (bb != null)
                {
                    this.lastAddedItem.Quantity += bb.Quantity;
                    bb.UIElement.Delete();
                    items.Remove(bb);
                    Destroy(bb.inventoryDisplayObject);
                    bb = null;
                }
            }

            // Covers both onlyForRead pickups and ammo merged above: the entry leaves the list,
            // and its UI element, if any, and its model are destroyed.
            if (lastAddedItemShouldBeRemovedWhenPopupClosed)
            {
                this.items.Remove(this.lastAddedItem);

                if (this.lastAddedItem.UIElement != null)
                {
                    this.lastAddedItem.UIElement.Delete();
                }
                Destroy(this.lastAddedItem.inventoryDisplayObject);
            } else
            {
                // Kept items return to the inventory root at the standard hidden offset, matching
                // what AddItem set before the popup moved them.
                this.lastAddedItem.inventoryDisplayObject.transform.parent = Player.Instance.inventoryUIRoot.transform;
                this.lastAddedItem.inventoryDisplayObject.transform.localPosition = new Vector3(-1.2f, 0f, 2.7f);
                this.lastAddedItem.inventoryDisplayObject.SetActive(false);
            }
        }

        // Cleared in every case, so a later close with no new pickup does not act on items again.
        this.lastAddedItem = null;
        lastAddedItemShouldBeRemovedWhenPopupClosed = false;

        foundItemPopup.foundItemQuantity.text = string.Empty;
        foundItemPopup.foundItemDisplayName.text = string.Empty;

        // A readable entry is opened for reading and only the popup root is hidden;
        // GameManager.InventoryClosed is not called on that path. The read also happens when the
        // entry was just destroyed for onlyForRead, since only its code is passed.
        if (lastAddedItemIsReadable)
        {
            Player.Instance.ReadItem(code);
            Player.Instance.inventoryPopupUIRoot.SetActive(false);
        } else
        {
            GameManager.Instance.InventoryClosed();
        }
    }

    /// <summary>
    /// Adds without a popup: registers any new entry with the canvas, leaves its model hidden under
    /// the inventory root and does the ammo-weapon merge at once. lastAddedItem stays set to the
    /// entry afterwards except when merged ammo was destroyed, and PopupClosed reads that same
    /// field. lastAddedItemShouldBeRemovedWhenPopupClosed is not changed here.
    /// </summary>
    public void AddItemWithoutPopup(ItemCode itemCode, int quantity)
    {
        Debug.Log(
            string.Format("Inventory.AddItemWithoutPopup started, item: {0}, quantity: {1}", itemCode.ToString(), quantity)
        );

        InventoryItem itemAdded = this.AddItem(itemCode, quantity);
        if (itemAdded != null)
        {
            this.lastAddedItem = itemAdded;
            this.lastAddedItem.inventoryDisplayObject.transform.parent = Player.Instance.inventoryUIRoot.transform;
            this.lastAddedItem.inventoryDisplayObject.transform.localPosition = new Vector3(-1.2f, 0f, 2.7f);
            this.lastAddedItem.inventoryDisplayObject.SetActive(false);

            // Done before the merges below, because they call UIElement.Delete on the entry being
            // removed.
            if (this.lastAddedItem.UIElement == null)
            {
                inventoryCanvas.AddInventoryItem(this.lastAddedItem);
            }

            // An else-if chain: at most one merge or fix-up runs per call, chosen by the code just
            // added.
            if (this.lastAddedItem.Code == ItemCode.PistolBullet)
            {
                InventoryItem p = this.GetItemByCode(ItemCode.Pistol);
                if (p != null)
                {
                    // Bullets go into the held pistol and the bullet entry is removed right away:
                    // pistol at 8 plus 6 bullets leaves pistol 14 and no bullet entry.
                    p.Quantity += this.lastAddedItem.Quantity;

                    this.lastAddedItem.UIElement.Delete();
                    items.Remove(this.lastAddedItem);
                    Destroy(this.lastAddedItem.inventoryDisplayObject);
                    this.lastAddedItem = null;
                }
            } else if (this.lastAddedItem.Code == ItemCode.Pistol)
            {
                // A pistol added while bullets are held takes their whole count, and the bullet
                // entry is removed from UI, list and scene.
                InventoryItem b = this.GetItemByCode(ItemCode.PistolBullet);
                if (b != null)
                {
                    
                    this.lastAddedItem.Quantity += b.Quantity;
                    b.UIElement.Delete();
                    items.Remove(b);
                    Destroy(b.inventoryDisplayObject);
                    b = null;
                }
            } else if (this.lastAddedItem.Code == ItemCode.RifleBullet)
            {
                // Rifle bullets go straight into a held rifle, and the new bullet entry is
                // removed.
                InventoryItem p = this.GetItemByCode(ItemCode.Rifle);
                if (p != null)
                {
                    p.Quantity += this.lastAddedItem.Quantity;

                    this.lastAddedItem.UIElement.Delete();
                    items.Remove(this.lastAddedItem);
                    Destroy(this.lastAddedItem.inventoryDisplayObject);
                    this.lastAddedItem = null;
                }
            } else if (this.lastAddedItem.Code == ItemCode.Rifle)
            {
                // A rifle added while rifle bullets are held takes their count, and the bullet
                // entry is removed.
                InventoryItem b = this.GetItemByCode(ItemCode.RifleBullet);
                if (b != null)
                {
                    this.lastAddedItem.Quantity += b.Quantity;
                    b.UIElement.Delete();
                    items.Remove(b);
                    Destroy(b.inventoryDisplayObject);
                    b = null;
                }
            } else if (this.lastAddedItem.Code == ItemCode.CrossbowArrow)
            {
                // Arrows go straight into a held crossbow, and the new arrow entry is removed.
                InventoryItem p = this.GetItemByCode(ItemCode.Crossbow);
                if (p != null)
                {
                    p.Quantity += this.lastAddedItem.Quantity;

                    this.lastAddedItem.UIElement.Delete();
                    items.Remove(this.lastAddedItem);
                    Destroy(this.lastAddedItem.inventoryDisplayObject);
                    this.lastAddedItem = null;
                }
            } else if (this.lastAddedItem.Code == ItemCode.Crossbow)
            {
                // A crossbow added while arrows are held takes their count, and the arrow entry is
                // removed.
                InventoryItem b = this.GetItemByCode(ItemCode.CrossbowArrow);
                if (b != null)
                {
                    this.lastAddedItem.Quantity += b.Quantity;
                    b.UIElement.Delete();
                    items.Remove(b);
                    Destroy(b.inventoryDisplayObject);
                    b = null;
                }
            } else if (this.lastAddedItem.Code == ItemCode.DeathCounter)
            {
                // Here we fix the old mess, when the death counter uielement omes with the addItemWithPopup
                // for some reasons lost the proper reference, the UIElement is also created in the addItem,
                // but then destroyed and overwritten, so we must restore it by the reread method.
                DeathCounterItem.UIElement = this.lastAddedItem.UIElement;
            }
            else if (this.lastAddedItem.Code == ItemCode.AdvisorBible)
            {
                // Copies the entry's UIElement onto the AdvisorBible component, as the branch
                // above does for the death counter.
                this.AdvisorBible.UIElement = this.lastAddedItem.UIElement;
            }
        }

        Debug.Log(
            string.Format("Inventory.AddItemWithoutPopup finished, item: {0}, quantity: {1}, created inventory item: {2}", itemCode.ToString(), quantity, itemAdded == null ? "null" : itemAdded.ToString())
    );

        

    }

    /// <summary>
    /// Selecting a different item shows only that item's model and hides every other one; selecting
    /// the current item again within 0.5 s counts as a double click and uses it. The time is
    /// recorded only when the selection changes, so selected at 10.0, clicks at 10.3 and 10.45 both
    /// use it while one at 10.6 does not. Passing null clears the selection and hides all models.
    /// </summary>
    public void SelectItem(InventoryItem item)
    {
        Debug.Log("Selecting inventoryitem: " + (item == null ? "null" : item.DisplayName));


        if (this.SelectedItem == item)
        {
            //double click emulation
            if (Time.time - lastTimeSelect < 0.5f)
            {
                UseSelectedItem();
            }

        } else
        {
            lastTimeSelect = Time.time;
            this.SelectedItem = item;

            // Flags and models of every entry are set in one pass, so exactly the chosen entry
            // ends up visible; if the item is not in the list, none is, though SelectedItem still
            // points at it.
            foreach (InventoryItem others in this.items)
            {
                if (others == item)
                {
                    others.IsSelected = true;
                    others.inventoryDisplayObject.SetActive(true);
                    HackItemMeshrenderForGlow(others.inventoryDisplayObject);
                }
                else
                {
                    others.IsSelected = false;
                    others.inventoryDisplayObject.SetActive(false);
                }
            }

        }
    }

    public void SelectItemByCode(ItemCode code)
    {
        // Does nothing when the code is not held, leaving the current selection as it is.
        InventoryItem item = this.GetItemByCode(code);

        if (item != null)
        {
            this.SelectItem(item);
        }
    }

    /// <summary>
    /// Linear scan returning the first match, or null. AddItem itself never creates two entries
    /// with one code, so this is normally the only entry for that code.
    /// </summary>
    private InventoryItem GetItemByCode(ItemCode itemCode)
    {
        foreach (InventoryItem i in this.items)
        {
            if (i.Code == itemCode)
            {
                return i;
            }
        }
        return null;
    }

    public List<InventoryItem> GetItems()
    {
        // Returns the live list, not a copy; changes made by the caller affect ordering and
        // lookups here.
        return this.items;
    }

    /// <summary>
    /// Removes the selected entry from the list, the UI and the scene, then clears the selection;
    /// does nothing when no item is selected. The player's hand object is not changed here.
    /// </summary>
    public void RemoveSelectedItem()
    {
        if (SelectedItem != null)
        {
            this.items.Remove(this.SelectedItem);

            if (this.SelectedItem.UIElement != null)
            {
                this.SelectedItem.UIElement.Delete();
            }

            Destroy(this.SelectedItem.inventoryDisplayObject);
            this.SelectedItem = null;
        }
    }

    /// <summary>
    /// Applies the selected item: hand items toggle in or out of the player's hand, flask and
    /// medicine only lower long hand items, the death counter plays a narration, and anything else
    /// goes to UseNoneInHand. Readable entries are refused and the inventory stays open; every
    /// other outcome, including a null selection, ends with GameManager.InventoryClosed.
    /// </summary>
    public void UseSelectedItem()
    {
        Debug.Log(
            string.Format("Inventory.UseSelectedItem started")
            );

        // Starts true, so with no selection the method still closes the inventory after the
        // warning.
        bool itemUseSuccess = true;
        if (SelectedItem != null) {

            // print the current selected item
            Debug.Log(
                string.Format("Inventory current selected item: {0}", SelectedItem.ToString())
                );
            
            // Readable entries skip the whole switch and the SelectedItemChanged call.
            if (!SelectedItem.IsReadable)
            {
                switch (SelectedItem.Code)
                {

                    // Pistol toggles: in hand it is put away; otherwise the hand is cleared and
                    // refreshed before the pistol is switched in, with no SetHandObjects after the
                    // final switch.
                    case ItemCode.Pistol:

                        if (Player.Instance.ItemInHand == ItemCode.Pistol)
                        {
                            Player.Instance.SwitchHandObject(ItemCode.None);
                            Player.Instance.SetHandObjects();
                        }
                        else
                        {
                            Player.Instance.SwitchHandObject(ItemCode.None);
                            Player.Instance.SetHandObjects();
                            Player.Instance.SwitchHandObject(ItemCode.Pistol);
                        }

                        break;

                    case ItemCode.Torch:

                        // Putting the torch away is allowed in any mode.
                        if (Player.Instance.ItemInHand == ItemCode.Torch)
                        {
                            Player.Instance.SwitchHandObject(ItemCode.None);
                            Player.Instance.SetHandObjects();
                        }
                        else
                        {
                            // In puzzle mode the torch is not raised, yet SelectedItemChanged
                            // still runs and the inventory still closes.
                            if (GameManager.Instance.CurrentMode != GamePlayMode.Puzzle)
                            {
                                Player.Instance.SwitchHandObject(ItemCode.None);
                                Player.Instance.SetHandObjects();
                                Player.Instance.SwitchHandObject(ItemCode.Torch);
                            }
                        }

                        break;

                    case ItemCode.OilLamp:

                        // Like the torch, the lamp is not raised in puzzle mode; raising it
                        // refreshes the hand objects twice and then calls SetStand.
                        if (Player.Instance.ItemInHand == ItemCode.OilLamp)
                        {
                            Player.Instance.SwitchHandObject(ItemCode.None);
                            Player.Instance.SetHandObjects();
                        }
                        else
                        {
                            if (GameManager.Instance.CurrentMode != GamePlayMode.Puzzle)
                            {
                                Player.Instance.SwitchHandObject(ItemCode.None);
                                Player.Instance.SetHandObjects();
                                Player.Instance.SwitchHandObject(ItemCode.OilLamp);
                                Player.Instance.SetHandObjects();
                                Player.Instance.SetStand();
                            }
                        }

                        break;

                    case ItemCode.Rifle:

                        // Rifle switches in directly, without clearing the hand first as pistol
                        // and torch do.
                        if (Player.Instance.ItemInHand == ItemCode.Rifle)
                        {
                            Player.Instance.SwitchHandObject(ItemCode.None);
                            Player.Instance.SetHandObjects();
                        }
                        else
                        {
                            Player.Instance.SwitchHandObject(ItemCode.Rifle);
                        }

                        break;

                    case ItemCode.Crossbow:

                        // Crossbow follows the rifle pattern: put away if held, otherwise switched
                        // in directly.
                        if (Player.Instance.ItemInHand == ItemCode.Crossbow)
                        {
                            Player.Instance.SwitchHandObject(ItemCode.None);
                            Player.Instance.SetHandObjects();
                        }
                        else
                        {
                            Player.Instance.SwitchHandObject(ItemCode.Crossbow);
                        }

                        break;

                    case ItemCode.Crowbar:

                        // Crowbar switches and refreshes hand objects in both directions.
                        if (Player.Instance.ItemInHand == ItemCode.Crowbar)
                        {
                            Player.Instance.SwitchHandObject(ItemCode.None);
                            Player.Instance.SetHandObjects();
                        }
                        else
                        {
                            Player.Instance.SwitchHandObject(ItemCode.Crowbar);
                            Player.Instance.SetHandObjects();
                        }

                        break;

                    case ItemCode.Machete:

                        // Machete follows the crowbar pattern.
                        if (Player.Instance.ItemInHand == ItemCode.Machete)
                        {
                            Player.Instance.SwitchHandObject(ItemCode.None);
                            Player.Instance.SetHandObjects();
                        }
                        else
                        {
                            Player.Instance.SwitchHandObject(ItemCode.Machete);
                            Player.Instance.SetHandObjects();
                        }

                        break;

                    // Flask and medicine are not consumed or counted down here; they only lower a
                    // torch, rifle, crossbow or oil lamp, while a pistol, crowbar or machete in
                    // hand stays.
                    case ItemCode.FilledFlask:
                    case ItemCode.Medicine:

                        if (Player.Instance.ItemInHand == ItemCode.Torch
                                            || Player.Instance.ItemInHand == ItemCode.Rifle
                                            || Player.Instance.ItemInHand == ItemCode.Crossbow
                                            || Player.Instance.ItemInHand == ItemCode.OilLamp)
                        {
                            Player.Instance.SwitchHandObject(ItemCode.None);
                            Player.Instance.SetHandObjects();
                        }

                        break;

                    case ItemCode.DeathCounter:

                        // Only plays a narration; the hand and the entry are left as they are.
                        Player.Instance.GetCurrentScene.PlayNarration("DeathPoitionDrink", 0.1f);
                        break;

                    default:

                        // Every other non-readable code, keys and books included, goes through
                        // Player.UseNoneInHand.
                        Player.Instance.UseNoneInHand();
                        break;
                }

                // Called for every non-readable item, whichever branch ran.
                Player.Instance.SelectedItemChanged();
            } else
            {
                itemUseSuccess = false;
            }
        }
        else
        {
            Debug.LogWarning(
                string.Format("Inventory current selected item is null, cannot use!")
                );
        }

        if (itemUseSuccess)
        {
            GameManager.Instance.InventoryClosed();
        }


    }

    /// <summary>
    /// True when any entry has the code; AddItem uses it to place new entries below the death
    /// counter.
    /// </summary>
    public bool HasItem(ItemCode itemCode)
    {
        foreach (InventoryItem i in this.items)
        {
            if (i.Code == itemCode)
            {
                return true;
            }
        }
        return false;
    }

    private void HackItemMeshrenderForGlow(GameObject i)
    {
    }

    /// <summary>
    /// For the six hand items listed, the icon appears only while that item is in the player's
    /// hand: a selected rifle while the pistol is held returns null. Other items, the machete
    /// included, always return their icon. Null when nothing is selected.
    /// </summary>
    public Sprite GetCurrentItemIcon()
    {
        if (this.SelectedItem != null)
        {
            if (this.SelectedItem.Code == ItemCode.Pistol ||
                this.SelectedItem.Code == ItemCode.Rifle ||
                this.SelectedItem.Code == ItemCode.Crossbow ||
                this.SelectedItem.Code == ItemCode.Crowbar ||
                this.SelectedItem.Code == ItemCode.Torch ||
                this.SelectedItem.Code == ItemCode.OilLamp)
            {
                if (Player.Instance.ItemInHand == this.SelectedItem.Code)
                {
                    return this.SelectedItem.inventoryIcon;
                } else
                {
                    return null;
                }
            } else
            {
                return this.SelectedItem.inventoryIcon;
            }
        }
        return null;
    }

    public string GetCurrentSelectedItemQuantityString()
    {
        // Only entries created with ShowQuantity true give a number: Pistol, Rifle, Crossbow, the
        // ammunition codes, Medicine and both flasks. Anything else, or no selection, gives an
        // empty string.
        if (this.SelectedItem != null && this.SelectedItem.ShowQuantity)
        {
            return this.SelectedItem.Quantity.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Turns the first held Mirror into an EmpoweredMirror in place: shows the portal child and
    /// recodes the entry, while DisplayName and icon keep the plain mirror values. Does nothing
    /// when no Mirror is held.
    /// </summary>
    public void ChangeMirrorItemToMagical()
    {
        foreach (InventoryItem i  in this.items)
        {
            if (i.Code == ItemCode.Mirror)
            {
                MirrorItem mirror = i.inventoryDisplayObject.GetComponent<MirrorItem>();
                mirror.normalMirror.SetActive(false);
                mirror.portalMirror.SetActive(true);
                i.Code = ItemCode.EmpoweredMirror;
                break;
            }
        }
    }

    /// <summary>
    /// Hides the selected model and clears its flag before clearing the selection; with nothing
    /// selected it only sets SelectedItem to null.
    /// </summary>
    public void DeSelect()
    {
        if (this.SelectedItem != null)
        {
            this.SelectedItem.IsSelected = false;
            this.SelectedItem.inventoryDisplayObject.SetActive(false);
        }
        
        this.SelectedItem = null;
    }

    public void PlayAmmoWeaponPickupSound()
    {
        // Random.Range with int arguments excludes the upper bound, so randomNum is 0 or 1 and
        // each clip is picked half the time. The clip is loaded from Resources on every call and
        // passed with 0.5 as the second argument.
        int randomNum = Random.Range(0, 2);
        if (randomNum == 0)
        {
            Player.Instance.PlayNon3DCustomSoundFX(
            Resources.Load("Audio/weapon_ammo_pickup1") as AudioClip, 0.5f);
        } else
        {
            Player.Instance.PlayNon3DCustomSoundFX(
            Resources.Load("Audio/weapon_ammo_pickup2") as AudioClip, 0.5f);
        }
    }

    public void PlayKeyPickupSound()
    {
        // Same coin flip as the ammo sound, choosing between the two key clips.
        int randomNum = Random.Range(0, 2);
        if (randomNum == 0)
        {
            Player.Instance.PlayNon3DCustomSoundFX(
            Resources.Load("Audio/keyPickup1") as AudioClip, 0.5f);
        }
        else
        {
            Player.Instance.PlayNon3DCustomSoundFX(
            Resources.Load("Audio/keyPickup2") as AudioClip, 0.5f);
        }
    }

    /// <summary>
    /// Returns 0 both when the item is absent and when it is held at 0, for example after
    /// DecreaseQuantity emptied it.
    /// </summary>
    public int GetQuantityByCode(ItemCode itemCode)
    {
        InventoryItem item = GetItemByCode(itemCode);

        if (item != null)
        {
            return item.Quantity;
        }
        return 0;
    }

    /// <summary>
    /// Empty for items not held and for items that do not show a quantity; callers cannot tell
    /// those cases apart from the result.
    /// </summary>
    public string GetDisplayQuantityByCode(ItemCode itemCode)
    {
        InventoryItem item = GetItemByCode(itemCode);

        if (item != null && item.ShowQuantity == true)
        {
            return item.Quantity.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Does nothing when the item is absent. The flag chooses the popup label, whether PopupClosed
    /// opens the item for reading, and whether UseSelectedItem refuses it.
    /// </summary>
    public void SetItemReadable(ItemCode itemCode, bool isReadable)
    {
        InventoryItem item = GetItemByCode(itemCode);

        if (item != null)
        {
            if (isReadable == false)
            {
                item.IsReadable = false;
            }
            else
            {
                item.IsReadable = true;
            }

        }
    }

    /// <summary>
    /// Subtracts and clamps at zero but never removes the entry: 3 decreased by 5 gives -2, then 0.
    /// Absent items are ignored, and a negative amount increases the quantity.
    /// </summary>
    public void DecreaseQuantity(ItemCode itemCode, int decreaseAmount)
    {
        InventoryItem item = GetItemByCode(itemCode);

        if (item != null)
        {
            item.Quantity -= decreaseAmount;
            if (item.Quantity < 0)
            {
                item.Quantity = 0;
            }
        }
    }
   
}
