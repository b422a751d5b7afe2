/*
 * Keeps a UI control's hover and selection states in step. Pointer entry selects the control
 * through the current EventSystem, and losing either hover or selection clears the other state
 * too. The Selectable is cached in OnEnable and null-checked before use.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;

[RequireComponent(typeof(Selectable))]
public class HighlightFix : MonoBehaviour, IPointerEnterHandler, IDeselectHandler, IPointerExitHandler
{
	private Selectable selectableComponent;

	// Use this for initialization
	void OnEnable () {
		selectableComponent = GetComponent<Selectable>();
	}
	
	public void OnPointerEnter(PointerEventData eventData)
	{
		 // Does nothing while the EventSystem is already partway through a selection change.
		 if(EventSystem.current.alreadySelecting == false)  {
				EventSystem.current.SetSelectedGameObject(this.gameObject);
				if(gameObject.GetComponent<Toggle>() != null) {
					var toggle = gameObject.GetComponent<Toggle>();
					EventSystem.current.SetSelectedGameObject(null);	// this is important -> https://docs.unity3d.com/2017.1/Documentation/Manual/script-EventSystem.html
					toggle.Select();
					toggle.OnSelect(null);
					var toggleColors = toggle.colors;
					// Copying the highlighted colour into the normal colour keeps the toggle
					// looking highlighted, and this change stays after the pointer leaves.
					toggleColors.normalColor = toggleColors.highlightedColor;
					toggle.colors = toggleColors;
 				}
		}
	}

	public void OnDeselect(BaseEventData eventData)
	{
		if (selectableComponent != null)
		{
			selectableComponent.OnPointerExit(null);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (selectableComponent != null)
		{
			selectableComponent.OnDeselect(eventData);
		}

	}
}
