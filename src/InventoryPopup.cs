using UnityEngine;
using UnityEngine.UI;

public class InventoryPopup : MonoBehaviour
{
    public Text foundItemDisplayName;
    public Text foundItemQuantity;
    public Text buttonText;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Closing is checked only while controller input is active, every frame, through the
        // player's "OK" action.
        if (Settings.IsControllerInput)
        {
            if (Player.Instance.GetInputAction("OK"))
            {
                // The inventory handles the close itself; this popup only reports it.
                Player.Instance.Inventory.PopupClosed();
            }
        }
    }
}
