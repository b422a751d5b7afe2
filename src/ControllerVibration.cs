/*
 * Drives gamepad rumble for player 0 through Rewired, with one public method per game event.
 * Update keeps looking for the first joystick until it finds one, and a joystick without vibration
 * support disables the whole component. Every public trigger returns early unless controller input
 * is on and a joystick is held. Short effects call SetVibration with a duration, while ramped ones
 * run coroutines that set a new level each frame and stop the motors at the end. Disabling the
 * component stops running coroutines and rumble.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using JacobGames.SuperInvoke;

public class ControllerVibration : MonoBehaviour
{
	private Joystick joy;

	/// <summary>
	/// Multiplies every level sent to the joystick.
	/// </summary>
	private float platformdependentMultiplier = 1.0f;
	
	private void Start()
	{
		
	}
	
	private void Update()
	{
		if (joy == null)
		{
			if (ReInput.isReady && ReInput.players != null && ReInput.players.playerCount > 0 && ReInput.players.GetPlayer(0).controllers != null && ReInput.players.GetPlayer(0).controllers.joystickCount > 0)
			{
				joy = ReInput.players.GetPlayer(0).controllers.Joysticks[0];
			
				// Clearing joy and disabling the component stops further polling, and OnDisable
				// then returns early because joy is null.
				if (!joy.supportsVibration)
				{
					joy = null;
					this.enabled = false;
				}
			}
		}
	}
	
	private void OnDisable()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}

		StopAllCoroutines();
		joy.StopVibration();
	}
	
	public void PlayerGotHitVibration(int damage)
	{
		if(!Settings.IsControllerInput || joy == null)
		{
			return;
		}

		// Level is damage / 50 with float division, so 25 damage gives 0.5 and 50 gives 1.0, held
		// for 0.3 seconds; the second motor is driven only when the pad has one.
		joy.SetVibration(0, ((float)(damage / 50.0f)) * platformdependentMultiplier, 0.3f);
		if (joy.vibrationMotorCount > 1)
		{
			joy.SetVibration(1, ((float)(damage / 50.0f)) * platformdependentMultiplier, 0.3f);
		}
	}
	
	public void PlayerDiedVibration()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}

		StartCoroutine(DeathVibration());
	}
	
	private IEnumerator DeathVibration()
	{
		float elapsedTime = 0f;
		// Level is Mathf.Clamp(1.5 - t, 0, 1), so it stays at full strength until t reaches 0.5.
		// After that t advances at half speed, so the fade from 1.0 to about 0.25 at t = 1.25
		// takes about 1.5 seconds of real time.
		while (1.25f - elapsedTime >= 0f)
		{
			joy.SetVibration(0, Mathf.Clamp(1.5f - elapsedTime, 0f, 1f) * platformdependentMultiplier);
			
			if (joy.vibrationMotorCount > 1)
			{
				joy.SetVibration(1, Mathf.Clamp(1.5f - elapsedTime, 0f, 1f) * platformdependentMultiplier);
			}
			
			if (elapsedTime < 0.5f)
			{
				elapsedTime += Time.deltaTime;
			}
			else
			{
				elapsedTime += Time.deltaTime * 0.5f;
			}
			yield return new WaitForEndOfFrame();
		}
		
		joy.StopVibration();
	}
	
	public void PistolFireVibration()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}

		joy.SetVibration(0, 0.2f * platformdependentMultiplier, 0.15f);
	}
	
	public void RifleFireVibration()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}

		joy.SetVibration(0, 0.35f * platformdependentMultiplier, 0.2f);
		
		if (joy.vibrationMotorCount > 1)
		{
			joy.SetVibration(1, 0.35f * platformdependentMultiplier, 0.2f);
		}
	}
	
	public void CrossbowFireVibration()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}

		StartCoroutine(CrossbowVibration());
	}
	
	private IEnumerator CrossbowVibration()
	{
		float elapsedTime = 0f;
		// t advances at twice real time, so the ramp from 0.5 down to 0 lasts about a quarter
		// second; pads with two motors use only motor 1.
		while (elapsedTime < 0.5f)
		{
			if (joy.vibrationMotorCount > 1)
			{
				joy.SetVibration(1, (0.5f - elapsedTime) * platformdependentMultiplier);
			}
			else 
			{
				joy.SetVibration(0, (0.5f - elapsedTime) * platformdependentMultiplier);
			}
			elapsedTime += Time.deltaTime * 2f;
			yield return new WaitForEndOfFrame();
		}
		
		joy.StopVibration();
	}
	
	public void EnemyGotMeleeHitVibration()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}
		
		joy.SetVibration(0, 0.15f * platformdependentMultiplier, 0.1f);
	}
	
	public void PadreDefenseVibration()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}

		joy.SetVibration(0, 0.1f * platformdependentMultiplier, 0.25f);
		if (joy.vibrationMotorCount > 1)
		{
			joy.SetVibration(1, 0.15f * platformdependentMultiplier, 0.25f);
		}
	}
	
	public void PadreRegenerationVibration()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}

		joy.SetVibration(0, 0.25f * platformdependentMultiplier, 2.2f);
	}
	
	public void FlashbackStartedVibration()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}
		
		// Started by name so that StopFlashbacking can stop it with StopCoroutine using the same
		// string.
		StartCoroutine("Flashbacking");
	}
	
	public void StopFlashbacking()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}

		StopCoroutine("Flashbacking");
		joy.StopVibration();
	}
	
	private IEnumerator Flashbacking()
	{
		float elapsedTime = 0f;
		// Triangle ramp over 2 seconds: the level rises with t to 1.0 at t = 1, then falls as 2 -
		// t, so t = 1.5 gives 0.5.
		while (elapsedTime < 2f)
		{
			if (joy.vibrationMotorCount > 1)
			{
				joy.SetVibration(1, (elapsedTime < 1f ? elapsedTime : 2f - elapsedTime) * platformdependentMultiplier);
			}
			else
			{
				joy.SetVibration(0, (elapsedTime < 1f ? elapsedTime : 2f - elapsedTime) * platformdependentMultiplier);
			}
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		joy.StopVibration();
	}
	
	public void PadreSwitchingModeVibration()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}

			StartCoroutine(Switching());
	}
	
	private IEnumerator Switching()
	{
		float elapsedTime = 0f;
		// Level climbs linearly from 0 to 1 over 2.5 seconds, so t = 1.25 gives 0.5.
		while (elapsedTime < 2.5f)
		{
			joy.SetVibration(0, elapsedTime / 2.5f * platformdependentMultiplier);
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		joy.StopVibration();
	}
	
	public void PushStarted()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}
		
		// Push rumble starts 1 second after the call, unless the push has ended by then, and has no
		// duration. It continues until PushEnded or StopVibration.
		SuperInvoke.Run(() => 
		                {
							if (Player.Instance.IsPushing) joy.SetVibration(0, 0.45f * platformdependentMultiplier);
		                }, 1f);
		
	}
	
	public void PushEnded()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}

		joy.StopVibration();
	}

	public void DoDelayedVibration(bool motor1, bool motor2, float intensity, float duration, float delay = 0f)
	{
		// There is no guard here; DoVibration checks the input setting and the joystick when the
		// delayed call fires, so a pad found during the delay still rumbles.
		SuperInvoke.Run(() => 
		                {
			DoVibration(motor1, motor2, intensity, duration);
		                }, delay);

	}
	
	public void DoVibration(bool motor1, bool motor2, float intensity, float duration)
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}
		
		if (motor1)
		{
			joy.SetVibration(0, intensity * platformdependentMultiplier, duration);
		}
			
		// Motor 2 is skipped on single-motor pads instead of being redirected to motor 1.
		if (motor2 && joy.vibrationMotorCount > 1)
		{
			joy.SetVibration(1, intensity * platformdependentMultiplier, duration);
		}
	}

	public void StopVibration()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}

		joy.StopVibration();
	}

	public void DoLockedDoorVibration()
	{
		if (!Settings.IsControllerInput || joy == null)
		{
			return;
		}

		joy.SetVibration(0, 0.18f * platformdependentMultiplier, 0.25f);
	}
}
