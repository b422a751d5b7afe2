/*
 * Holds the player at a fixed spot while the player stands in this trigger. Entry sets a flag,
 * Update moves the player every frame while the flag is set, and exit clears it 0.1 seconds later.
 * The target is toObjectPosition's position and y angle when that is assigned, otherwise
 * playerPosition and playerRotation.
 */
using UnityEngine;
using JacobGames.SuperInvoke;

public class PosChangeCollider : MonoBehaviour 
{
	[Header("Move Player To:")]
	public Transform toObjectPosition;

	[Header("Or Move To:")]
	public Vector3 playerPosition;
	public float playerRotation;
	
	[Header("")]
	public bool stopAfterPositionChange;
	
	private bool enter;
	
	private AudioSource teleportSound;
	
	private void Awake()
	{
		// Added here in Awake so that the source exists before any trigger callback plays it.
		teleportSound = gameObject.AddComponent<AudioSource>();
		teleportSound.clip = Resources.Load("Audio/small_Teleport") as AudioClip;
	}
	
	private void Start () 
	{
	
	}

	private void Update () 
	{
		if (enter)
		{
			if(toObjectPosition != null) 
			{
				// Set Player positon
				Player.Instance.gameObject.transform.position = toObjectPosition.transform.position;
				
				// Set Player rotation
				float targetRotation = toObjectPosition.localEulerAngles.y;
				// A zero-time tween sets the y rotation at once.
				LeanTween.rotateY(Player.Instance.gameObject, targetRotation, 0f);
			}
			else
			{
				// Set Player positon
				Player.Instance.gameObject.transform.position = playerPosition;
				
				// Set Player rotation
				Player.Instance.gameObject.transform.rotation = Quaternion.Euler(0, playerRotation, 0);
			}

			// Stop Player from continueing pathing to clicked mouse location
			if(stopAfterPositionChange)
			{
				Player.Instance.GetAgent().ResetPath();
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerHelper.PlayerLayer)
		{
			enter = true;
			Debug.Log("Player Entered On:" + gameObject.name);
			
			if (!teleportSound.isPlaying)
			{
				teleportSound.Play();
			}
			
			// The vibration component disables itself when the pad cannot rumble, so this skips
			// the call in that case.
			if (Player.Instance.GetControllerVibration.enabled)
			{
				Player.Instance.GetControllerVibration.DoVibration(true, false, 0.4f, 0.35f);
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == LayerHelper.PlayerLayer)
		{
			// Invoke to create a delay for when player exits a trigger (not a general band aid fix)
			SuperInvoke.Run(() =>  { enter = false; }, 0.1f );
			
			Debug.Log("Player Exited On:" + (toObjectPosition != null ? toObjectPosition.name : gameObject.name));
		}
	}
}
