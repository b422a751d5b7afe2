/*
 * Runs a rooftop ladder scene: a coroutine keeps spawning zombies at random points until the
 * player dies, capped by the number of zombies in the scene. Each spawned zombie is given the
 * ladder and its start and end points. When the player reaches the ladder's midpoint trigger,
 * every zombie stops melee attacks and is told to climb. LateUpdate pins the player to the ladder
 * during climb animations, and picking up the bullets grants six rifle rounds.
 */
using System.Collections;
using UnityEngine;
using JacobGames.SuperInvoke;

public class LadderToRoof : SceneBase
{

    public UsableObject ladderUsable;
    public UsableObject rifleBulletsUsable;
    public GameObject rifleBulletsObject;

    public Ladder ladder;
    public GameObject[] zombiePrefabs;
    public Transform[] zombieSpawnPoints;

    public Transform zombieLadderStartPoint;
    public Transform zombieLadderEndPoint;
   
    public PlayerDetectorCollider ladderMidPointCollider;

    private Animator playerAnimator;

    private int maxZombiesCount = 5;

    public override void Awake()
    {
        base.Awake();
        if (Player.Instance != null)
        { 
            // Cached for LateUpdate. It stays null if no player exists when the scene wakes.
            playerAnimator = Player.Instance.GetComponent<Animator>();
        }
    }

    public override void Start()
    {
        base.Start();

        StartCoroutine(ZombieSpawner());

        ladderMidPointCollider.AddActionForPlayerEnters(() => {
            ZombieStartClimb();
        });
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
        // Restores the pickup's visibility from the usable's loaded deactivated state.
        if(rifleBulletsUsable.Deactivated == true)
        {
            rifleBulletsObject.SetActive(false);
        }
    }

    public override void Update()
    {
        base.Update();
    }
 
    /// <summary>
    /// Runs after animation has moved the player, then snaps x and z to the ladder so that only
    /// height changes during climbing states.
    /// </summary>
    private void LateUpdate()
    {
        if (Player.Instance.IsClimbingOnLadder)
        {
            if (playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("climbingLadder_climbingDown") || playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("climbingLadder_climbing"))
            {
                Player.Instance.transform.position =
                        new Vector3(ladder.ledderPos.position.x, Player.Instance.transform.position.y, ladder.ledderPos.position.z);                
            }
        }
    }

    private IEnumerator ZombieSpawner()
    {
        yield return new WaitForSeconds(5f);
        if (Player.Instance.GetControllerVibration.enabled)
        {
            Player.Instance.GetControllerVibration.DoVibration(true, true, .15f, 1f);
        }
        while (Player.Instance != null && Player.Instance.IsAlive)
        {
            // Counts every Zombie in the scene, not just the ones spawned here. The count is taken
            // before spawning.
            Zombie[] zombies = FindObjectsOfType<Zombie>();
            if (zombies.Length < maxZombiesCount)
            {
                SpawnPatrollingZombieAtRandomPos();
            }
            float waitingTime = 2f;
            // With integer division the threshold is 2. For example, 3 zombies leads to one spawn
            // and a 4 second wait, while 1 zombie leads to one spawn and a 2 second wait.
            if (zombies.Length > maxZombiesCount/2)
            {
                waitingTime = 4f;
            }
            yield return new WaitForSeconds(waitingTime);
        }
    }

    private void SpawnPatrollingZombieAtRandomPos()
    {
        GameObject prefab = zombiePrefabs[UnityEngine.Random.Range(0, zombiePrefabs.Length)];
        Zombie zombie = Instantiate(prefab, zombieSpawnPoints[UnityEngine.Random.Range(0, zombieSpawnPoints.Length)].position, Quaternion.identity).GetComponent<Zombie>();
        if (zombie != null)
        {
            // Cleared so that runtime-spawned zombies carry no saved-object identity.
            zombie.ObjectID = string.Empty;
            zombie.initialStandingUpFromGround = true;
            zombie.initialSitting = false;
            zombie.ladderPoint = zombieLadderStartPoint;
            zombie.LadderRotation(90f);
            zombie.ladderEnd = zombieLadderEndPoint;
            zombie.TargetLadder = ladder;
            // Spawned zombies go after the player at once unless the player is already on the
            // ladder.
            if (!Player.Instance.IsClimbingOnLadder)
            {
                zombie.AttackPlayer();
            }
        }
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);
        if (ladderUsable.gameObject != null)
        {
            if (selectedObject == ladderUsable.gameObject)
            {
                ladder.Climb();               
            }
        }
        if (selectedObject == rifleBulletsUsable.gameObject)
        {
            // Locked until the delayed pickup runs. The usable then stays deactivated, so
            // ApplyStateAfterLoadedItems can hide the bullets after a reload.
            rifleBulletsUsable.CanBeUsed = false;
            SuperInvoke.Run(() => {
                rifleBulletsUsable.Deactivated = true;
                rifleBulletsObject.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.RifleBullet, 6);
            }, rifleBulletsUsable.UseDelay());

        }
    }

    private void ZombieStartClimb()
    {
        // Applies to every zombie present at that moment. Zombies spawned later get no climb order
        // until the trigger fires again.
        foreach (Zombie zombie in FindObjectsOfType<Zombie>())
        {
            zombie.StopMeleeAttackPlayer();
            zombie.shouldClimb = true;
        }
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // Saves only the base state, because this scene adds no fields of its own.
        GameState.SaveState(ObjectID, currentState);

    }

    /// <summary>
    /// Left empty without calling the base method, so this scene does not react to selected-item
    /// changes.
    /// </summary>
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

}
