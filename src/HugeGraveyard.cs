/*
 * Runs a combat arena scene. On start it gives the player a set kit of tools, pistol ammo and
 * medicine. Two coroutines then keep topping up zombies and spiders at random spawn points while
 * the player lives, and a third waits for the player to come near the armour before turning it
 * against them. Picking up one of the listed bullet or medicine objects grants items, hides the
 * object and schedules the base scene to enable it again, so supplies come back. Saving stores the
 * base scene's currentState under this scene's ObjectID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HugeGraveyard : SceneBase
{
    public GameObject normalCam;
    public GameObject[] zombiePrefabs;
    public GameObject smallSpiderPrefab;
    public GameObject hugeSpiderPrefab;
    public Transform[] zombieSpawnPoints;
    public Transform[] zombiePatrollingPoints;
    public Transform[] spiderSpawnPoints;
    public Armour armour;

    public GameObject[] pistolBulletItems;
    public GameObject[] medicineItems;

    private Coroutine zombieSpawner;
    private Coroutine spiderSpawner;

    /// <summary>
    /// These caps are compared with every active Zombie or Spider found in the scene, not just the
    /// ones spawned here, so enemies placed by hand also count toward them.
    /// </summary>
    private int maxZombiesCount = 10;
    private int maxSpidersCount = 3;
    private float normalCamYPos;
    private Quaternion normalCamRot;

    public override void Awake()
    {
        base.Awake();
        normalCamYPos = normalCam.transform.position.y;
        normalCamRot = normalCam.transform.rotation;
    }

    public override void Start()
    {
        base.Start();
        // The kit is added without popups before the spawners start. Each count is passed to the
        // inventory as given.
        Player.Instance.Inventory.AddItemWithoutPopup(ItemCode.Torch, 1);
        Player.Instance.Inventory.AddItemWithoutPopup(ItemCode.Crowbar, 1);
        Player.Instance.Inventory.AddItemWithoutPopup(ItemCode.Machete, 1);
        Player.Instance.Inventory.AddItemWithoutPopup(ItemCode.Pistol, 6);
        Player.Instance.Inventory.AddItemWithoutPopup(ItemCode.PistolBullet, 18);
        Player.Instance.Inventory.AddItemWithoutPopup(ItemCode.Medicine, 2);

        zombieSpawner = StartCoroutine(ZombieSpawner());
        spiderSpawner = StartCoroutine(SpiderSpawner());

        // This animator flag holds the armour at its initial position until ArmourAttack sees the
        // player within range.
        armour.Animator.SetBool("StandAtInitialPosition", true);
        StartCoroutine(ArmourAttack());

        GameManager.Instance.DisplayOneLiner("I'm ready to kick ass and chew bubble gum and I'm all out of gum");
        narrationAudio.clip = Resources.Load("Narration/Audio/ReadyToKickAss") as AudioClip;
        narrationAudio.Play();
    }

    IEnumerator ZombieSpawner()
    {
        yield return new WaitForSeconds(2.0f);
        // Instance is null-checked before IsAlive is read, so the loop ends cleanly if the player
        // object is destroyed as well as when the player dies. No more zombies spawn after that.
        while (Player.Instance != null && Player.Instance.IsAlive)
        {
            // The count is taken before spawning, so the zombie added on this pass is not in
            // zombies.Length until the next pass.
            Zombie[] zombies = FindObjectsOfType<Zombie>();
            if (zombies.Length < maxZombiesCount)
            {
                SpawnPatrollingZombieAtRandomPos();
            }

            float waitingTime = 2.0f;
            // maxZombiesCount / 2 is integer division, giving 5. With 6 or more zombies alive the
            // wait becomes 4 s, and with 5 or fewer it stays 2 s. At 10 alive nothing spawns, but
            // the loop still waits 4 s before checking again.
            if (zombies.Length > maxZombiesCount / 2) waitingTime = 4.0f;
            yield return new WaitForSeconds(waitingTime);
        }
    }

    void SpawnPatrollingZombieAtRandomPos()
    {
        // The int overload of Random.Range excludes its upper bound, so the index stays inside the
        // array. An empty prefab or spawn-point array would throw here.
        GameObject zombiePrefab = zombiePrefabs[Random.Range(0, zombiePrefabs.Length)];

        Zombie zomb = Instantiate(zombiePrefab, zombieSpawnPoints[Random.Range(0, zombieSpawnPoints.Length)].position, Quaternion.identity).GetComponent<Zombie>();
        // If the prefab has no Zombie component, the instance still appears in the scene but none
        // of this setup is applied.
        if (zomb != null)
        {
            zomb.ObjectID = string.Empty;
            zomb.initialStandingUpFromGround = true;
            zomb.initialSitting = false;
            zomb.initialStanding = false;
            zomb.isPatrollingZombie = true;
            zomb.patrollingPoints = zombiePatrollingPoints;
            // The 10-unit gap between the detect and ignore distances means a chase that starts at
            // 25 units goes on until the player is beyond 35.
            zomb.playerDistanceToDetectAndChaseToAttack = 25.0f;
            zomb.playerDistanceToIgnoreAndStopChase = 35.0f;
        }
    }

    IEnumerator SpiderSpawner()
    {
        yield return new WaitForSeconds(1.0f);
        while (Player.Instance != null && Player.Instance.IsAlive)
        {
            Spider[] spiders = FindObjectsOfType<Spider>();
            // Unlike zombies, spiders are checked on a fixed 10 s period whatever their count.
            if (spiders.Length < maxSpidersCount) SpawnSpiderAtRandomPos();
            
            yield return new WaitForSeconds(10f);
        }
    }

    void SpawnSpiderAtRandomPos()
    {
        // Random.Range(0, 10) returns 0 to 9. Values 0 to 3 pick the huge spider, so each spawn is
        // huge with a 4 in 10 chance and small otherwise.
        GameObject spiderPrefab = Random.Range(0, 10) < 4 ? hugeSpiderPrefab : smallSpiderPrefab;

        Spider spider = Instantiate(spiderPrefab, spiderSpawnPoints[Random.Range(0, spiderSpawnPoints.Length)].position, Quaternion.identity).GetComponent<Spider>();
        spider.moveSoundLoopDisabled = true;
        spider.ObjectID = string.Empty;
        
    }

    IEnumerator ArmourAttack()
    {
        bool attackStarted = false;

        // The check repeats every 0.5 s and fires once. After that the loop exits. If the player
        // never comes within 25 units while alive, it keeps polling for the life of the scene.
        while (!attackStarted) 
        {
            yield return new WaitForSeconds(0.5f);
            if (Player.Instance != null && Player.Instance.IsAlive && Vector3.Distance(Player.Instance.transform.position, armour.transform.position) < 25f)
            {
                attackStarted = true;
                // The armour is moved to the enemy layer and its agent is enabled before
                // AttackPlayer is called.
                armour.gameObject.layer = LayerHelper.EnemyLayer;
                armour.Agent.enabled = true;
                armour.AttackPlayer();
                
            }
        }
        
    }

    public override void Update()
    {
        base.Update();
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);
        // The base handling runs first. Bullet objects are checked before medicine, so an object
        // listed in both arrays grants only bullets.
        if (IsInArray(pistolBulletItems, selectedObject))
        {
            Player.Instance.FoundNewInventoryItem(ItemCode.PistolBullet, 6);
            selectedObject.SetActive(false);
            // The object is hidden at once and handed to the base scene to be enabled again after
            // 120.
            EnableSceneObjectWithDelay(selectedObject, 120);
        }
        else if (IsInArray(medicineItems, selectedObject))
        {
            Player.Instance.FoundNewInventoryItem(ItemCode.Medicine, 1);
            selectedObject.SetActive(false);
            EnableSceneObjectWithDelay(selectedObject, 120f);
        }
    }

    /// <summary>
    /// Compares by reference one element at a time and returns on the first match. A null array
    /// would throw.
    /// </summary>
    private bool IsInArray(GameObject[] array, GameObject go)
    {
        for (int i = 0; i < array.Length; ++i)
        {
            if (array[i] == go) return true;
        }
        return false;
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // Runs after the base save, so it stores currentState as base.SaveStateToMemory left it.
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

}
