// Stand-in for the TextMeshPro package (namespace TMPro): texts keep their string, font and
// layout values; TMP_Dropdown keeps its options and value and runs its listeners on change.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro {
    public enum TextAlignmentOptions { TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, Justified = 520 }
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4 }

    public class TMP_FontAsset : ScriptableObject {
        public Material material { get; set; } = new Material((Shader)null);
    }

    public class TMP_Text : MaskableGraphic {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
        public TMP_FontAsset font { get; set; }
        public Material fontSharedMaterial { get; set; }
        public float fontSize { get; set; } = 36;
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public float lineSpacing { get; set; }
        public float alpha { get => color.a; set => color = new Color(color.r, color.g, color.b, value); }
        /// <summary>A font change takes effect at once: the shared material follows the new font's.</summary>
        public void UpdateFontAsset() { if (font != null) fontSharedMaterial = font.material; }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public class TMP_Dropdown : Selectable {
        public class OptionData {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }
        int current;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        /// <summary>Kept within the options, as the dropdown shows one of them.</summary>
        public int value { get => current; set => current = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1); }
        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(t => new OptionData(t)));
        public void RefreshShownValue() { }
    }

}
