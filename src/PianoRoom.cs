/*
 * Runs the piano room: using the piano with one of three sheet-music items selected plays a
 * matching clip while the player sits at the piano with input locked. Each piece also schedules
 * its own follow-up: an achievement, a redemption call plus an advisor bible, or regeneration.
 * InspectOrUseObject picks the piece and consumes the sheet. PianoPlaying drives the seated
 * sequence, and LateUpdate pins the player to the chair while isPlayingOnThePiano is set. That
 * same flag lets inventory mode pause and resume the piano audio, while Paused and UnPaused do the
 * same for the video.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using KetosGames.SceneTransition;
using UnityEngine.Video;
using JacobGames.SuperInvoke;

public class PianoRoom : SceneBase {

	public UsableObject pianoUsable;
	public UsableObject sheetMusicRedemptionUsable;
	public GameObject sheetMusicRedemptionObject;
	public CameraViewTriggerMultipleCollider camPosForPianoPlaying;

	public Transform chairPos;

	public Camera videoCam;
	public VideoPlayer videoPlayer;



	Vector3 normalCamPos;
	Quaternion normalCamRot;

	bool isPlayingOnThePiano;
	bool videoWasPlaying;

	AudioSource pianoSound;

	// Use this for initialization
	public override void Awake () {
		base.Awake ();
		normalCamPos = Camera.main.transform.position;
		normalCamRot = Camera.main.transform.rotation;

		// Built in code with spatialBlend 0, so the piano plays as 2D sound at full level wherever
		// the listener is.
		pianoSound = gameObject.AddComponent<AudioSource> ();
		pianoSound.spatialBlend = 0;

		// The video camera stays hidden until the last part of the upside-down piece; VideoEnded
		// hides it again when the clip reaches its end.
		videoCam.gameObject.SetActive (false);
	}

	public override void Start () {
		base.Start ();
		videoPlayer.loopPointReached += VideoEnded;
		DisablePlayerFlashbacking = true;
		pianoSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
	}

	void VideoEnded (VideoPlayer videoPlayer) {
		videoCam.gameObject.SetActive (false);
	}

	// Update is called once per frame
	public override void Update () {
		base.Update ();
	}

	public override void InspectOrUseObject (GameObject selectedObject) {
		base.InspectOrUseObject (selectedObject);

		if (selectedObject == pianoUsable.gameObject) {
			// Use is blocked at once, and the one-second callback at the end of this branch
			// re-enables it whichever piece was chosen. The block therefore only absorbs repeated
			// clicks; it does not last for the whole piece.
			pianoUsable.CanBeUsed = false;

			if (Player.Instance.IsSelectedItemCodeEquals (ItemCode.SheetMusicUpsideDown)) {
				pianoSound.clip = Resources.Load ("Audio/PianoUpsideDown") as AudioClip;
				pianoSound.volume = 1;
				MusicManager.Instance.FadeOutAndStopMusic ();
				// Every delay below is derived from the clip length: a 90 s clip queues the
				// achievement for 92 s, and the unlock then also waits out any narration still
				// playing.
				float duration = pianoSound.clip.length;

				StartCoroutine (PianoPlaying (duration, true));

				Player.Instance.PushToPersistentMemory ("CorridorOfHorrorDoorFrameIsUpsideDown", false);

				Player.Instance.Inventory.RemoveSelectedItem (); // remove sheet from inventory
				AchievementUnlock ("ACH_PIANIST", (duration + 2) ); // should unlock ACH
			} else if (Player.Instance.IsSelectedItemCodeEquals (ItemCode.SheetMusicRedemption)) {
				Player.Instance.Inventory.RemoveSelectedItem (); 
				pianoSound.clip = Resources.Load ("Audio/Redemption") as AudioClip;
				pianoSound.volume = 0.7f;
				MusicManager.Instance.FadeOutAndStopMusic ();
				float duration = pianoSound.clip.length;

				StartCoroutine (PianoPlaying (duration, false));

				// DoRedemption receives the clip length minus three seconds, along with the death
				// counter as read at this moment.
				Player.Instance.DoRedemption (duration - 3f, GameState.GetDeathCounter());

				AchievementUnlock ("ACH_REDEEMER", (duration + 2));
				// Queued 1.5 s after the piece ends; LeavingScene cancels it if the player leaves
				// first.
				ActivateAdvisorBibleWithDelay (duration + 1.5f);
			} else if (Player.Instance.IsSelectedItemCodeEquals (ItemCode.SonataOfHealing)) {
				Player.Instance.Inventory.RemoveSelectedItem (); // remove sheet from inventory
				pianoSound.clip = Resources.Load ("Audio/HealingSonataPiano") as AudioClip;
				pianoSound.volume = 0.7f;
				MusicManager.Instance.FadeOutAndStopMusic ();
				float duration = pianoSound.clip.length;

				StartCoroutine (PianoPlaying (duration, false));

				// Demon mode is checked when the callback fires, one second after the piece ends,
				// not when the piano was used.
				SuperInvoke.Run (() => {
					if (!Player.Instance.IsDemonMode)
						Player.Instance.Regenerate ();
				}, duration + 1f);
				
			} else {
				// No playable sheet is selected, so only narration plays and the piano is usable
				// again straight away.
				PlayNarration ("WhatShouldIPlay");
				pianoUsable.CanBeUsed = true;
			}

			SuperInvoke.Run (() => {
				pianoUsable.CanBeUsed = true;
			}, 1);
		} else if (selectedObject == sheetMusicRedemptionUsable.gameObject) {
			sheetMusicRedemptionUsable.CanBeUsed = false;

			// After the object's UseDelay, the usable is deactivated, its object hidden and the
			// sheet given. ApplyStateAfterLoadedItems reapplies the hiding from Deactivated when
			// state is loaded.
			SuperInvoke.Run (() => {
				sheetMusicRedemptionUsable.Deactivated = true;
				sheetMusicRedemptionObject.SetActive (false);
				Player.Instance.FoundNewInventoryItem (ItemCode.SheetMusicRedemption, 1);
			}, sheetMusicRedemptionUsable.UseDelay(0f));
		}
	}


	/// <summary>
	/// LateUpdate runs after every Update, so this snap overrides any movement applied elsewhere in
	/// the same frame while the piece plays.
	/// </summary>
	void LateUpdate () {
		if (isPlayingOnThePiano) {
			Player.Instance.transform.position = chairPos.transform.position; // snap player to the stool
		}
	}

	/// <summary>
	/// Coroutine for one performance: it locks input, switches cameras, seats and turns the player,
	/// waits for the clip, then restores everything after a fade.
	/// </summary>
	IEnumerator PianoPlaying (float length, bool shouldPlayVideo) {
		SceneLoader.Instance.BeginFadeIn();
		isPlayingOnThePiano = true;
		pianoSound.Play ();
		MusicManager.Instance.IsMuted = true;
		Player.Instance.SwitchHandObject (ItemCode.None);
		Player.Instance.SetHandObjects ();
		GameManager.Instance.DisableUserControl (); //disable user input
		DisableCamViewColliders ();
		camPosForPianoPlaying.gameObject.SetActive (true);
		Player.Instance.transform.rotation = Quaternion.Euler (0, 180, 0); // rotate the player towards the piano
		Player.Instance.FireAnimatorTrigger ("PlayOnPiano");

		if (shouldPlayVideo) {
			// The video is timed to cover the end of the audio. For example, 60 s of audio with a
			// 20 s video waits 40 s, then shows the video for the final 20 s. The cast is needed
			// because the clip length is a double.
			yield return new WaitForSeconds (length - (float)videoPlayer.clip.length);
			videoCam.gameObject.SetActive (true);
			videoPlayer.gameObject.SetActive (true);
			videoPlayer.Play ();
			yield return new WaitForSeconds ((float)videoPlayer.clip.length);
		} else {
			yield return new WaitForSeconds (length);
		}

		SceneLoader.Instance.BeginFadeIn();
		// The 0.2 s pause lets the fade reach black before the player stands up and control
		// returns.
		yield return new WaitForSeconds (0.2f); // allow the fadein to be black, which is an optical trick

		Player.Instance.FireAnimatorTrigger ("EndPlayingOnPiano");
		isPlayingOnThePiano = false;
		GameManager.Instance.EnableUserControl (); //activate user input
		EnableCamViewColliders ();
		camPosForPianoPlaying.gameObject.SetActive (false);
		MusicManager.Instance.IsMuted = false;
		MusicManager.Instance.PlayInGameBgMusic ();
		yield return null;
	}

	public override void LoadState() {
		base.LoadState ();
	}

	public override void SaveStateToMemory() {
		base.SaveStateToMemory ();
		GameState.SaveState (ObjectID, currentState);
	}

	public override void InventoryModeOn () {
		base.InventoryModeOn ();
		if (isPlayingOnThePiano)
			pianoSound.Pause ();
	}

	protected override void ApplyStateAfterLoadedItems () {
		base.ApplyStateAfterLoadedItems ();
		sheetMusicRedemptionObject.SetActive (!sheetMusicRedemptionUsable.Deactivated);

	}
		

	public override void InventoryModeOff () {
		base.InventoryModeOff ();
		if (isPlayingOnThePiano)
			pianoSound.UnPause ();
	}

	/// <summary>
	/// The use cursor appears only on the piano and only with one of the three sheets that
	/// InspectOrUseObject accepts.
	/// </summary>
	public override bool IsUsableItemNeededUseCursor (UsableObject usableObject) {
		if (usableObject == pianoUsable) {
			return Player.Instance.IsSelectedItemCodeEquals (ItemCode.SheetMusicUpsideDown) || Player.Instance.IsSelectedItemCodeEquals (ItemCode.SheetMusicRedemption) || Player.Instance.IsSelectedItemCodeEquals (ItemCode.SonataOfHealing);
		} else {
			return false; 
		}
	}

	public override void LeavingScene () {
		base.LeavingScene ();
		CancelAdvisorBible ();
	}

	void AchievementUnlock(string achievementID, float delay = 0) {
		StartCoroutine (DoAchievemenUnlock (delay, achievementID));
	}

	/// <summary>
	/// The unlock waits the given delay, then keeps waiting while narration plays, and fires only
	/// if the achievement isn't already unlocked.
	/// </summary>
	IEnumerator DoAchievemenUnlock (float delay, string achievementID) {
		yield return new WaitForSeconds (delay);
		while (IsNarrationPlaying ()) {
			yield return null;
		}
		if (!AchievementsManager.IsAchievementUnlocked (achievementID)) {
			AchievementsManager.AchievementUnlocked (achievementID);
		}
		yield return null;
	}

	public override void Paused () {
		// Remembering the state lets UnPaused resume only a video that was actually running.
		videoWasPlaying = videoPlayer.isPlaying;
		videoPlayer.Pause ();
	}

	public override void UnPaused () {
		if (videoWasPlaying)
			videoPlayer.Play ();
	}

}
