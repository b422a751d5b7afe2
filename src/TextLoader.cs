/*
 * Fills content with the Texts entry named TextID under language LangID and englishContent with
 * the ENG version, then restores LangID.
 */
using UnityEngine;

public class TextLoader : MonoBehaviour
{
	public UnityEngine.UI.Dropdown textAssetIDList;
	public UnityEngine.UI.Dropdown langIDList;
	public TMPro.TextMeshProUGUI content;
	public TMPro.TextMeshProUGUI englishContent;
	public string TextID = "AtticLetter";
	public string LangID = "ENG";

	/** FOR TESTING ONLY */
	private void Awake(){
		Settings.Lang = LangID;
		content.text = GetSelectedText ();
		Settings.Lang = "ENG";
		englishContent.text = GetSelectedText ();
		Settings.Lang = LangID;
	}

	void Update () {
	}

	public string GetSelectedText(){
		// Looks up the static Texts property by name through reflection; TextID must match it
		// exactly.
		return typeof (Texts).GetProperty (TextID).GetValue (null, null).ToString ();
	}
}
