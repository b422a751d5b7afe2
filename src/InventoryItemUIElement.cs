/*
 * Shows one inventory item as a clickable icon with a frame that marks whether it is selected.
 * Create ties the element and the item to each other and must run first, since Update and Select
 * both work from the assigned item. Update copies the item's selection state onto the two frames
 * every frame. Select passes a click on to the player's inventory, and Delete clears button focus
 * before destroying the object.
 */
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryItemUIElement : MonoBehaviour
{
    public Image itemIcon;
    public Button selectBtn;

    public GameObject activeFrame;

    public GameObject inactiveFrame;

    public InventoryItem ItemToShow { get; private set; }

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Until Create assigns an item, the frames are left as they are; after that they follow any
    /// selection change made elsewhere within one frame.
    /// </summary>
    private void Update()
    {
        if (ItemToShow != null)
        {
            activeFrame.SetActive(ItemToShow.IsSelected);
            inactiveFrame.SetActive(!ItemToShow.IsSelected);
        }
    }

    public void Select()
    {
        // A click does nothing, not even the click sound, while there is no player or inventory or
        // while user control is disabled.
        if (Player.Instance != null && Player.Instance.Inventory != null && !GameManager.Instance.UserControlDisabled)
        {
            MusicManager.Instance.PlayButtonClickEffect();
            Player.Instance.Inventory.SelectItem(ItemToShow);
            selectBtn.Select(); //Need to do this to prevent button from getting focus stuck on it

        }

    }



    public void Create(InventoryItem item)
    {
        Debug.Log(string.Format("InventoryItemUIElement.Create started, with item: {0}", item.ToString()));
        ItemToShow = item;
        // The back reference lets the item reach the element that shows it.
        ItemToShow.UIElement = this;
        itemIcon.sprite = ItemToShow.inventoryIcon;
        gameObject.name = "item: " + item.Code.ToString();
        Debug.Log(string.Format("InventoryItemUIElement.Create finished, with item: {0}", item.ToString()));
    }

    public void Delete()
    {
        Debug.Log("InventoryItemUIElement Delete");
        selectBtn.OnDeselect(null); // Need to do this to delesect the button in case it was getting focus
        Destroy(gameObject);
    }

    /// <summary>
    /// Fields that are null print as "null" instead of throwing.
    /// </summary>
    public string ToString()
    {
        return string.Format("InventoryItemUIElement - itemIcon: {0}, inventoryitem: {1}"
            , itemIcon == null ? "null" : itemIcon.name
            , ItemToShow == null ? "null" : ItemToShow.ToString());

    }
}
