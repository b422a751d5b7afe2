/*
 * Runs a corridor scene that leads to five cellar doors and is blocked by a net that hurts the
 * player and draws waves of small spiders. Start wires the stair and net trigger callbacks. Update
 * keeps the net's use mode in step with the held item and schedules spider waves.
 * InspectOrUseObject turns clicks into delayed door openings and scene changes, or burns the net
 * when a torch is held. The spidersAlive count is raised by SpawnSpiderAtRandomPos and lowered by
 * EnemyDied. ApplyStateAfterLoadedItems rebuilds the net, the Joy door and the door colliders from
 * the loaded state.
 */
using System.Collections;
using System.Collections.Generic;
using BeautifulDissolves;
using JacobGames.SuperInvoke;
using UnityEngine;

public class CorridorToCellar : SceneBase
{
    public PlayerDetectorCollider stairsCollider;
    public Door doorToCorridorOfJoy;
    public Door[] doorCellarA;
    public Door doorCellarB;
    public Door[] doorCellarC;
    public Door doorCellarD;
    public Door[] doorCellarE;
    public UsableObject cellarADoorUsable;
    public UsableObject cellarBDoorUsable;
    public UsableObject cellarCDoorUsable;
    public UsableObject cellarDDoorUsable;
    public UsableObject cellarEDoorUsable;
    public UsableObject netUsable;
    public GameObject netFireEffects;
    public GameObject net;
    public GameObject smallSpiderPrefab;

    public Transform[] spiderSpawnPoints;
    public Transform[] EscapePath1;
    public Transform[] EscapePath2;
    public Transform[] EscapePath3;
    public Transform[] EscapePath4;

    public DissolveOnSpawn[] dissolve;

    public GameObject sceneChangerToJoy;
    public Transform pointToMove;

    public PlayerDetectorCollider netDetector;

    SpiderEscape spiderEscape;
    /// <summary>
    /// Number of spawned spiders still alive. Each spawned spider adds one, each dead Spider in
    /// EnemyDied takes one away, and Update clamps it back to zero if it drops below.
    /// </summary>
    public int spidersAlive;

    /// <summary>
    /// Stops Update from scheduling a second wave while one is pending. It is set when the 3-second
    /// spawn is queued and cleared once spidersAlive reaches the wave size of two.
    /// </summary>
    private bool spawnStarted = false;
    /// <summary>
    /// Picks the narration for using the net without a torch: "Nothing" the first time,
    /// "MaybeWithATorch" on every later use.
    /// </summary>
    private int spiderNetUseCounter = 0;
    /// <summary>
    /// Time.time of the last net damage, so the net hurts at most once per 1.5 seconds.
    /// </summary>
    private float netHurtingTime = 0f;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        stairsCollider.AddActionForPlayerEntersOrStays(() =>
        {
            Player.Instance.IsOnStairs();
        });
        stairsCollider.AddActionForPlayerExit(() =>
        {
            Player.Instance.IsOffStairs();
        });

        // Runs while the player is inside the net area. In agent movement, a path whose
        // destination lies more than 1 unit below the player makes the player stand still. In both
        // movement modes the net deals 1 damage every 1.5 s; for example, a hit at t=10 allows the
        // next one only after t=11.5.
        netDetector.AddActionForPlayerEntersOrStays(() =>
        {
            if (Player.Instance.IsDirectCharacterMovement)
            {
            }
            else
            {
                UnityEngine.AI.NavMeshAgent agent = Player.Instance.GetAgent();
                if (agent.enabled && agent.hasPath)
                {
                    if (agent.destination.y < Player.Instance.transform.position.y - 1f)
                    {
                        Player.Instance.SetStand();
                    }
                }
            }

            if (Time.time - netHurtingTime > 1.5f)
            {
                Player.Instance.GetHitWithoutBlockingAndHitAnims(1, net);
                netHurtingTime = Time.time;
            }
        });
        DisablePlayerFlashbacking = true;
        spidersAlive = 0;
    }

    public override void Update()
    {
        base.Update();

        // With a torch in hand the net becomes a torch-fire target, and no new spider wave is
        // scheduled on that frame.
        if (Player.Instance.ItemInHand == ItemCode.Torch)
        {
            netUsable.useMode = UsableObjectUseMode.TorchFire;
        }
        else
        {
            netUsable.useMode = UsableObjectUseMode.NoAnimUse;
            // A new wave is queued only when no spiders are alive, none are pending, and the net
            // has not been burned (Deactivated). The spiders appear 3 s later.
            if (spidersAlive == 0 && !spawnStarted && !netUsable.Deactivated)
            {
                spawnStarted = true;
                SuperInvoke.Run(() => { SpawnSpiderAtRandomPos(); }, 3f);
            }
        }

        // Keeps the count from going negative if more Spider deaths arrive than spawns were
        // counted.
        if (spidersAlive < 0)
        {
            spidersAlive = 0;
        }

        // Hides every cellar door usable while the player walks on the stairs, so none can be
        // clicked mid-staircase.
        cellarADoorUsable.gameObject.SetActive(!Player.Instance.IsWalkOnStairs);
        cellarBDoorUsable.gameObject.SetActive(!Player.Instance.IsWalkOnStairs);
        cellarCDoorUsable.gameObject.SetActive(!Player.Instance.IsWalkOnStairs);
        cellarDDoorUsable.gameObject.SetActive(!Player.Instance.IsWalkOnStairs);
        cellarEDoorUsable.gameObject.SetActive(!Player.Instance.IsWalkOnStairs);
    }

    IEnumerator WalkBack()
    {
        yield return new WaitForSeconds(0.55f);
        Player.Instance.IsPreparingToAdjustPosition = true;
        if (Player.Instance.IsDirectCharacterMovement)
        {
            Player.Instance.GetAgent().enabled = true;
        }

        Player.Instance.GetAgent().ResetPath();

        while (Player.Instance.IsUsingAnimIsRunning)
        {
            yield return null;
        }

        Player.Instance.SetAgentDestinationPos(pointToMove.transform.position);
        yield return new WaitForSeconds(1f);

        Player.Instance.GetAgent().ResetPath();
        Player.Instance.TurnTo(netUsable.gameObject);
        Player.Instance.IsPreparingToAdjustPosition = false;
        if (Player.Instance.IsDirectCharacterMovement)
        {
            Player.Instance.GetAgent().enabled = false;
        }

        yield return null;
    }

    /// <summary>
    /// Coroutine started when the net is burned. After 1 s it blocks the scene changer to the
    /// Corridor of Joy and closes that door with CloseHard.
    /// </summary>
    IEnumerator LockJoyDoor()
    {
        yield return new WaitForSeconds(1f);
        sceneChangerToJoy.GetComponent<SceneChanger>().IsBlockedToActivate = true;
        doorToCorridorOfJoy.CloseHard(0.3f);
        yield return null;
    }

    /// <summary>
    /// Spawns a wave of two spiders. Each one picks its spawn point on its own with Random.Range
    /// (exclusive max), so both can land on the same point. Each spider gets a SpiderEscape
    /// component, a disabled NavMeshAgent, no move-sound loop and an empty ObjectID.
    /// </summary>
    void SpawnSpiderAtRandomPos()
    {
        var spiderMoveTowards = smallSpiderPrefab;

        int spiderCount = 2;

        var spawnedSpiders = 0;
        while (spawnedSpiders < spiderCount)
        {
            var spiderGo = Instantiate(spiderMoveTowards, spiderSpawnPoints[Random.Range(0, spiderSpawnPoints.Length)].position, Quaternion.identity);
            Spider spider = spiderGo.GetComponent<Spider>();

            spider.gameObject.AddComponent<SpiderEscape>();
            spider.Agent.enabled = false;
            spider.moveSoundLoopDisabled = true;
            spider.ObjectID = string.Empty;

            spidersAlive++;

            // Because Update queues a wave only at zero alive, this clears the pending flag on the
            // second spider, which lets the next wave be queued after both die.
            if (spidersAlive >= spiderCount)
            {
                spawnStarted = false;
            }

            spawnedSpiders++;
        }
    }

    /// <summary>
    /// Starts the fire and dissolve effects at once. The net and its damage detector are hidden
    /// only 9 s later, so the net keeps hurting the player until then.
    /// </summary>
    void BurnNet()
    {
        netFireEffects.SetActive(true);

        foreach (var dissolveEffect in dissolve)
        {
            dissolveEffect.enabled = true;
        }

        SuperInvoke.Run(() =>
        {
            net.SetActive(false);
            netDetector.gameObject.SetActive(false);
        }, 9f);
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        float delay;

        // Each cellar door follows the same timing. The usable is disabled to block repeat clicks.
        // If the door is already open, the scene change follows after 1 s. Otherwise the door
        // opens at 1.5 s and the scene change follows at 2.5 s. The usable is re-enabled, and the
        // target scene's start pose is stored just before NavigateToScene.
        if (selectedObject == cellarADoorUsable.gameObject)
        {
            cellarADoorUsable.CanBeUsed = false;

            // For double doors only the first leaf's IsOpened is checked, and both leaves are
            // opened together.
            if (doorCellarA[0].IsOpened)
            {
                delay = 1f;
            }
            else
            {
                SuperInvoke.Run(() =>
                {
                    doorCellarA[0].Open();
                    doorCellarA[1].Open();
                }, 1.5f);
                delay = 2.5f;
            }

            SuperInvoke.Run(() =>
            {
                cellarADoorUsable.CanBeUsed = true;
                PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(0f, 1.06f, 1.57f);
                PersistentStateHelper.TargetScenePlayerStartYRotation = 180f;
                Player.Instance.NavigateToScene("Map_CellarA");
            }, delay);
        }
        else if (selectedObject == cellarBDoorUsable.gameObject)
        {
            cellarBDoorUsable.CanBeUsed = false;

            if (doorCellarB.IsOpened)
            {
                delay = 1f;
            }
            else
            {
                SuperInvoke.Run(() =>
                {
                    doorCellarB.Open();
                }, 1.5f);
                delay = 2.5f;
            }

            SuperInvoke.Run(() =>
            {
                cellarBDoorUsable.CanBeUsed = true;
                PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(0f, 1.06f, 1.57f);
                PersistentStateHelper.TargetScenePlayerStartYRotation = 180f;
                Player.Instance.NavigateToScene("Map_CellarB");
            }, delay);
        }
        else if (selectedObject == cellarCDoorUsable.gameObject)
        {
            cellarCDoorUsable.CanBeUsed = false;

            if (doorCellarC[0].IsOpened)
            {
                delay = 1f;
            }
            else
            {
                SuperInvoke.Run(() =>
                {
                    doorCellarC[0].Open();
                    doorCellarC[1].Open();
                }, 1.5f);
                delay = 2.5f;
            }

            SuperInvoke.Run(() =>
            {
                cellarCDoorUsable.CanBeUsed = true;
                PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(-1.62f, 1.06f, -0.12f);
                PersistentStateHelper.TargetScenePlayerStartYRotation = 90f;
                Player.Instance.NavigateToScene("Map_CellarC");
            }, delay);
        }
        else if (selectedObject == cellarDDoorUsable.gameObject)
        {
            cellarDDoorUsable.CanBeUsed = false;

            if (doorCellarD.IsOpened)
            {
                delay = 1f;
            }
            else
            {
                SuperInvoke.Run(() =>
                {
                    doorCellarD.Open();
                }, 1.5f);
                delay = 2.5f;
            }

            SuperInvoke.Run(() =>
            {
                cellarDDoorUsable.CanBeUsed = true;
                PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(2.29f, 0.95f, 0.04f);
                PersistentStateHelper.TargetScenePlayerStartYRotation = -90f;
                Player.Instance.NavigateToScene("Map_CellarD");
            }, delay);
        }
        else if (selectedObject == cellarEDoorUsable.gameObject)
        {
            // Only KeysCellar opens this door. It is removed from the inventory, both leaves open
            // at 1.5 s, and the scene changes at 2 s. Without it, an already open door leads on
            // after 1 s. Otherwise the locked sound plays and the usable is re-enabled at once.
            cellarEDoorUsable.CanBeUsed = false;
            delay = 2.5f;

            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.KeysCellar))
            {
                Player.Instance.Inventory.RemoveSelectedItem();
                SuperInvoke.Run(() =>
                {
                    doorCellarE[0].Open();
                    doorCellarE[1].Open();
                }, 1.5f);

                SuperInvoke.Run(() =>
                {
                    NavigateToCellarE();
                }, 2f);
            }
            else if (doorCellarE[0].IsOpened)
            {
                SuperInvoke.Run(() =>
                {
                    NavigateToCellarE();
                }, 1f);
            }
            else
            {
                PlayLockedDoorSoundEffect(1.5f);
                cellarEDoorUsable.CanBeUsed = true;
            }
        }
        else if (selectedObject == netUsable.gameObject)
        {
            // Deactivated is set straight away rather than after the burn, which stops Update from
            // queuing spider waves and is what ApplyStateAfterLoadedItems later reads as "net
            // gone". The burn waits for the use animation delay.
            if (Player.Instance.ItemInHand == ItemCode.Torch)
            {
                netUsable.Deactivated = true;
                SuperInvoke.Run(() =>
                {
                    BurnNet();
                }, netUsable.UseDelay(0f));
                // The Joy door is locked behind the player only while the CellarEBossDead memory
                // entry is absent.
                if (!Player.Instance.IsExistsInPersistentMemory("CellarEBossDead"))
                {
                    StartCoroutine(LockJoyDoor());
                }
            }
            else
            {
                if (spiderNetUseCounter == 0)
                {
                    PlayNarration("Nothing");
                }
                else
                {
                    PlayNarration("MaybeWithATorch");
                }

                spiderNetUseCounter++;
            }
        }
    }

    /// <summary>
    /// Re-enables the door usable before leaving and stores the Cellar E start pose for the next
    /// scene.
    /// </summary>
    private void NavigateToCellarE()
    {
        cellarEDoorUsable.CanBeUsed = true;

        PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(-0.54f, 0.95f, 9.57f);
        PersistentStateHelper.TargetScenePlayerStartYRotation = 180f;
        Player.Instance.NavigateToScene("Map_CellarE");
    }

    public override void LoadState()
    {
        base.LoadState();
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // Stores currentState under this scene's ObjectID after the base class has filled it.
        GameState.SaveState(ObjectID, currentState);
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        // A net already burned on load is hidden at once, without the 9-second burn. Otherwise a
        // hint is narrated after 2 s if no torch is held by then.
        if (netUsable.Deactivated)
        {
            net.SetActive(false);
            netDetector.gameObject.SetActive(false);
        }
        else
        {
            SuperInvoke.Run(() =>
            {
                if (Player.Instance.ItemInHand != ItemCode.Torch)
                {
                    PlayNarration("IfICouldCreateSomeLight");
                }
            }, 2f);
        }

        // Arriving from the Corridor of Joy leaves that door open. From anywhere else it starts
        // closed and reopens only if the boss is dead and the player owns a crossbow. Otherwise
        // its scene changer is blocked.
        if (PersistentStateHelper.PreviousSceneName == "Map_CorridorOfJoy")
        {
            doorToCorridorOfJoy.SetOpenedClosedState(true);
        }
        else
        {
            doorToCorridorOfJoy.SetOpenedClosedState(false);
            if (Player.Instance.IsExistsInPersistentMemory("CellarEBossDead") && Player.Instance.HasPlayerItem(ItemCode.Crossbow))
            {
                doorToCorridorOfJoy.SetOpenedClosedState(true);
            }
            else
            {
                sceneChangerToJoy.GetComponent<SceneChanger>().IsBlockedToActivate = true;
            }
        }

        // For each door already open, its usable's box collider is stretched to 2 along local z
        // and shifted 0.75 along z: positive for B, negative for C and D.
        if (doorCellarB.IsOpened)
        {
            var boxCollider = cellarBDoorUsable.gameObject.GetComponent<BoxCollider>();
            boxCollider.size = new Vector3(1f, 1f, 2f);
            boxCollider.center = new Vector3(0f, 0f, 0.75f);
        }

        if (doorCellarC[0].IsOpened)
        {
            var boxCollider = cellarCDoorUsable.gameObject.GetComponent<BoxCollider>();
            boxCollider.size = new Vector3(1f, 1f, 2f);
            boxCollider.center = new Vector3(0f, 0f, -0.75f);
        }

        if (doorCellarD.IsOpened)
        {
            var boxCollider = cellarDDoorUsable.gameObject.GetComponent<BoxCollider>();
            boxCollider.size = new Vector3(1f, 1f, 2f);
            boxCollider.center = new Vector3(0f, 0f, -0.75f);
        }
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

    /// <summary>
    /// Asks for the use-item cursor only over the Cellar E door, and only when one of Key1 to Key6
    /// or KeysCellar is selected. All other usables return false.
    /// </summary>
    public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {
        if (usableObject == cellarEDoorUsable)
        {
            return (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key1)
                    || Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key2)
                    || Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key3)
                    || Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key4)
                    || Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key5)
                    || Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key6)
                    || Player.Instance.IsSelectedItemCodeEquals(ItemCode.KeysCellar));
        }

        return false;
    }

    public override void EnemyDied(EnemyBase enemy)
    {
        base.EnemyDied(enemy);

        // Only Spider deaths change the wave count. Other enemies leave it alone.
        if (enemy is Spider)
        {
            spidersAlive--;
        }
    }
}
