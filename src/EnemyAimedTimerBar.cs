/*
 * Each frame, positions a horizontal fill bar on screen above an enemy and fills it with the
 * enemy's AimedTimer as a fraction of the player's current weapon aiming time for a max hit.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyAimedTimerBar : MonoBehaviour {
    private RectTransform rectTransform;

    public Image bar;
    public float VerticalOffset { get; set; }
    public Transform VerticalOffsetBase { get; set; }
    public EnemyBase Enemy { get; set; }

    private void Awake() {
        rectTransform = GetComponent<RectTransform>();
        // These are set in code so the bar fills left to right regardless of how the Image is
        // configured in the editor.
        bar.type = UnityEngine.UI.Image.Type.Filled;
        bar.fillMethod = UnityEngine.UI.Image.FillMethod.Horizontal;
        bar.fillOrigin = (int)UnityEngine.UI.Image.OriginHorizontal.Left;
    }

    private void OnEnable() {
        ApplyPositionAndBar();
    }

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        ApplyPositionAndBar();
    }

    private void ApplyPositionAndBar() {
        if(Enemy != null && VerticalOffsetBase != null) {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(VerticalOffsetBase.position + new Vector3(0, VerticalOffset, 0));
            rectTransform.position = new Vector2(screenPos.x, screenPos.y);
            // For example, an AimedTimer of 0.5 against an aiming time of 2 gives a quarter-full
            // bar; Image clamps fillAmount to the range 0 to 1.
            bar.fillAmount = Enemy.AimedTimer / Player.Instance.GetCurrentWeaponAimingTimeForMaxHit();
        }
    }
}
