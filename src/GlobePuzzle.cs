/*
 * Drives a globe puzzle in which on-screen rotate buttons or held controller move actions spin the
 * earth object about its up axis. The button callbacks are wired to the canvas buttons' delegates
 * in Start. A pendulum-item hint mirrors the fullscreen hint toggle until the item is shown.
 * ActivatePendulumMoonItem reveals the item, hides its hint, shrinks the water with a LeanTween
 * scale and may vibrate the controller. PlayWaterSound plays a clip through an AudioSource that
 * Awake adds and Start routes to the sfx mixer group.
 */
using UnityEngine;
using JacobGames.SuperInvoke;

public class GlobePuzzle : MonoBehaviour {
    
	public GameObject water;
	public GameObject earth;
	
	public GameObject moonClokcPendulumItem;
	public GameObject moonClokcPendulumItemHint;
	
	private GlobeRotateButton leftRotateButton;
	private GlobeRotateButton rightRotateButton;
	
	private Rigidbody waterRigidbody;
	
	private AudioSource waterSound;
	public AudioClip waterSoundClip;

    private void Awake () {
		waterSound = gameObject.AddComponent<AudioSource>();
		waterSound.clip = waterSoundClip;
    }
	
	void OnDisable () {
		moonClokcPendulumItemHint.SetActive(false);
	}
	
    private void Start () {
		waterSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		GameManager.Instance.GetInGameCanvas().EnableHintOnOffToggleButton();

        leftRotateButton = GameManager.Instance.GetInGameCanvas().globeRotateLeftButton;
        rightRotateButton = GameManager.Instance.GetInGameCanvas().globeRotateRightButton;
		waterRigidbody = water.GetComponent<Rigidbody>();

		leftRotateButton.globeRotateLeftButtonIsDown = () => {
			RotateLeft();
		};

		rightRotateButton.globeRotateRightButtonIsDown = () => {
			RotateRight();
		};
    }
	
	private void Update(){

        // While the item is active, the hint keeps its last state; ActivatePendulumMoonItem and
        // OnDisable switch it off.
        if (!moonClokcPendulumItem.activeSelf) {
            moonClokcPendulumItemHint.SetActive(GameManager.Instance.IsFullscreenPuzzleHintOn);
        }

        if(Settings.IsControllerInput) {
            if( Player.Instance.GetInputActionHold("Move Left") ) {
                RotateLeft();
            } else if(Player.Instance.GetInputActionHold("Move Right")) {
                RotateRight();
            }
        } 
	}

	public void PlayWaterSound () {
		waterSound.Play ();
	}
	
	public void ActivatePendulumMoonItem () {
	
		moonClokcPendulumItem.SetActive(true);
		moonClokcPendulumItemHint.SetActive(false);

		// Scales the water to 0.947 on every axis over 1.5 seconds.
		LeanTween.scale(water, new Vector3 (0.947f,0.947f,0.947f), 1.5f);
		
		if(Player.Instance.GetControllerVibration.enabled) {
			Player.Instance.GetControllerVibration.DoVibration(true, true, 0.3f, 1.2f);
		}
	}

    private void RotateLeft() {
        // The angle is the y component of this object's local rotation quaternion plus or minus 1.
        // With an unrotated object (y = 0), each call turns the earth by 1 or -1 degree.
        float y = this.transform.localRotation.y;
        y += 1;
        earth.transform.Rotate(Vector3.up, y);
    }

    private void RotateRight() {
        float y = this.transform.localRotation.y;
        y -= 1;
        earth.transform.Rotate(Vector3.up, y);
    }
}
