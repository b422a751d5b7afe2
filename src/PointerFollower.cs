/*
 * Moves a UI element onto the player's aiming screen point on enable and every frame. When there
 * is no player instance, the element keeps its last position.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class PointerFollower : MonoBehaviour {

	#region
	private RectTransform rectTransform;
	private Camera camera;
	private Canvas canvas;
	#endregion
	#region mono
	// Use this for initialization
	void Awake () 
	{
		canvas = GetComponentInParent<Canvas>();
		camera = Camera.main;
		rectTransform = GetComponent<RectTransform>();	
	}

    void Start()
    {

    }

	void OnEnable () 
    {
		ApplyPosition();
	}
	
	// Update is called once per frame
	void Update () 
    {
		ApplyPosition();			
	}

    void ApplyPosition()
    {
        if (Player.Instance != null)
        {
            rectTransform.position = Player.Instance.GetAimingScreenPoint();
        }				
    }
	#endregion



}
