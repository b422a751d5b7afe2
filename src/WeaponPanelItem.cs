/*
 * Shows one weapon slot in one of three states, chosen from whether the player owns the item and
 * whether it is in hand. SetVisibility picks the state each time the object is enabled. Select
 * makes this slot Selected and returns any other Selected slot in the scene to DeSelected. Update
 * scales up the Selected slot and picks its action text. Start replaces both action text fields
 * with text looked up by their inspector values.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WeaponPanelItem : MonoBehaviour
{
	public enum PanelState
	{
		Disabled,
		DeSelected,
		Selected
	}
	public ItemCode itemCode;
	public GameObject disabledFrame;
	public GameObject InactiveFrame;
	public GameObject activeFrame;
	public GameObject itemIcon;
	public Text counterLabel;
	public bool hasCounter;
	public TextMeshProUGUI actionTextLabel;
	public string actionTextWhenNotInhand;
	public string actionTextWhenInHand;
	/// <summary>
	/// Fetched in Awake so that it exists before OnEnable runs SetVisibility.
	/// </summary>
	private Selectable selectable;
	private PanelState state;

	public PanelState CurrentState { get { return state; } }

	void Awake()
	{
		selectable = GetComponent<Selectable>();
	}

	private void Start()
	{
		actionTextWhenNotInhand = TextAssetsManager.GetText(actionTextWhenNotInhand);
		actionTextWhenInHand = TextAssetsManager.GetText(actionTextWhenInHand); ;

	}
	private void OnEnable()
	{
		SetVisibility();
	}

	private void SetVisibility()
	{
		// Not owned gives Disabled; owned and in hand gives Selected; owned but not in hand gives
		// DeSelected.
		if (Player.Instance.HasPlayerItem(itemCode))
		{
			if (itemCode == Player.Instance.ItemInHand)
			{
				SetActive();
			}
			else
			{
				SetInactive();
			}

			// Checks for counter
			if (hasCounter)
			{
				// Panels without a counter clear any assigned label, so no stale quantity stays
				// visible.
				counterLabel.text = Player.Instance.Inventory.GetQuantityByCode(itemCode).ToString();
			}
			else if(counterLabel != null)
			{
				counterLabel.text = string.Empty;
			}

		}
		else
		{
			SetDisabled();
		}
	}

	private void SetDisabled()
	{
		disabledFrame.SetActive(true);
		InactiveFrame.SetActive(false);
		activeFrame.SetActive(false);
		itemIcon.SetActive(false);
		if (counterLabel != null)
		{
			counterLabel.enabled = false;
		}
		// A disabled Selectable can't take UI selection, so disabled slots are skipped.
		selectable.enabled = false;
		state = PanelState.Disabled;
	}

	private void SetInactive()
	{
		disabledFrame.SetActive(false);
		InactiveFrame.SetActive(true);
		activeFrame.SetActive(false);
		itemIcon.SetActive(true);
		if (counterLabel != null)
		{
			counterLabel.enabled = true;
		}
		selectable.enabled = true;
		state = PanelState.DeSelected;
	}
	private void SetActive()
	{
		disabledFrame.SetActive(false);
		InactiveFrame.SetActive(false);
		activeFrame.SetActive(true);
		itemIcon.SetActive(true);
		if (counterLabel != null)
		{
			counterLabel.enabled = true;
		}
		selectable.enabled = true;
		// This also moves the event system's current selection to this slot.
		selectable.Select();
		state = PanelState.Selected;
	}

	void Update()
	{
		// The Selected slot is drawn 1.2 times larger in x and y, and every other state is reset
		// to 1 each frame.
		if (state == PanelState.Selected)
		{
			gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1f);

			// A slot reached through Select is Selected even when its item isn't in hand, so the
			// text is checked every frame.
			if (Player.Instance.ItemInHand == itemCode)
			{
				actionTextLabel.text = actionTextWhenInHand;
			}
			else
			{
				actionTextLabel.text = actionTextWhenNotInhand;
			}
		}
		else
		{
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		}



	}

	public void Select()
	{
		SetActive();
		// State is set before the scan, and the reference check keeps this slot out, so it ends up
		// as the only Selected slot.
		foreach(WeaponPanelItem otheritem in FindObjectsOfType<WeaponPanelItem>())
		{
			if (otheritem != this && otheritem.CurrentState == PanelState.Selected)
			{
				otheritem.DeSelect();
			}
		}
	}

	/// <summary>
	/// The slot goes back to DeSelected without checking whether the player still owns the item.
	/// </summary>
	public void DeSelect()
	{
		SetInactive();
	}


}
