/*
 * Runs a corridor scene with stairs, a door that only Key6 unlocks, a garden door that only plays
 * a locked sound, a planter that hurts the player, a crossbow arrow pickup and two zombies. A
 * stairs trigger switches the player's stair state on entry and off on exit. The arrow pickup is
 * remembered through the usable's Deactivated flag, which ApplyStateAfterLoadedItems reads to keep
 * the item hidden. Living zombies attack again after a load.
 */
using JacobGames.SuperInvoke;
using UnityEngine;

public class CorridorToGarden : SceneBase
{
    public PlayerDetectorCollider stairsCollider;

    public UsableObject doorJoyUsableObject;
    public UsableObject doorGardenUsableObject;
    public UsableObject planterUsableObject;
    public UsableObject crossbowArrowsUsableObject;

    public GameObject crossbowArrowsItem;

    public Door joyDoor;
    public Door gardenDoor;

    public Zombie zombie1;
    public Zombie zombie2;



    public override void Awake()
    {
        base.Awake();
    }

    

    

    public override void Start()
    {
        base.Start();

        // The enter-or-stay action repeats while the player is in the trigger, and the exit action
        // clears the stair state.
        stairsCollider.AddActionForPlayerEntersOrStays(() => Player.Instance.IsOnStairs());
        stairsCollider.AddActionForPlayerExit(() => Player.Instance.IsOffStairs());
    }

    public override void Update()
    {
        base.Update();
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        if (selectedObject == doorJoyUsableObject.gameObject)
        {
            // An already opened door sends the player through after 1 second. A closed door opens
            // only with Key6 selected: the key is removed, the usable is disabled, the door opens
            // after the use delay and the scene changes at 2.5 seconds. Any other selection plays
            // the wrong-item phrase and the locked sound.
            if (!joyDoor.IsOpened)
            {
                if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key6))
                {
                    Player.Instance.Inventory.RemoveSelectedItem();

                    PlayUnlockDoorSoundEffect();

                    doorJoyUsableObject.CanBeUsed = false;

                    SuperInvoke.Run(() =>
                    {
                        joyDoor.Open();
                    }, doorJoyUsableObject.UseDelay(0f));

                    SceneChangeToJoy(2.5f);
                }
                else
                {
                    PlayWrongItemUsePhrase(0f);
                    PlayLockedDoorSoundEffect();
                }
            }
            else
            {
                SceneChangeToJoy(1f);
            }

        }
        else if (selectedObject == doorGardenUsableObject.gameObject)
        {
            PlayLockedDoorSoundEffect(0.5f);
        }
        else if (selectedObject == planterUsableObject.gameObject)
        {
            // Deactivated makes the planter usable only once.
            StartCoroutine(PotInteraction());
            planterUsableObject.Deactivated = true;
        }
        else if (selectedObject == crossbowArrowsUsableObject.gameObject)
        {
            crossbowArrowsUsableObject.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                crossbowArrowsItem.SetActive(false);
                Player.Instance.FoundNewInventoryItem(ItemCode.CrossbowArrow, 6);
            }, crossbowArrowsUsableObject.UseDelay(0f));
        }



    }


    /// <summary>
    /// One second after use the player takes a hit of 2; one second later the narration plays.
    /// </summary>
    System.Collections.IEnumerator PotInteraction()
    {
        yield return new WaitForSeconds(1f);
        Player.Instance.GetHit(2, true);
        yield return new WaitForSeconds(1f);
        PlayNarration("TheThingInThePot");
        yield return null;
    }




    /// <summary>
    /// The start position and Y rotation are stored in PersistentStateHelper right before
    /// NavigateToScene, so they are set when the scene change is requested.
    /// </summary>
    private void SceneChangeToJoy(float delay)
    {
        SuperInvoke.Run(() =>
        {
            PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(33.15f, 2.4f, 8.69f);
            PersistentStateHelper.TargetScenePlayerStartYRotation = -90f; ;
            Player.Instance.NavigateToScene("Map_CorridorOfJoy");
        }, delay);
    }


    override protected void ApplyStateAfterLoadedItems()
    {
        // Null checks let the scene work without either zombie assigned; only living zombies
        // resume attacking.
        if(zombie1 != null)
        {
            if (zombie1.IsAlive)
            {
                zombie1.AttackPlayer();
            }
        }
        if (zombie2 != null)
        {
            if (zombie2.IsAlive)
            {
                zombie2.AttackPlayer();
            }
        }

        if (crossbowArrowsUsableObject.Deactivated)
        {
            crossbowArrowsItem.SetActive(false);
        }
    }




    public override void LoadState()
    {
        base.LoadState();
    }



    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();


        GameState.SaveState(ObjectID, currentState);
    }



    public override void PlayerSelectedItemChanged()
    {
        
    }



    public override bool IsUsableItemNeededUseCursor(UsableObject usableObject)
    {

        if (usableObject == doorJoyUsableObject)
        {
            // Any of Key1 to Key6 shows the use cursor, but only Key6 opens the door; using
            // another key gets the wrong-item phrase.
            return Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key1) ||
                   Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key2) ||
                   Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key3) ||
                   Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key4) ||
                   Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key5) ||
                   Player.Instance.IsSelectedItemCodeEquals(ItemCode.Key6);
        }


        return false;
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
