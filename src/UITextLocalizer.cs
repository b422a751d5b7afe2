/*
 * Works like the TextMeshPro localizer but for a legacy Text component: Awake sets the text from
 * TextAssetsManager using TextAssetId.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UITextLocalizer : MonoBehaviour {

	public string TextAssetId;
	void Awake () 
	{
		SetLocalizedText();
	}
	
	public void SetLocalizedText()
	{
		Text txt = GetComponent<Text>();
		txt.text = TextAssetsManager.GetText(TextAssetId);
	}

}
