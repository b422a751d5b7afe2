/// <summary>
/// Plain data holder for one inventory entry: display text, item code, quantity and flags for how
/// it may be used and shown, plus references to its icon, display object and UI element; ToString
/// formats the code and display name.
/// </summary>
public class InventoryItem
{
    public string DisplayName { get; set; }
    public ItemCode Code { get; set; }
    public int Quantity { get; set; }
    public bool ShowQuantity { get; set; }
    public bool CanBeUsedInInventory { get; set; }
    public UnityEngine.Sprite inventoryIcon { get; set; }
    public bool IsReadable { get; set; }
    public bool IsWeapon { get; set; }
    public UnityEngine.GameObject inventoryDisplayObject { get; set; }

    public bool IsSelected { get; set; }

    public InventoryItemUIElement UIElement { get; set; }

    public string ToString()
    {
        return string.Format("InventoryItem - Code: {0}, DisplayName: {1}", Code.ToString(), DisplayName);
    }
}
