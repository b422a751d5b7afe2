using System.Collections;
using System.Collections.Generic;
using JacobGames.SuperInvoke;
using UnityEngine;

/// <summary>
/// CellarA scene
/// </summary>
public class CellarA : SceneBase
{
    #region Public Fields

    [Header("Objects")]
    /// <summary>
    /// CageDoor usable object
    /// </summary>
    public UsableObject cageDoorUsable;
    /// <summary>
    /// TornDiary usable
    /// </summary>
    public UsableObject tornDiaryUsable;
    /// <summary>
    /// Door class of CageDoor
    /// </summary>
    public Door cageDoor;
    /// <summary>
    /// Zombie 1 (The first zombie that can be killed)
    /// </summary>
    public Zombie zombie1;
    /// <summary>
    /// Zombie 2 (Zombie 1's friend)
    /// </summary>
    public Zombie zombie2;
    /// <summary>
    /// Camera view trigger bounded to the zombies
    /// </summary>
    public CameraViewTriggerMultipleCollider camViewToAttack;
    /// <summary>
    /// Cage Key item
    /// </summary>
    public GameObject cageKeyItem;
    /// <summary>
    /// Torn diary GameObject
    /// </summary>    
    public GameObject tornDiaryObject;
    /// <summary>
    /// Empty object that indicates the destination for the
    /// agent associated with the character to navigate to 
    /// after he exits the “cage” through the inspection
    /// of the gate and unlocks the gate.
    /// </summary>
    public Transform walkFromDoorPoint;
    #endregion

    /// <summary>
    /// When character opens the cage, he is walkingback a bit for giving space
    /// to the cage door. This works as a coroutine
    /// </summary>
    Coroutine walkBack;

    /// <summary>
    /// Is lunch break narration played? 
    /// </summary>
    bool isLunchBrakePlayed;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        // Either zombie being hit starts the narration and the attack; the flag in
        // LunchBreakNarration keeps it to one run however many hits follow.
        zombie1.SetHitNotificationAction(
            () =>
            {
                LunchBreakNarration();
            });
        
        zombie2.SetHitNotificationAction(
            () =>
            {
                LunchBreakNarration();
            });
    }

    /// <summary>
    /// Make zombies to attack to the player
    /// </summary>
    void DoZombieAttack()
    {
        if (zombie1 != null && zombie1.IsAlive && !zombie1.IsAttacking)
        {
            if (zombie1.IsSitting)
            {
                // Standing up takes time, so the attack is delayed two seconds; IsAttacking stays
                // false meanwhile, so a later call can run this branch again for the same zombie.
                zombie1.StandUp();

                // Give some time to attack
                SuperInvoke.Run(
                    () =>
                    {
                        zombie1.AttackPlayer();
                    }, 2.0f);

            }
            else
            {
                zombie1.AttackPlayer();
            }
        }

        // Zombie2 is sitting first, it's the friend of Zombie 1 and second to attack (Unlucky for him)
        if (zombie2 != null && zombie2.IsAlive && !zombie2.IsAttacking)
        {
            
            if (zombie2.IsSitting)
            {
                zombie2.StandUp();

                // Give some time to attack
                SuperInvoke.Run(
                    () =>
                    {
                        zombie2.AttackPlayer();
                    }, 2.0f);

            }
            else
            {
                zombie2.AttackPlayer();
            }
        }
    }

    public override void Update()
    {
        base.Update();

        // If there is zombie1 and it's alive and not sitting and not attacking
        // Then make it attack to the player (The zombie that stands right from the start)
        if(zombie1 != null && zombie1.IsAlive && !zombie1.IsSitting && !zombie1.IsAttacking)
        {
            // DoZombieAttack checks both zombies, so a standing zombie1 can also stand up and send
            // a sitting zombie2 to attack.
            DoZombieAttack();
        }
        else
        // If zombie num 1 is not alive or is sitting or is attacking
        // And zombie num2 is okay
        // Then zombie num2 attacks
        if(zombie2 != null && zombie2.IsAlive && !zombie2.IsSitting &&  !zombie2.IsAttacking)
        {
            DoZombieAttack();
        }
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        // Unlock the cage
        if (selectedObject == cageDoorUsable.gameObject)
        {
            // Player has a key to use it? 
            if (Player.Instance.IsPlayerSelectedItemIsAKey())
            {
                // Player has selected key4?
                if(Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key4))
                {
                    // Turned off at once so a second use during the delay cannot start another
                    // open or remove a second key.
                    cageDoorUsable.CanBeUsed = false;
                    // Start the walk back coroutine if there is none
                    if (walkBack == null)
                    {
                        // To give some space to door to close,
                        // character is walking back
                        StartCoroutine(WalkBack());
                    }

                    // To wait for the animation of "opening a door",
                    // Wait for some seconds to open the door
                    SuperInvoke.Run(
                            () =>
                            {
                                // Inspection is finished for this object
                                cageDoorUsable.Deactivated = true;

                                // Open cage door
                                cageDoor.Open();

                                // Remove selected key from inventory
                                Player.Instance.Inventory.RemoveSelectedItem();
                            }, cageDoorUsable.UseDelay()
                           );
                }
                else
                {
                    PlayWrongItemUsePhrase();
                    PlayLockedDoorSoundEffect(0.5f);
                }
            }
            // If player doesn't have a key
            else
            {
                PlayWrongItemUsePhrase();

                PlayLockedDoorSoundEffect(0.5f);
            }
        }

        // Player found "cageKey" on the floor
        if(selectedObject == cageKeyItem)
        {
            // Assumes the key object carries a UsableObject; without one this throws before
            // anything is given.
            UsableObject u = cageKeyItem.GetComponent<UsableObject>();
            u.CanBeUsed = false;

            // The key is added and hidden only after the use delay, so its use animation plays
            // before it leaves the world.
            SuperInvoke.Run(
                    () =>
                    {
                        // Add a new "key" item to player's inventory
                        Player.Instance.FoundNewInventoryItem(ItemCode.Key4);

                        // Inspection is finished for this object
                        u.Deactivated = true;

                        // Remove the "key" object from the world
                        cageKeyItem.SetActive(false);
                    }, u.UseDelay()
                   );
        }

        // Player wants to inspect "tornDiary"
        if (selectedObject == tornDiaryUsable.gameObject)
        {
            tornDiaryUsable.CanBeUsed = false;

            SuperInvoke.Run(
                    () =>
                    {
                        // Remove torn diary from the scene
                        tornDiaryObject.SetActive(false);

                        // Add torn diary to the inventory
                        Player.Instance.FoundNewInventoryItem(ItemCode.TornDiary);

                        // Inspection is finished for this object
                        tornDiaryUsable.Deactivated = true;
                    }, tornDiaryUsable.UseDelay()
                   );
        }
    }

    /// <summary>
    /// Played the first time "HitNotificationAction" of the zombies 
    /// is triggered; after that this narration won't be played again
    /// </summary>
    void LunchBreakNarration()
    {
        if (!isLunchBrakePlayed)
        {
            // If narration is playing right now, stop it and play new narration
            if (IsNarrationPlaying())
            {
                StopCurrentNarrationImmediately();
            }

            // The flag is set after the narration starts; both zombies share it, so only the first
            // hit anywhere plays it.
            PlayNarration("LunchBreak", 0.2f);

            isLunchBrakePlayed = true;

            // Zombies will do attack
            DoZombieAttack();
        }
    }

    /// <summary>
    /// Moves the character back when player inspects 
    /// cage door
    /// </summary>    
    IEnumerator WalkBack()
    {
        yield return new WaitForSeconds(0.3f);

        // Set for the whole walk and cleared at the end; while it is true the player is being
        // moved by the agent.
        Player.Instance.IsPreparingToAdjustPosition = true;

        // In direct movement mode the agent is off, so it is switched on just for this walk and
        // off again at the end.
        if (Player.Instance.IsDirectCharacterMovement)
        {
            Player.Instance.GetAgent().enabled = true;
        }

        Player.Instance.GetAgent().ResetPath();

        // The new destination waits until the use animation ends, so the walk does not cut it
        // short.
        while (Player.Instance.IsUsingAnimIsRunning)
        {
            yield return null;
        }

        // Set a new destination
        Player.Instance.SetAgentDestinationPos(walkFromDoorPoint.transform.position);

        // Wait for some seconds
        yield return new WaitForSeconds(1f);

        // After a fixed second the path is cleared even if the point was not reached.
        Player.Instance.GetAgent().ResetPath();

        // When arrives to the place, return to the direction of door
        Player.Instance.TurnTo(cageDoorUsable.gameObject);

        Player.Instance.IsPreparingToAdjustPosition = false;

        if (Player.Instance.IsDirectCharacterMovement)
        {
            Player.Instance.GetAgent().enabled = false;
        }       

        yield return null;
    }

    public override void LoadState()
    {
        base.LoadState();

        // Restore "cageKeyItem" if it's saved in memory
        if(savedState != null && savedState.ContainsKey("CageKeyItemOnFloor"))
        {
            // Only a true value brings the key back; a missing key means it was never dropped or
            // was picked up.
            if ((bool)savedState["CageKeyItemOnFloor"])
            {
                cageKeyItem.SetActive(true);
            }
        }
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        /* Save states for these stuff */
        if (cageKeyItem.activeSelf)
        {
            currentState.Add("CageKeyItemOnFloor", true);
        }

        /* Save objectID and current state in GameState */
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

        // When zombie 1 is dead,
        // Make the "cageKeyItem" appear from the position of the zombie
        if (enemy == zombie1)
        {
            // The key keeps its own height and takes the zombie's x and z, so it lands on the
            // floor under the body.
            cageKeyItem.transform.position = new Vector3(enemy.transform.position.x, cageKeyItem.transform.position.y, enemy.transform.position.z);                     
            cageKeyItem.SetActive(true);
        }
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        // TornDiary is inspected
        if (tornDiaryUsable.Deactivated)
        {
            tornDiaryObject.SetActive(false);
        }

        // Update visited scenes
        if (!ScenesVisitedAchievementHelper.IsSceneVisited("ACH_JAILBIRD", ObjectID))
        {
            // Add scene ObjectID to visited scenes list and save it
            ScenesVisitedAchievementHelper.SaveVisitedScene();
        }
    }

    public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {
        bool isUsableItemActivated = false;

        // Only the cage door gets the use cursor, and only while a key of any kind is selected; a
        // wrong key still shows it.
        if (usableObject == cageDoorUsable)
        {
            isUsableItemActivated = Player.Instance.IsPlayerSelectedItemIsAKey();
        }

        return isUsableItemActivated ;
    }
}
