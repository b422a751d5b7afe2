/*
 * Runs a stormy rooftop level. Awake starts a looping storm sound, and Start registers trigger
 * callbacks that track where the player stands, then starts a zombie spawner and a repeating
 * lightning loop. Spawned zombies climb the main ladder; every five seconds, idle non-throwing
 * zombies are rerouted to the small ladder unless the player is on the lower platform. Using the
 * heart on the tower schedules a lightning strike 10 to 12 seconds later, which plays a cutscene,
 * pauses ground melee attacks, stops spawning, strikes the zombies and opens the window exit. On
 * load, the chimney and window are re-derived from whether the tower usable is deactivated.
 */
using UnityEngine;
using JacobGames.SuperInvoke;
using UnityEngine.AI;
using System.Collections;
using Rewired;
using UnityEngine.UI;
using UnityEngine.Audio;
using System;

public class Roof : SceneBase {


	public UsableObject towerUsable;
	public Ladder ladder;

	public UsableObject ladderSmallUsable;
	public Ladder smallLadder;

	public GameObject sceneChanger;

	public GameObject[] zombiePrefabs;
	public Transform zombieSpawnPoint;
	public Transform zombieLadderStartPoint;
	public Transform zombieLadderEndPoint;
	public Transform zombieSmallLadderStartPoint;
	public Transform zombieSmallLadderEndPoint;

	public Transform ladderBottomWaypoint;
	public Transform ladderTopWaypoint;

	public PlayerDetectorCollider lowerPlatformDetector;
	public PlayerDetectorCollider behindLadderCollider;
	public PlayerDetectorCollider behindLadderTopCollider;
	public PlayerDetectorCollider stairsCollider;

	public Transform[] lightningHitTargets;

	public GameObject lightningEffect;
	public GameObject lightningEffectZombie;
	public GameObject heartLightningEffect;

	public GameObject heartInTower;

	public UsableObject windowUsable;
	public GameObject chimney;
	public GameObject chimneyFragents;
	public GameObject chimneyEffect;

	public CameraViewTriggerMultipleCollider initialCamView;

	public GameObject cameraPathCutsceneFirst;
	public GameObject cameraPathCutsceneHeart;
	public float cutSceneHeartDuration;

	public AudioClip stormSoundClip;



	/// <summary>
	/// Created in Awake, but its mixer group is assigned only in Start, where MusicManager.Instance
	/// is read.
	/// </summary>
	AudioSource stormSound;


	/// <summary>
	/// Maintained by lowerPlatformDetector callbacks; while true, the spawner leaves every zombie
	/// on its current path instead of sending it to the small ladder.
	/// </summary>
	bool isPlayerOnLowerPlatform;
	bool isLightningOn;

	/// <summary>
	/// Set by behindLadderCollider; when true, using the small ladder first walks the player to
	/// ladderBottomWaypoint before climbing.
	/// </summary>
	bool isPlayerBehindTheLedder;
	bool isPlayerBehindTheTopLedder;
	

	bool climbingOnSmallLadder;
    public bool DEV_disbleZombiesAndLightning = false;

	/// <summary>
	/// Kept so InstantiateLightningOnZombies can stop this exact spawner loop.
	/// </summary>
	Coroutine zombieSpawnerCoroutine;


	Animator playerAnimator;


	/// <summary>
	/// The spawner compares this with the zombie count taken before its 5 second wait: with 4
	/// zombies one more spawns, with 5 none does.
	/// </summary>
	int maxZombiesCount = 5;

	#region Awake Start Update




	/// <summary>
	/// Both cutscene camera paths start disabled; the heart path is optional and null-checked. The
	/// player is reset to idle only if one exists.
	/// </summary>
	public override void Awake () {
		base.Awake();

		stormSound = gameObject.AddComponent<AudioSource>();
		stormSound.clip = stormSoundClip;
		stormSound.loop = true;
		stormSound.volume = 0.4f;
		stormSound.Play ();

		cameraPathCutsceneFirst.SetActive(false);
		if (cameraPathCutsceneHeart != null) {
			cameraPathCutsceneHeart.SetActive (false);
		}

		if (Player.Instance != null) {
			Player.Instance.FireAnimatorTrigger ("ResetToIdle");
			playerAnimator  = Player.Instance.GetComponent<Animator>();
		}
	}

	public override void Start () {
		base.Start ();
		stormSound.outputAudioMixerGroup = MusicManager.Instance.sfxAudioGroup;

		initialCamView.ForcedActivation ();

		lowerPlatformDetector.AddActionForPlayerEnters (() => {
			isPlayerOnLowerPlatform = true;
		});
		lowerPlatformDetector.AddActionForPlayerExit (() => {
			isPlayerOnLowerPlatform = false;
		});

		behindLadderCollider.AddActionForPlayerEnters(()=>{
			isPlayerBehindTheLedder = true;
		});
		behindLadderCollider.AddActionForPlayerExit(() => {
			isPlayerBehindTheLedder = false;
		});

		behindLadderTopCollider.AddActionForPlayerEnters(() => {
			isPlayerBehindTheTopLedder = true;
		});
		behindLadderTopCollider.AddActionForPlayerExit(() => {
			isPlayerBehindTheTopLedder = false;
		});


		// This fires on enter and on stay, so IsOnStairs is reasserted every time the player
		// remains inside the collider.
		stairsCollider.AddActionForPlayerEntersOrStays (() =>{
			Player.Instance.IsOnStairs();
		});
		stairsCollider.AddActionForPlayerExit(() => {
			Player.Instance.IsOffStairs();
		});

		// Starts the main ladder climb 1.5 seconds after Start.
		SuperInvoke.Run(()=>{
			ladder.Climb();
		},1.5f);


        zombieSpawnerCoroutine = StartCoroutine(ZombieSpawner());
        isLightningOn = true;
        StartCoroutine(DoLightning());


		// With direct character movement, the nav agent is switched on here, just as
		// PrepareToClimb does before giving it a destination.
		if(Player.Instance.IsDirectCharacterMovement){
			Player.Instance.GetAgent().enabled = true;
		}

	}
	

	public override void Update () 
	{
		base.Update ();
	}

	void LateUpdate () {
	}





	/// <summary>
	/// Blocks user control and camera-view colliders for a fixed 13 seconds, restores them, then
	/// queues the achievement with a 1 second delay.
	/// </summary>
	IEnumerator CutSceneFirst() {

		GameManager.Instance.DisableUserControl();
		DisableCamViewColliders();

		cameraPathCutsceneFirst.SetActive(true);

		yield return new WaitForSeconds(13);

		EnableCamViewColliders();
		cameraPathCutsceneFirst.SetActive (false);
		GameManager.Instance.EnableUserControl();

		AchievementUnlock ("ACH_ALPINIST", 1);

		yield return null;
	}
	/// <summary>
	/// Waits cutSceneHeartDuration plus 0.5 seconds, so zombie attacks restarted by
	/// PauseZombieAttack resume half a second before control returns.
	/// </summary>
	IEnumerator CutSceneHeart(){
		StartCoroutine (PauseZombieAttack());

		GameManager.Instance.DisableUserControl();
		DisableCamViewColliders();

		if (cameraPathCutsceneHeart != null) {
			cameraPathCutsceneHeart.SetActive (true);
		}

		yield return new WaitForSeconds(cutSceneHeartDuration + 0.5f);

		EnableCamViewColliders();
		if (cameraPathCutsceneHeart != null) {
			cameraPathCutsceneHeart.SetActive (false);
		}
		GameManager.Instance.EnableUserControl();

		yield return null;
	}


	/// <summary>
	/// Swaps the intact chimney for its fragments; ApplyStateAfterLoadedItems repeats the same swap
	/// on load once the tower is deactivated.
	/// </summary>
	public void DestroyChimneyEvent(){
		chimneyEffect.SetActive(true);
		chimney.SetActive (false);
		chimneyFragents.SetActive (true);

		PlayNarration("TheChimneyHasFallen", 2);

		if(Player.Instance.GetControllerVibration.enabled){
			Player.Instance.GetControllerVibration.DoVibration(true, true, 0.25f, 1f);
		}
	}






	IEnumerator DoLightning(){


		// isLightningOn is checked only between strikes, which are spaced by a random 3 to 4
		// seconds.
		while (isLightningOn) {

			InstantiateLightning ();


			yield return new WaitForSeconds (UnityEngine.Random.Range (3f, 4f));
		}

		yield return null;
	}

	void InstantiateLightning(){
		Transform target = lightningHitTargets [UnityEngine.Random.Range (0, lightningHitTargets.Length)];
		// The bolt appears at a fixed height of 32 above the target's x and z, rotated 90 degrees
		// about x so it points downward.
		Vector3 pos = new Vector3(target.transform.position.x, 32f, target.transform.position.z);

		GameObject lightning = Instantiate (lightningEffect, pos, Quaternion.Euler(90f, 0, 0));
		if (Player.Instance.GetControllerVibration.enabled) {
			Player.Instance.GetControllerVibration.DoVibration (true, true, 0.4f, 0.35f);
		}
		Destroy (lightning, 6);
	}


	/// <summary>
	/// Called by name through Invoke one second after the heart is hit, so renaming it breaks that
	/// call. Once stopped, the spawner is not restarted anywhere.
	/// </summary>
	void InstantiateLightningOnZombies(){

		StopCoroutine (zombieSpawnerCoroutine);



		Zombie[] zombies = FindObjectsOfType<Zombie>();
		foreach(Zombie z in zombies){

			// Every zombie gets a bolt, but only those closer than 20 units to the player are
			// ragdolled, for 3 seconds.
			if(Vector3.Distance(z.transform.position, Player.Instance.transform.position) < 20f){
				z.MakeZombieRagdoll(3f);
			}

			Transform target = z.transform;
			Vector3 pos = new Vector3(target.transform.position.x, 32f, target.transform.position.z);

			GameObject lightning = Instantiate (lightningEffect, pos, Quaternion.Euler(90f, 0, 0));
			Destroy (lightning, 6);
		}

	
	}




	public void HitHeartWithLightning(){
		heartLightningEffect.SetActive (true);
		if (Player.Instance.GetControllerVibration.enabled) {
			Player.Instance.GetControllerVibration.DoVibration (true, true, 0.4f, 1f);
		}
		DisableSceneObjectWithDelay (heartInTower, 10);

		SuperInvoke.Run (()=>{
			// The item is granted after 20 seconds, unless it is already owned, so it is never
			// added twice.
			if(!Player.Instance.HasPlayerItem(ItemCode.BeatingHart)){
				Player.Instance.FoundNewInventoryItem(ItemCode.BeatingHart);
			}
		},20f);

		windowUsable.CanBeUsed = true;

		StartCoroutine (CutSceneHeart ());
		Invoke ("InstantiateLightningOnZombies", 1);
	}




	#region Zombie Spawning





	/// <summary>
	/// The loop ends once the player is missing or dead. Because the zombie array is taken before
	/// the wait, the spawn check uses the count from 5 seconds earlier.
	/// </summary>
	IEnumerator ZombieSpawner(){
		while(Player.Instance != null && Player.Instance.IsAlive){



			var zombies = FindObjectsOfType<Zombie>();
			for(int i = 0;i<zombies.Length;i++){
				var z = zombies[i];
				// Throwing zombies and zombies already climbing are never rerouted.
				if(z != null && z.shouldClimb == false && isPlayerOnLowerPlatform == false && z.isThrowingZombie == false){
					z.ResetClimb();
					z.StopMeleeAttackPlayer();
					// Small-ladder climbers get rotation -180, while spawned zombies use the main
					// ladder with -90.
					z.ladderEnd = zombieSmallLadderEndPoint;
					z.LadderRotation(-180);
					z.ladderPoint = zombieSmallLadderStartPoint;
					z.TargetLadder = smallLadder;
					z.shouldClimb = true;
				}
			}

			yield return new WaitForSeconds (5f);

			if(zombies.Length < maxZombiesCount){
				SpawnZombie();
			}
		}


	}

	void SpawnZombie(){
		// Integer Random.Range excludes its upper bound, so every prefab index can be picked.
		GameObject zombiePrefab = zombiePrefabs [UnityEngine.Random.Range (0, zombiePrefabs.Length)];
		var zombieGO = Instantiate (zombiePrefab, zombieSpawnPoint.position, Quaternion.identity);
		Zombie z = zombieGO.GetComponent<Zombie> ();
		if (z != null) {
			z.ObjectID = string.Empty;
			z.IsRagdoll = true;
			z.initialStandingUpFromGround = false;
			z.initialSitting = false;
			z.initialStanding = true;

			z.isPatrollingZombie = false;
			z.ladderEnd = zombieLadderEndPoint;
			z.LadderRotation(-90);
			z.ladderPoint = zombieLadderStartPoint;
			z.TargetLadder = ladder;
			z.shouldClimb = true;
			z.AttackPlayer ();

			// Range(0, 3) yields 0, 1 or 2, so about one spawn in three becomes a thrower with a
			// 20 unit throw distance.
			if (UnityEngine.Random.Range (0, 3) == 1) {
				z.isThrowingZombie = true;
				z.throwDistance = 20f;
			}
		}
	}



	/// <summary>
	/// During the heart cutscene, zombies that are on the ground and melee attacking are stopped.
	/// After cutSceneHeartDuration the same array is checked again and idle ground zombies are told
	/// to attack; destroyed entries are skipped by the null check.
	/// </summary>
	IEnumerator PauseZombieAttack(){
		var zombies = FindObjectsOfType<Zombie>();
		for(int i = 0;i<zombies.Length;i++){
			var z = zombies[i];
			if(z != null && z.shouldClimb == false && z.IsMeleeAttackPlayerRunning == true){
				z.StopMeleeAttackPlayer();
			}
		}



		yield return new WaitForSeconds (cutSceneHeartDuration);
		for(int i = 0;i<zombies.Length;i++){
			var z = zombies[i];
			if(z != null && z.shouldClimb == false && z.IsMeleeAttackPlayerRunning == false){
				z.AttackPlayer();
			}
		}

		yield return null;
	}






	#endregion
	#endregion







	#region Inspect or Use
	public override void InspectOrUseObject (GameObject selectedObject) {
		base.InspectOrUseObject (selectedObject);

		if (selectedObject == ladderSmallUsable.gameObject) {
			climbingOnSmallLadder = true;
			Player.Instance.UseNoneInHand();
			// When the main ladder is not set to climb down and the player is behind it, the
			// player first walks to the bottom waypoint. PrepareToClimb uses the usable after 1
			// second, and Climb follows at 1.5 seconds.
			if(!ladder.ShouldClimbDown){
				if(isPlayerBehindTheLedder){
					StartCoroutine(PrepareToClimb(ladderBottomWaypoint.transform.position));
					SuperInvoke.Run(()=>{
						smallLadder.Climb();
					},1.5f);
				} else {
					smallLadder.Climb();
				}
				
			} else {
				if(isPlayerBehindTheTopLedder){
					// Behind the top collider, the walk gets a 5 second delay, but the Climb below
					// still fires at 1.5 seconds regardless.
					StartCoroutine(PrepareToClimb(ladderTopWaypoint.position, 5));
				} else {
					StartCoroutine(PrepareToClimb(ladder.ledderPosTop.position));
				}
				
				SuperInvoke.Run(()=>{
					smallLadder.Climb();
				},1.5f);
			}
		} else if (selectedObject == towerUsable.gameObject) {

			if(Player.Instance.IsSelectedItemCodeEquals(ItemCode.Heart)){
				// The tower is disabled at once so the heart cannot be placed twice. Deactivated
				// is set only after the use delay, and it is the flag that
				// ApplyStateAfterLoadedItems reads.
				towerUsable.CanBeUsed = false;
				Invoke("HitHeartWithLightning", UnityEngine.Random.Range (10f,12f));
				Player.Instance.Inventory.RemoveSelectedItem();


				SuperInvoke.Run(()=>{
					towerUsable.Deactivated = true;
					heartInTower.SetActive(true);
				},towerUsable.UseDelay(0));

			} else if(Player.Instance.Inventory.SelectedItem == null){
                PlayNarration("Empty");
			} else {
				PlayWrongItemUsePhrase(0);
			}
		} else if(selectedObject == windowUsable.gameObject){
			// Moves the player to Map_Office at a fixed position and a -180 rotation after the
			// window's use delay.
			SceneChange (new Vector3(-3.74f,0.53f,7.46f), -180, "Map_Office", windowUsable.UseDelay(0f));
		}
	}

	/// <summary>
	/// Resets the agent path, sends the player to pos, and after climbDelay uses the small ladder.
	/// IsPreparingToAdjustPosition is set here but not cleared.
	/// </summary>
	IEnumerator PrepareToClimb(Vector3 pos, float climbDelay = 1f){
		Player.Instance.IsPreparingToAdjustPosition = true;

		if(Player.Instance.IsDirectCharacterMovement){
			Player.Instance.GetAgent().enabled = true;
		}

		Player.Instance.GetAgent().ResetPath();
		Player.Instance.SetAgentDestinationPos(pos);

		yield return new WaitForSeconds(climbDelay);

		Player.Instance.UseSceneUsableObject (ladderSmallUsable, true);
		yield return null;
	}


	#endregion





	public override void LoadState(){
		base.LoadState ();
	}
	
	public override void SaveStateToMemory () {
		base.SaveStateToMemory ();
		// Stores currentState under this scene's ObjectID after the base save.
		GameState.SaveState (ObjectID, currentState);
	}


	protected override void ApplyStateAfterLoadedItems () {
		base.ApplyStateAfterLoadedItems ();


		// The window defaults to unusable, and is enabled only when the tower was already
		// deactivated; a first visit also starts the opening cutscene.
		windowUsable.CanBeUsed = false;

		if(towerUsable.Deactivated){
			windowUsable.CanBeUsed = true;
			chimney.SetActive(false);
			chimneyFragents.SetActive(true);
		}
		

		if(isFirstVisitOnScene){
			StartCoroutine(CutSceneFirst());
		}
	}



	public override void PlayerSelectedItemChanged () {
	}
	public override void InventoryModeOff () {
		base.InventoryModeOff ();
	}
	public override void InventoryModeOn(){
		base.InventoryModeOn();
	}

	/// <summary>
	/// Only the tower wants the use cursor, and only while the heart item is selected.
	/// </summary>
	public override bool  IsUsableItemNeededUseCursor (UsableObject usableObject) {
		if (usableObject == towerUsable) {
			return Player.Instance.IsSelectedItemCodeEquals (ItemCode.Heart);
		} else {
			return false;
		}
	}


	public override void EnemyDied(EnemyBase enemy){
		base.EnemyDied(enemy);
	}



	void AchievementUnlock(string achievementID, float delay = 0){
		StartCoroutine(DoAchievemenUnlock(delay, achievementID));
	}

	/// <summary>
	/// Waits the delay, then polls each frame until narration stops, and unlocks the achievement
	/// only if it is not already unlocked.
	/// </summary>
	IEnumerator DoAchievemenUnlock(float delay, string achievementID){

		yield return new WaitForSeconds(delay);

		while(IsNarrationPlaying()){
			yield return null;
		}

		if(AchievementsManager.IsAchievementUnlocked(achievementID) == false){

			AchievementsManager.AchievementUnlocked(achievementID);

		}


		yield return null;

	}





}
