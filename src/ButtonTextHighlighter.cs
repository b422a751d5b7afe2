using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Changes main color of texts child elements when the button is focused.
/// </summary>
public class ButtonTextHighlighter : MonoBehaviour {
    /// <summary>
    /// Only one of the two is set: the TextMesh Pro lookup runs only when no legacy Text child
    /// exists.
    /// </summary>
    private Text txt;
    private TextMeshProUGUI tmpTxt;


    private void Awake() {
        txt = GetComponentInChildren<Text>();
        if (txt == null) {
            tmpTxt = GetComponentInChildren<TextMeshProUGUI>();
        }
    }

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
