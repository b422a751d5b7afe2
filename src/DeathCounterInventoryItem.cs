/*
 * Shows the player's death count on an inventory item. SetToDeathCounter reads the count from
 * GameState, shows one child in levels and hides the rest, then picks a sticker material and a UI
 * icon by band. OnEnable refreshes the glow masks of every child, inactive ones included.
 */
using UnityEngine;

public class DeathCounterInventoryItem : MonoBehaviour
{
	public GameObject[] levels;
	public Material[] stickerMaterials;
	public Sprite[] inventoryIcons;
	public MeshRenderer sticker;
	public InventoryItemUIElement UIElement
	{
		get;
		set;
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void SetToDeathCounterWithAnim()
	{

	}

	void OnEnable()
	{
		var glowMasks = GetComponentsInChildren<SIG_GlowMask_For_Renderer>(true);
		foreach (var glowMask in glowMasks)
		{
			glowMask.UpdateMaskInfo();
		}
	}

	public void SetToDeathCounter()
	{
		var count = GameState.GetDeathCounter();
		// A count of 1 maps to index 0, and counts past the array are capped at the last entry. A
		// count of 0 gives -1, so no level is shown, but it still falls in the first band.
		var level = count - 1;
		if (level > levels.Length - 1)
		{
			level = levels.Length - 1;
		}


		for (int i = 0; i < levels.Length; i++)
		{
			if (level == i)
			{
				levels[i].SetActive(true);
				var mask = levels[i].GetComponent<SIG_GlowMask_For_Renderer>();
				mask.UpdateMaskInfo();
			}
			else
			{
				levels[i].SetActive(false);
			}
		}

		Material sticker_material = null;
		Sprite sticker_icon = null;

		// Each band covers three levels and picks entry 0 to 4, so both arrays need five items.
		// For example, a count of 7 gives level 6, which lands in band 2.
		if (level < 3)
		{
			sticker_material = stickerMaterials[0];
			sticker_icon = inventoryIcons[0];
		}
		else if (level < 6)
		{
			sticker_material = stickerMaterials[1];
			sticker_icon = inventoryIcons[1];
		}
		else if (level < 9)
		{
			sticker_material = stickerMaterials[2];
			sticker_icon = inventoryIcons[2];
		}
		else if (level < 12)
		{
			sticker_material = stickerMaterials[3];
			sticker_icon = inventoryIcons[3];
		}
		else
		{
			sticker_material = stickerMaterials[4];
			sticker_icon = inventoryIcons[4];
		}

		if (this.sticker.materials[0] != sticker_material)
		{
			// The whole array is assigned back so that the renderer picks up the changed first
			// slot.
			var mats = this.sticker.materials;
			mats[0] = sticker_material;
			this.sticker.materials = mats;
		}

		// The item may have no UI element, in which case only the 3D sticker changes.
		if (UIElement != null && this.UIElement.itemIcon.sprite != sticker_icon)
		{
			this.UIElement.itemIcon.sprite = sticker_icon;
		}
	}
}
