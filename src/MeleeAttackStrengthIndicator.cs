/*
 * Shows a horizontal fill bar for the player's melee charge. Under controller input the bar sits
 * above the player's projected screen position; otherwise it sits just above the mouse cursor. It
 * repositions and refills on enable and every frame, and switches itself off once no melee attack
 * is initiated.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class MeleeAttackStrengthIndicator: MonoBehaviour {
	public RectTransform rectTransform;
	public Image bar;
	public float verticalOffsetToCursor = 30f;
	public float verticalOffsetToPadre = 4f;
	#region mono
	// Use this for initialization
	void Awake () {
		bar.type = Image.Type.Filled;
		bar.fillMethod = Image.FillMethod.Horizontal;
		bar.fillOrigin = 0;
	}

	void Start () {
		
	}

	void OnEnable()
	{
		ApplyPositionAndBar();
	}
	
	// Update is called once per frame
	void Update () 
	{
		ApplyPositionAndBar();

		if (!Player.Instance.IsMeleeAttackInitiated)
			gameObject.SetActive(false);
	}
	#endregion

	private void ApplyPositionAndBar()
	{
		if (Settings.IsControllerInput)
		{
			Vector3 screenPos = Camera.main.WorldToScreenPoint(Player.Instance.transform.position + new Vector3(0f, verticalOffsetToPadre, 0f));
			rectTransform.position = new Vector2(screenPos.x, screenPos.y);
		}
		else
		{
			rectTransform.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y + verticalOffsetToCursor);
		}
		if (Player.Instance != null)
		{
			// The fill is the charge time divided by the maximum, so 0.3 of 1.2 gives a quarter
			// bar.
			bar.fillAmount = Player.Instance.MeleeAttackStrenghtTime / Player.MeleeAttackInitTimeMax;
		}
	}
}
