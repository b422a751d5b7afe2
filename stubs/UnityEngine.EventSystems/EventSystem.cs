// Stand-in for UnityEngine.EventSystems: the current EventSystem (the last one enabled), the
// selected object, with OnSelect/OnDeselect sent to selectables, and the pointer handler interfaces.
// Whether the pointer is over UI is state that the host or a test sets.
using UnityEngine;

namespace UnityEngine.EventSystems {
    public class UIBehaviour : MonoBehaviour {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData {
        public BaseEventData(EventSystem eventSystem) { }
        /// <summary>
        /// Stored here on its own; in Unity it reads and sets the event system's selected object.
        /// </summary>
        public GameObject selectedObject { get; set; }
    }
    public class PointerEventData : BaseEventData {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }
    public class AxisEventData : BaseEventData {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class EventSystem : UIBehaviour {
        public static EventSystem current { get; set; }
        GameObject selected;
        /// <summary>Whether the pointer is over a UI element; set by the host or a test.</summary>
        public static bool PointerOverUI { get; set; }
        public GameObject currentSelectedGameObject => selected ? selected : null;
        public bool alreadySelecting { get; private set; }

        void OnEnable() => current = this;
        void OnDisable() { if (current == this) current = null; }

        /// <summary>
        /// Returns the static flag for any pointer id; Unity raycasts the pointer against UI
        /// instead.
        /// </summary>
        public bool IsPointerOverGameObject() => PointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => PointerOverUI;

        public void SetSelectedGameObject(GameObject go) => SetSelectedGameObject(go, new BaseEventData(this));
        /// <summary>
        /// Returns silently when already selecting, where Unity logs an error.
        /// </summary>
        public void SetSelectedGameObject(GameObject go, BaseEventData data) {
            if (alreadySelecting || go == selected) return;
            alreadySelecting = true;
            try {
                if (selected) foreach (IDeselectHandler h in selected.GetComponents<IDeselectHandler>()) h.OnDeselect(data);
                selected = go;
                if (go) foreach (ISelectHandler h in go.GetComponents<ISelectHandler>()) h.OnSelect(data);
            } finally { alreadySelecting = false; }
        }
    }

    public class BaseInputModule : UIBehaviour { }
    public class StandaloneInputModule : BaseInputModule { }
}
