/*
 * Switches a TextMeshPro label to russianFont, with a size offset, when Settings.Lang is "RU". It
 * remembers the previous font, so a later SetFont call under another language restores both the
 * font and the size.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TextMeshProUGUI))]
public class FontAssetChanger : MonoBehaviour {
    public TMP_FontAsset russianFont;
    public int russianFontSizeOffset;
    TMP_FontAsset latinFont;


    private void Awake() {
        SetFont();
    }

    public void SetFont() {
        if(Settings.Lang == "RU") {
            TextMeshProUGUI txt = GetComponent<TextMeshProUGUI>();
            latinFont = txt.font;
            txt.font = russianFont;
            // The shared material is swapped together with the font so that it matches the new
            // font asset.
            txt.fontSharedMaterial = russianFont.material;
            txt.fontSize += russianFontSizeOffset;
            txt.UpdateFontAsset();
        } else {
            if (latinFont != null) {
                TextMeshProUGUI txt = GetComponent<TextMeshProUGUI>();
                txt.font = latinFont;
                txt.fontSharedMaterial = latinFont.material;
                txt.fontSize -= russianFontSizeOffset;
                txt.UpdateFontAsset();
                latinFont = null;
            }
        }
    }
}
