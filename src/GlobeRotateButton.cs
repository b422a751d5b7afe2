using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns a held pointer into a per-frame callback. While the button is pressed and the pointer
/// stays over it, Update invokes the action for the set direction once each frame. Moving off the
/// button pauses the calls without releasing it, and coming back resumes them.
/// </summary>
public class GlobeRotateButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public System.Action globeRotateLeftButtonIsDown;
    public System.Action globeRotateRightButtonIsDown;
    public Direction direction;
    bool isPointerDown;
    bool isPointerOnButton;

    public enum Direction { Left, Right }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnPointerDown(PointerEventData eventData) {
        isPointerDown = true;
    }
    public void OnPointerUp(PointerEventData eventData) {
        isPointerDown = false;
    }

    public void OnPointerEnter(PointerEventData eventData) {
        isPointerOnButton = true;
    }

    public void OnPointerExit(PointerEventData eventData) {
        isPointerOnButton = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isPointerDown) {
            return;
        }

        if (isPointerOnButton) {
            switch (direction) {
                case Direction.Left:
                    // The action for the chosen direction must be assigned before pressing, since
                    // invoking a null delegate throws.
                    globeRotateLeftButtonIsDown();
                    break;
                case Direction.Right:
                    globeRotateRightButtonIsDown();
                    break;
            }
        }
    }
}
