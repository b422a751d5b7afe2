/*
 * Fills the TextMeshPro label with the localized string for TextAssetId on Awake. SetLocalizedText
 * is public, so other code can run it again to refresh the text.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TMPLocalizer : MonoBehaviour {

	public string TextAssetId;
	void Awake () 
	{
		SetLocalizedText();
	}
	
	public void SetLocalizedText()
	{
		TextMeshProUGUI txt = GetComponent<TextMeshProUGUI>();
		txt.text = TextAssetsManager.GetText(TextAssetId);
	}

}
