/*
 * Pins this UI marker to the screen point a fixed height above the player while the player is
 * blocking, repositioning on enable and every frame, and deactivates its GameObject once blocking
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class BlockingStateIndicator : MonoBehaviour {

    private RectTransform rectTransform;
    private Image marker;

    public float verticalOffsetToPadre = 4;

    private void Awake() {
        rectTransform = GetComponent<RectTransform>();
        marker = GetComponent<Image>();
    }

    private void OnEnable() {
        ApplyPosition();
    }

    void Update() {
        ApplyPosition();
        // Deactivating also stops Update, so only outside code can show the marker again.
        if (!Player.Instance.IsBlockingState) {
            gameObject.SetActive(false);
        }
    }

    private void ApplyPosition() {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(Player.Instance.transform.position + new Vector3(0, verticalOffsetToPadre, 0));
        rectTransform.position = new Vector2(screenPos.x, screenPos.y);
    }
}
