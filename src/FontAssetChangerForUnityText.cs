/*
 * Under "RU", stores the Text's current font, applies russianFont and adds russianFontSizeOffset;
 * under any other language, it undoes that swap if one was made.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FontAssetChangerForUnityText: MonoBehaviour {
    public Font russianFont;
    public int russianFontSizeOffset;
    Font latinFont;


    private void Awake() {
        SetFont();
    }

    public void SetFont() {
        if(Settings.Lang == "RU") {
            var txt = GetComponent<Text>();
            latinFont = txt.font;
            txt.font = russianFont;
            txt.fontSize += russianFontSizeOffset;
        } else {
            if (latinFont != null) {
                var txt = GetComponent<Text>();
                txt.font = latinFont;
                txt.fontSize -= russianFontSizeOffset;
                // Clearing latinFont means the undo runs only once, so the size offset is not
                // subtracted twice.
                latinFont = null;
            }
        }
    }
}
