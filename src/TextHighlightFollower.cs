/*
 * Each frame, tints a label with the observed Selectable's highlighted colour while that object is
 * the EventSystem's current selection, and with its normal colour otherwise. A legacy Text, a
 * TextMeshPro label or both may be set; any that are null are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class TextHighlightFollower : MonoBehaviour {

	public Selectable observedObject;
	public Text txtToHightlight;
	public TextMeshProUGUI tmpTxtToHighlight;

	void Update()
	{
		if ((EventSystem.current != null) && (observedObject != null))
		{
			if (txtToHightlight != null)
			{
				txtToHightlight.color = observedObject.gameObject == EventSystem.current.currentSelectedGameObject ? observedObject.colors.highlightedColor : observedObject.colors.normalColor;
			}
			if (tmpTxtToHighlight != null)
			{
				tmpTxtToHighlight.color = observedObject.gameObject == EventSystem.current.currentSelectedGameObject ? observedObject.colors.highlightedColor : observedObject.colors.normalColor;
			}
		}
	}
}
