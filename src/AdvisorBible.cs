/*
 * Shows either an opened or a closed bible object and picks a matching inventory icon from the
 * current scene's advisor bible flags, read through the Player singleton. Nothing changes until
 * UpdateState is called. An active, already read entry gets the opened icon, and an active unread
 * entry gets the unread one.
 */
using UnityEngine;

public class AdvisorBible : MonoBehaviour 
{
	public InventoryItemUIElement UIElement { get; set;}

	public Sprite inventoryIconOpenedState;
	public Sprite inventoryIconClosedState;
	public Sprite inventoryIconOpenedAndUnreadState;
	
	public GameObject openedBible;
	public GameObject closedBible;
	
	private void Start () 
	{
	
	}
	
	public void UpdateState()
	{
		// With no player or no current scene, the closed look is used, the same as when the
		// scene's info is inactive.
		if(Player.Instance != null && Player.Instance.GetCurrentScene != null)
		{
			if(Player.Instance.GetCurrentScene.IsAdvisorBibleInfoActive)
			{
				openedBible.SetActive(true);
				closedBible.SetActive(false);
				
				if(UIElement != null)
				{
					UIElement.itemIcon.sprite = Player.Instance.GetCurrentScene.IsAdvisorBibleInfoAlreadyRead? inventoryIconOpenedState : inventoryIconOpenedAndUnreadState;
				}
			}
			else
			{
				openedBible.SetActive(false);
				closedBible.SetActive(true);
				
				if(UIElement != null)
				{
					UIElement.itemIcon.sprite = inventoryIconClosedState;
				}
			}
		}
		else
		{
			openedBible.SetActive(false);
			closedBible.SetActive(true);
				
			if(UIElement != null)
			{
				UIElement.itemIcon.sprite = inventoryIconClosedState;
			}
		}
	}


	private void Update () 
	{
	
	}
}
