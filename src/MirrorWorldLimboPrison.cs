/*
 * Runs the limbo prison mirror scene: portals to the corridor of horror, cellar E and
 * MirrorWorld10, black-mass zombie spawns, and two camera-path cutscenes. LoadState reads two
 * portal flags from savedState and SaveStateToMemory writes them back. ApplyStateAfterLoadedItems
 * uses those flags to restore the corridor-of-horror portal, then starts either the first-visit
 * cutscene or a random zombie spawn, and finally MoveCorridorOfHorrorMirror. The
 * corridor-of-horror mirror moves into place only when the player arrives from Map_MirrorWorld10
 * holding a crossbow. Once it is placed, the portal can be used, and its first use activates it
 * before the scene changes.
 */
using System.Collections;
using System.Collections.Generic;
using JacobGames.SuperInvoke;
using UnityEngine;

public class MirrorWorldLimboPrison : SceneBase
{
	public GameObject blackMassZombiePrefab;

	public DuneWorm duneWorm;

	public GameObject cameraPathFirstCutScene;

	public GameObject cameraPathCorOfHorrorMirrorMove;

	public CameraViewTriggerMultipleCollider mirrorWorld10PortalCamView;

	public Transform[] blackMassZSpawnPoints;

	[Header("Audio")]
	public AudioClip mirrorRotationSoundClip;

	[Header("Portals")]
	[Header("CorridorOfHorrors Portal")]
	public GameObject portalToCorridorOfHorror;

	public GameObject corOfHorrorMirrorDisortion;

	public MeshRenderer corOfHorrorMirrorGlass;

	public UsableObject portalToCorridorOfHorrorUsable;

	/// <summary>
	/// Persisted under "HorrorPortal". Once set, the portal visuals are reapplied on every load.
	/// </summary>
	private bool isPortalCorOfHorrorActive;

	/// <summary>
	/// Persisted under "HorrorPortalPos". It decides whether the corridor-of-horror usable is
	/// enabled and whether the mirror animation jumps to its placed pose.
	/// </summary>
	private bool isPortalCorOfHorrorOnPlace;

	[Header("CorridorToCorridors Portal")]
	public GameObject portalToCorToCorridors;

	public GameObject corToCorridorsMirrorDisortion;

	public MeshRenderer corToCorridorsMirrorGlass;

	public UsableObject corToCorridorsMirrorChainUsable;

	public UsableObject corToCorridorsUsable;

	private bool isPortalToCorToCorridorsActive;

	private bool isPortalToCorToCorridorsOnPlace;

	[Header("CellarE Portal")]
	public UsableObject portalToCellarEUsable;

	[Header("MirrorWorld 10 Portal")]
	public UsableObject portalToMW10Usable;

	private AudioSource mirrorRotationSound;

	public override void Awake()
	{
		base.Awake();
		isMirrorWorldScene = true;
		// Both camera paths start inactive and are switched on only for their cutscenes.
		cameraPathFirstCutScene.SetActive(value: false);
		cameraPathCorOfHorrorMirrorMove.SetActive(value: false);
		mirrorRotationSound = portalToCorridorOfHorror.gameObject.AddComponent<AudioSource>();
		mirrorRotationSound.clip = mirrorRotationSoundClip;
	}

	public override void Start()
	{
		base.Start();
		mirrorRotationSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;
		MusicManager.Instance.FadeOutAndStopMusic();
	}

	public override void Update()
	{
		base.Update();
	}

	private IEnumerator SpawnBlackMassZombie()
	{
		if (Player.Instance != null && GameManager.Instance.UserControlDisabled)
		{
			yield return null;
		}
		yield return new WaitForSeconds(3f);
		// About half of calls spawn one zombie, and 15% of those also spawn a second. That gives
		// roughly 50% none, 42.5% one and 7.5% two.
		if (Random.value > 0.5f)
		{
			// The integer Random.Range excludes its upper bound, so the index runs from 0 to
			// Length - 1.
			GameObject gameObject = Object.Instantiate(blackMassZombiePrefab, blackMassZSpawnPoints[Random.Range(0, blackMassZSpawnPoints.Length)].transform.position, blackMassZombiePrefab.transform.rotation);
			gameObject.tag = "Enemy";
			if (Random.value > 0.85f)
			{
				GameObject gameObject2 = Object.Instantiate(blackMassZombiePrefab, blackMassZSpawnPoints[Random.Range(0, blackMassZSpawnPoints.Length)].transform.position, blackMassZombiePrefab.transform.rotation);
				gameObject2.tag = "Enemy";
			}
		}
		yield return null;
	}

	public override void InspectOrUseObject(GameObject selectedObject)
	{
		base.InspectOrUseObject(selectedObject);
		if (selectedObject == portalToCorridorOfHorrorUsable.gameObject)
		{
			portalToCorridorOfHorrorUsable.CanBeUsed = false;
			// The work is deferred by the use delay. On first use the portal is activated and
			// flagged before the scene change. Later uses go straight to the scene change.
			SuperInvoke.Run(delegate
			{
				if (!isPortalCorOfHorrorActive)
				{
					ActivatePortalCorridorOfHorror();
					isPortalCorOfHorrorActive = true;
					CorridorOfHorrorSceneChange();
				}
				else
				{
					CorridorOfHorrorSceneChange();
				}
			}, portalToCorridorOfHorrorUsable.UseDelay());
		}
		else if (selectedObject == portalToCellarEUsable.gameObject)
		{
			CellarESceneChange();
		}
		else if (selectedObject == portalToMW10Usable.gameObject)
		{
			SceneChange(new Vector3(-9.05f, 0.47f, 14.3f), 81f, "Map_MirrorWorld10", portalToMW10Usable.UseDelay());
		}
	}

	private void ActivatePortalCorridorOfHorror()
	{
		portalToCorridorOfHorrorUsable.CanBeUsed = true;
		corOfHorrorMirrorDisortion.SetActive(value: true);
		corOfHorrorMirrorGlass.gameObject.SetActive(value: false);
		// Both glass effects act on the first MeshRenderer found among the portal's children.
		MeshRenderer componentInChildren = portalToCorridorOfHorror.GetComponentInChildren<MeshRenderer>();
		RemoveEmission(componentInChildren, 0.75f, 0f);
		MakeOpaque(componentInChildren, 1.5f, 0f);
	}

	private void ActivatePortalCorridorToCorridors()
	{
		corToCorridorsMirrorDisortion.SetActive(value: true);
		corToCorridorsMirrorGlass.gameObject.SetActive(value: false);
		MeshRenderer componentInChildren = portalToCorToCorridors.GetComponentInChildren<MeshRenderer>();
		RemoveEmission(componentInChildren, 0.75f, 0f);
		MakeOpaque(componentInChildren, 1.5f, 0f);
	}

	private void CorridorOfHorrorSceneChange()
	{
		SceneChange(new Vector3(-18.96f, -4.86f, 1.12f), 0f, "Map_CorridorOfHorror", portalToCorridorOfHorrorUsable.UseDelay());
	}

	private void CellarESceneChange()
	{
		SceneChange(new Vector3(4.546f, 1.08f, -9.46f), 0f, "Map_CellarE", portalToCellarEUsable.UseDelay());
	}

	private IEnumerator CutScene()
	{
		duneWorm.CutScenePath();
		// The first cutscene always spawns at spawn point index 1, so the array needs at least two
		// entries.
		GameObject zom = Object.Instantiate(blackMassZombiePrefab, blackMassZSpawnPoints[1].transform.position, blackMassZombiePrefab.transform.rotation);
		zom.tag = "Enemy";
		GameManager.Instance.DisableUserControl();
		DisableCamViewColliders();
		cameraPathFirstCutScene.SetActive(value: true);
		// After a fixed 15 seconds, control, the camera-view colliders and the normal random spawn
		// are restored.
		yield return new WaitForSeconds(15f);
		EnableCamViewColliders();
		cameraPathFirstCutScene.SetActive(value: false);
		GameManager.Instance.EnableUserControl();
		StartCoroutine(SpawnBlackMassZombie());
		yield return null;
	}

	public override void LoadState()
	{
		base.LoadState();
		if (savedState != null)
		{
			// When savedState exists, both keys are cast directly, so they must have been saved
			// together by SaveStateToMemory.
			isPortalCorOfHorrorActive = (bool)savedState["HorrorPortal"];
			isPortalCorOfHorrorOnPlace = (bool)savedState["HorrorPortalPos"];
		}
	}

	public override void SaveStateToMemory()
	{
		base.SaveStateToMemory();
		// These keys must match the ones LoadState reads.
		currentState.Add("HorrorPortal", isPortalCorOfHorrorActive);
		currentState.Add("HorrorPortalPos", isPortalCorOfHorrorOnPlace);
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

	protected override void ApplyStateAfterLoadedItems()
	{
		base.ApplyStateAfterLoadedItems();
		if (isPortalCorOfHorrorActive)
		{
			ActivatePortalCorridorOfHorror();
		}
		// This must come after the activation call above, which sets CanBeUsed to true. The usable
		// ends up enabled only when the mirror is in place.
		portalToCorridorOfHorrorUsable.CanBeUsed = isPortalCorOfHorrorOnPlace;
		if (isPortalToCorToCorridorsActive)
		{
			ActivatePortalCorridorToCorridors();
		}
		// The first-visit cutscene starts SpawnBlackMassZombie itself when it ends. Later visits
		// start it here, after its 3-second wait.
		if (isFirstVisitOnScene)
		{
			StartCoroutine(CutScene());
		}
		else
		{
			StartCoroutine(SpawnBlackMassZombie());
		}
		if (!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_MIRROR_MASTER", ObjectID))
		{
			ScenesVisitedAchievementHelper.SaveVisitedScene();
		}
		StartCoroutine(MoveCorridorOfHorrorMirror());
	}

	private IEnumerator MoveCorridorOfHorrorMirror()
	{
		if (isPortalCorOfHorrorOnPlace)
		{
			// Jumps the animator to the placed pose instead of replaying the move.
			portalToCorridorOfHorror.GetComponent<Animator>().SetTrigger("OnPlace");
			yield break;
		}
		if (PersistentStateHelper.PreviousSceneName == "Map_MirrorWorld10" && Player.Instance.HasPlayerItem(ItemCode.Crossbow) && !isPortalCorOfHorrorOnPlace)
		{
			duneWorm.CutScenePathCorridorOfHorrorPortal();
			GameManager.Instance.DisableUserControl();
			cameraPathCorOfHorrorMirrorMove.SetActive(value: true);
			// A 3-second camera lead-in, then the 6-second mirror move. The controller vibration
			// lasts the same 6 seconds.
			yield return new WaitForSeconds(3f);
			mirrorRotationSound.Play();
			portalToCorridorOfHorror.GetComponent<Animator>().SetTrigger("PlaceMirror");
			if (Player.Instance.GetControllerVibration.enabled)
			{
				Player.Instance.GetControllerVibration.DoVibration(false, true, 0.05f, 6f);
			}
			yield return new WaitForSeconds(6f);
			// The flag is set only after the whole sequence, so leaving mid-sequence leaves the
			// mirror unplaced for the next save.
			isPortalCorOfHorrorOnPlace = true;
			cameraPathCorOfHorrorMirrorMove.SetActive(value: false);
			mirrorWorld10PortalCamView.ForcedActivation();
			GameManager.Instance.EnableUserControl();
			portalToCorridorOfHorrorUsable.CanBeUsed = true;
		}
		yield return null;
	}

	public override void PlayerChangedToDemonMode()
	{
		base.PlayerChangedToDemonMode();
	}

	public override void PlayerChangedToNormalMode()
	{
		base.PlayerChangedToNormalMode();
	}
}
