/*
 * Runs a mirror-world scene with five portals to other scenes, a switch that toggles a set of
 * rotating mirrors, a medicine pickup and a crawler that may spawn on arrival. Awake adds
 * AudioSources to the mirror animator's object and the switch hand, and Start routes both to the
 * music manager's sfx group, so Start relies on Awake having run first. On load,
 * ApplyStateAfterLoadedItems restores the mirror pose from the player's persistent memory key
 * "MW10MirrorRotated" and snaps the switch hand to +25 or -25 degrees about Z. Using the switch
 * tweens the hand and runs RotateMirrors, which flips the flag after the animation and writes it
 * back under the same key.
 */
using System.Collections;
using System.Collections.Generic;
using JacobGames.SuperInvoke;
using UnityEngine;

public class MirrorWorld10 : SceneBase
{
	public GameObject switchHand;

	public UsableObject switchUsable;

	public Animator rotatingMirrorsAnimator;

	public GameObject medicineItem;

	public UsableObject medicineUsable;

	public Transform[] crawlerSpawnPoints;

	public GameObject crawlerMirrorWorldPrefab;

	[Header("Portal Usables")]
	public UsableObject portalUsableToLimboPrison;

	public UsableObject portalUsableToMw6;

	public UsableObject portalUsableToMw9;

	public UsableObject portalUsableToMw9Top;

	public UsableObject portalUsableToCorrToDiningRoom;

	private AudioSource mirrorRotationSound;

	private AudioSource switchSound;

	[Header("Audio")]
	public AudioClip mirrorRotationSoundClip;

	public AudioClip switchSoundClip;

	/// <summary>
	/// Stays false unless the persistent key exists. UseSwitch reads it before RotateMirrors flips
	/// it.
	/// </summary>
	private bool isMirrorRotated;

	public override void Awake()
	{
		base.Awake();
		isMirrorWorldScene = true;
		mirrorRotationSound = rotatingMirrorsAnimator.gameObject.AddComponent<AudioSource>();
		mirrorRotationSound.clip = mirrorRotationSoundClip;
		switchSound = switchHand.gameObject.AddComponent<AudioSource>();
		switchSound.clip = switchSoundClip;
	}

	public override void Start()
	{
		base.Start();
		mirrorRotationSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
		switchSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
	}

	protected override void ApplyStateAfterLoadedItems()
	{
		base.ApplyStateAfterLoadedItems();
		// If the key is absent, the mirrors have never been toggled and the field keeps its
		// default of false.
		if (Player.Instance.IsExistsInPersistentMemory("MW10MirrorRotated"))
		{
			isMirrorRotated = (bool)Player.Instance.GetFromPersistentMemory("MW10MirrorRotated");
		}
		if (isMirrorRotated)
		{
			rotatingMirrorsAnimator.SetBool("IsMirrorRotated", true);
			switchHand.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 25f));
		}
		else
		{
			rotatingMirrorsAnimator.SetBool("IsMirrorRotated", false);
			switchHand.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -25f));
		}
		// The crawler spawns only if there is no "CrawlerTrapped" entry, the previous scene was
		// neither the limbo prison nor the corridor to the dining room, and the player stands
		// above y = 1.
		if (!Player.Instance.IsExistsInPersistentMemory("CrawlerTrapped") && PersistentStateHelper.PreviousSceneName != "Map_MirrorWorldLimboPrison" && PersistentStateHelper.PreviousSceneName != "Map_CorridorToDiningRoom" && Player.Instance.transform.position.y > 1f)
		{
			SpawnCrawler();
		}
		// If the medicine usable is already deactivated when state is applied, the item is hidden.
		if (medicineUsable.Deactivated)
		{
			medicineItem.SetActive(false);
		}
		if (!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_MIRROR_MASTER", ObjectID))
		{
			ScenesVisitedAchievementHelper.SaveVisitedScene();
		}
	}

	public override void Update()
	{
		base.Update();
	}

	public override void InspectOrUseObject(GameObject selectedObject)
	{
		base.InspectOrUseObject(selectedObject);
		// Each portal branch clears CanBeUsed on its usable, then calls SceneChange with a target
		// position, a rotation value, the scene name and that usable's delay.
		if (selectedObject == portalUsableToMw6.gameObject)
		{
			portalUsableToMw6.CanBeUsed = false;
			SceneChange(new Vector3(2f, 13.9f, -9.6f), -40.7f, "Map_MirrorWorld06", portalUsableToMw6.UseDelay());
		}
		else if (selectedObject == portalUsableToMw9.gameObject)
		{
			portalUsableToMw9.CanBeUsed = false;
			SceneChange(new Vector3(8.65f, 6.45f, 16.27f), -134.66f, "Map_MirrorWorld09", portalUsableToMw9.UseDelay());
		}
		else if (selectedObject == portalUsableToMw9Top.gameObject)
		{
			portalUsableToMw9Top.CanBeUsed = false;
			// Both this branch and the one above lead to Map_MirrorWorld09, each to a different
			// arrival position.
			SceneChange(new Vector3(-15.9f, 11.25f, -8.4f), 0f, "Map_MirrorWorld09", portalUsableToMw9Top.UseDelay());
		}
		else if (selectedObject == portalUsableToCorrToDiningRoom.gameObject)
		{
			portalUsableToCorrToDiningRoom.CanBeUsed = false;
			SceneChange(new Vector3(-4.95f, 0.666f, -6.54f), 5f, "Map_CorridorToDiningRoom", portalUsableToCorrToDiningRoom.UseDelay());
		}
		else if (selectedObject == portalUsableToLimboPrison.gameObject)
		{
			portalUsableToLimboPrison.CanBeUsed = false;
			SceneChange(new Vector3(-38f, 8.02f, -5.02f), 90f, "Map_MirrorWorldLimboPrison", portalUsableToLimboPrison.UseDelay());
		}
		else if (selectedObject == switchUsable.gameObject)
		{
			// UseSwitch runs before the coroutine flips the flag, so the hand turns toward the new
			// state. When the flag is false it tweens to 25 degrees, the same pose that load
			// restores for a rotated mirror.
			UseSwitch();
			StartCoroutine(RotateMirrors());
		}
		else if (selectedObject == medicineUsable.gameObject)
		{
			// The usable is deactivated at once, but the item is granted and hidden only after the
			// use delay.
			medicineUsable.Deactivated = true;
			SuperInvoke.Run(delegate
			{
				Player.Instance.FoundNewInventoryItem(ItemCode.Medicine, 1);
				medicineItem.SetActive(false);
			}, medicineUsable.UseDelay());
		}
	}

	private void SpawnCrawler()
	{
		// The nearest spawn point is looked up twice, once for the position and once for the
		// rotation, and its local Euler angles become the spawn rotation.
		Object.Instantiate(crawlerMirrorWorldPrefab, ClosestCrawlerSpawnPoint().position, Quaternion.Euler(ClosestCrawlerSpawnPoint().localEulerAngles));
		if (Player.Instance.GetControllerVibration.enabled)
		{
			Player.Instance.GetControllerVibration.DoVibration(true, true, 0.3f, 1f);
		}
	}

	/// <summary>
	/// A linear scan that compares squared distances, which needs no square roots. On a tie the
	/// earlier entry wins, and an empty array returns null.
	/// </summary>
	private Transform ClosestCrawlerSpawnPoint()
	{
		Transform result = null;
		float num = float.PositiveInfinity;
		Vector3 position = Player.Instance.transform.position;
		Transform[] array = crawlerSpawnPoints;
		foreach (Transform transform in array)
		{
			Vector3 position2 = transform.position;
			Vector3 vector = position2 - position;
			float sqrMagnitude = vector.sqrMagnitude;
			if (sqrMagnitude < num)
			{
				num = sqrMagnitude;
				result = transform;
			}
		}
		return result;
	}

	private void UseSwitch()
	{
		switchSound.Play();
		if (!isMirrorRotated)
		{
			// The target angles match the poses set on load, +25 for rotated and -25 for not
			// rotated.
			LeanTween.rotateZ(switchHand, 25f, 1.5f);
		}
		else
		{
			LeanTween.rotateZ(switchHand, -25f, 1.5f);
		}
		if (Player.Instance.GetControllerVibration.enabled)
		{
			Player.Instance.GetControllerVibration.DoVibration(false, true, 0.35f, 1.5f);
		}
	}

	private IEnumerator RotateMirrors()
	{
		rotatingMirrorsAnimator.SetTrigger("RotateMirror");
		mirrorRotationSound.Play();
		// The switch stays locked while the coroutine waits for the length of the state playing on
		// layer 0.
		switchUsable.CanBeUsed = false;
		yield return new WaitForSeconds(rotatingMirrorsAnimator.GetCurrentAnimatorStateInfo(0).length);
		switchUsable.CanBeUsed = true;
		if (isMirrorRotated)
		{
			isMirrorRotated = false;
		}
		else
		{
			isMirrorRotated = true;
		}
		// The animator bool is set to the new flag so that it agrees with the value persisted on
		// the next line.
		rotatingMirrorsAnimator.SetBool("IsMirrorRotated", isMirrorRotated);
		Debug.Log("Mirror is rotated: " + isMirrorRotated);
		Player.Instance.PushToPersistentMemory("MW10MirrorRotated", isMirrorRotated);
		yield return null;
	}

	public override void LoadState()
	{
		base.LoadState();
	}

	public override void SaveStateToMemory()
	{
		base.SaveStateToMemory();
		// Only the base state is saved here. The mirror pose lives in the player's persistent
		// memory instead.
		GameState.SaveState(ObjectID, currentState);
	}

	public override void PlayerSelectedItemChanged()
	{
	}

	public override void InventoryModeOff()
	{
		base.InventoryModeOff();
	}

	public override void InventoryModeOn()
	{
		base.InventoryModeOn();
	}

	public override void EnemyDied(EnemyBase enemy)
	{
		base.EnemyDied(enemy);
	}

	protected override void DoRandomEnemySpawn()
	{
		base.DoRandomEnemySpawn();
	}

	public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
	{
		return base.IsUsableItemNeededUseCursor(usableObject);
	}

	public override void UsableObjectClicked(GameObject selectedObject)
	{
		base.UsableObjectClicked(selectedObject);
	}

	protected override bool ShouldSpawnRandomEnemy()
	{
		return base.ShouldSpawnRandomEnemy();
	}

	public override void PlayerGotHit(GameObject attacker)
	{
		base.PlayerGotHit(attacker);
	}

	public override void PlayerDied()
	{
		base.PlayerDied();
	}
}
