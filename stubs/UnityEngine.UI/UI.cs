// Stand-in for UnityEngine.UI (and Canvas, CanvasGroup): graphics keep the values set; Button,
// Slider, Toggle, Dropdown and Scrollbar run their listeners when clicked or when the value
// changes; selection goes through the current EventSystem; navigation picks the nearest active
// interactable selectable in the asked direction, or the explicit one set on it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine {

    public class Canvas : Behaviour {
        public float scaleFactor { get; set; } = 1;
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.UI {
    public class Graphic : UIBehaviour {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
    }
    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1;
    }

    public class Image : MaskableGraphic {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        float fill = 1;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public int fillOrigin { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }


    [Serializable]
    public struct ColorBlock {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
        public static ColorBlock defaultColorBlock => new ColorBlock {
            normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f),
            selectedColor = new Color(0.96f, 0.96f, 0.96f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1, fadeDuration = 0.1f };
    }

    public struct Navigation {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image ?? GetComponent<Image>(); set => targetGraphic = value; }
        /// <summary>Highlighted by the pointer or selected, for tests.</summary>
        public bool IsHighlightedNow { get; private set; }
        public bool IsSelectedNow { get; private set; }

        public virtual bool IsInteractable() => interactable && GetComponentsInParent<CanvasGroup>().All(g => g.interactable);
        public virtual void Select() {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
        public virtual void OnPointerEnter(PointerEventData eventData) => IsHighlightedNow = true;
        public virtual void OnPointerExit(PointerEventData eventData) => IsHighlightedNow = false;
        /// <summary>
        /// Selects on any press, even with navigation mode None; Unity only selects on a left press
        /// when navigation is not None.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { if (IsInteractable()) Select(); }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) => IsSelectedNow = true;
        public virtual void OnDeselect(BaseEventData eventData) => IsSelectedNow = false;

        public Selectable FindSelectableOnUp() => Find(navigation.selectOnUp, Vector3.up);
        public Selectable FindSelectableOnDown() => Find(navigation.selectOnDown, Vector3.down);
        public Selectable FindSelectableOnLeft() => Find(navigation.selectOnLeft, Vector3.left);
        public Selectable FindSelectableOnRight() => Find(navigation.selectOnRight, Vector3.right);

        /// <summary>
        /// Horizontal and Vertical modes search in every direction here as Automatic does, and
        /// candidates with mode None are not skipped; Unity limits those modes to their axis and
        /// skips such candidates.
        /// </summary>
        Selectable Find(Selectable explicitOne, Vector3 dir) {
            if (navigation.mode == Navigation.Mode.Explicit) return explicitOne;
            if (navigation.mode == Navigation.Mode.None) return null;
            Vector3 from = Position(this);
            return FindObjectsOfType<Selectable>().Where(s => s != this && s.IsInteractable())
                .Select(s => (s, d: Position(s) - from)).Where(p => Vector3.Dot(p.d, dir) > 0)
                .OrderBy(p => p.d.sqrMagnitude / Mathf.Max(Vector3.Dot(p.d.normalized, dir), 1e-3f)).Select(p => p.s).FirstOrDefault();
        }
        static Vector3 Position(Selectable s) => s.transform is RectTransform rt && rt.anchoredPosition != Vector2.zero ? (Vector3)rt.anchoredPosition : s.transform.position;
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>
        /// Any pointer button clicks here; Unity's Button reacts to the left button only.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    }

    public class Slider : Selectable {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float current;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Changing minValue or maxValue does not re-clamp the current value here, unlike Unity's
        /// setters.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        public bool wholeNumbers { get; set; }
        public float value { get => current; set => Set(value, true); }
        void Set(float v, bool notify) {
            v = Mathf.Clamp(v, minValue, maxValue);
            if (wholeNumbers) v = Mathf.Round(v);
            if (v == current) return;
            current = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group { get; set; }
        public bool isOn { get => on; set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
    }
    /// <summary>
    /// Empty here: Unity's ToggleGroup turns the other toggles of its group off when one turns on;
    /// here the group does nothing.
    /// </summary>
    public class ToggleGroup : UIBehaviour {
    }

    public class Scrollbar : Selectable {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        float current;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float size { get; set; } = 0.2f;
        public float value { get => current; set { float v = Mathf.Clamp01(value); if (v == current) return; current = v; onValueChanged.Invoke(v); } }
    }


    public class Dropdown : Selectable {
        public class OptionData {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }
        public List<OptionData> options { get; set; } = new List<OptionData>();
        /// <summary>
        /// Stored as given: Unity clamps it to the options, ignores it with no options and raises
        /// onValueChanged, which this stub has no event for.
        /// </summary>
        public int value { get; set; }
        public void AddOptions(List<string> texts) => options.AddRange(texts.Select(t => new OptionData(t)));
    }

}

namespace UnityEngine {
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
