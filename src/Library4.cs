/*
 * Runs one library scene. On start it either spawns the ghost and may play a hint, or, if the
 * ghost has already died, removes it and plays a one-time narration while player control is off.
 * InspectOrUseObject turns player interactions into delayed item pickups or narration lines. Two
 * flags record whether the hint and the death narration have played: SaveStateToMemory writes them
 * and LoadState reads them back under the same keys.
 */
using System;
using System.Collections;
using JacobGames.SuperInvoke;
using UnityEngine;
using UnityEngine.UI;

public class Library4 : SceneBase
{
    public UsableObject darksSoulsUsableObject, candleSecretDoorUsable;
    public UsableObject shelfUsable, stairsPictureUsable, stairs2PictureUsable, stairs3PictureUsable;
    public UsableObject windowUsable, shieldUsable, bulletsUsable;
    public GameObject darkSoulsItem, libraryGhost, candleSecretDoorItem;
    public PlayerDetectorCollider stairsCollider;
    public SceneChanger sceneChangerTop;
    public SceneChanger sceneChangerDown;

    private bool isGhostHintShown, isGhostDeadNarrationPlayed;

    private LibraryGhost ghost;
    
    public override void Awake()
    {
        base.Awake();
        // Cached here so Start can check isGhostDied without another lookup.
        ghost = libraryGhost.GetComponent<LibraryGhost>();
    }
    public override void Start()
    {
        base.Start();
        if (!ghost.isGhostDied)
        {
            ghost.SpawnGhost(4);
            GhostHint();
        }
        else
        {
            if (ghost.gameObject != null)
            {
                Destroy(ghost.gameObject, 0.1f);
            }
            // Runs as a coroutine because this narration waits across several frames.
            StartCoroutine(GhostDeadNarration());
        }

        // The stairs flag is set on every enter or stay report and cleared on exit, so it follows
        // the collider.
        stairsCollider.AddActionForPlayerEntersOrStays(() =>
        {
            Player.Instance.IsOnStairs();
        });
        stairsCollider.AddActionForPlayerExit(() =>
        {
            Player.Instance.IsOffStairs();
        });

    }

    public override void Update()
    {
        base.Update();
        // Height 5 splits the two exits. At y = 3 the top changer is blocked and the down one is
        // usable, and at y = 7 it is the reverse. At exactly 5 neither is blocked.
        sceneChangerTop.IsBlockedToActivate = Player.Instance.transform.position.y < 5;
        sceneChangerDown.IsBlockedToActivate = Player.Instance.transform.position.y > 5;
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        // Each pickup marks its usable deactivated at once and grants the item only after that
        // usable's UseDelay. ApplyStateAfterLoadedItems uses the same flag to hide the scene item
        // after loading.
        if (selectedObject == bulletsUsable.gameObject)
        {
            bulletsUsable.Deactivated = true;
            
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.PistolBullet, 6);
            },bulletsUsable.UseDelay());
            
        }else if (selectedObject == darksSoulsUsableObject.gameObject)
        {
            darksSoulsUsableObject.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.DarkSouls);
                // Hides the world copy once it is in the inventory.
                darkSoulsItem.SetActive(false);
            }, darksSoulsUsableObject.UseDelay());
        }else if(selectedObject == candleSecretDoorUsable.gameObject)
        {
            candleSecretDoorUsable.Deactivated = true;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.CandleSecretDoor);
                candleSecretDoorItem.SetActive(false);
            }, candleSecretDoorUsable.UseDelay());
        }
        else if (selectedObject == shelfUsable.gameObject)
        {
            // Shelf, picture, window and shield interactions only play narration and are not
            // deactivated here, so they can repeat.
            ShelfPhrase();
        }
        else if (selectedObject == stairsPictureUsable.gameObject)
        {
            PlayNarration("ThisIsSomeKindOfBeetle", stairsPictureUsable.UseDelay());
        }
        else if (selectedObject == stairs2PictureUsable.gameObject)
        {
            PlayNarration("Ohh", stairs2PictureUsable.UseDelay());
        }
        else if (selectedObject == stairs3PictureUsable.gameObject)
        {
            PlayNarration("ThatsInteresting", stairs3PictureUsable.UseDelay());
        }
        else if (selectedObject == windowUsable.gameObject)
        {
            PlayNarration("WhatCanCauseThatLight", windowUsable.UseDelay());
        }
        else if (selectedObject == shieldUsable.gameObject)
        {
            PlayNarration("Shield", shieldUsable.UseDelay());
        }
    }

    private void GhostHint()
    {
        // Plays only if the persistent-memory key GhostSpawnedInLib2 exists and the hint has not
        // been shown yet; the flag then stops it from repeating.
        if (Player.Instance.IsExistsInPersistentMemory("GhostSpawnedInLib2") && !isGhostHintShown)
        {
            PlayNarration("ThisIsTheSameGhost", 4f);
            isGhostHintShown = true;
        }
    }

    private IEnumerator GhostDeadNarration()
    {
        if (Player.Instance.IsExistsInPersistentMemory("GhostSpawnedInLib2") && !isGhostDeadNarrationPlayed)
        {
            // Control stays off from here until both narration parts finish, and the one-second
            // wait comes before narration starts.
            GameManager.Instance.DisableUserControl();
            yield return new WaitForSeconds(1f);
            PlayNarrationSequence(new string[] { "AnUnhappyMarriage1", "AnUnhappyMarriage2" });
            // Polls once per frame, so control returns only after the second part ends.
            while (IsNarrationPlaying())
            {
                yield return null;
            }
            GameManager.Instance.EnableUserControl();
            isGhostDeadNarrationPlayed = true;
        }
        yield return null;
    }

    private void ShelfPhrase()
    {
        // Picks one of the shelf lines at random each time the shelf is used.
        var phraseToPlay = UnityEngine.Random.Range(0, 4);

        if (phraseToPlay == 0)
        {
            PlayNarration("ThereIsTooMuchToChooseFrom");
        }
        else if (phraseToPlay == 1)
        {
            PlayNarration("ICantSeeMyBible");
        }else if (phraseToPlay == 2)
        {
            PlayNarration("Hmmm");
        }else if (phraseToPlay == 3)
        {
            PlayNarration("ThisIsALot");
        }else if (phraseToPlay == 4)
        {
            PlayNarration("CookingLeprechauns");
        }

    }
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
        // Re-hides items already taken once the saved usable state has been loaded, so they do not
        // reappear.
        if (darksSoulsUsableObject.Deactivated)
        {
            darkSoulsItem.SetActive(false);
        }

        if (candleSecretDoorUsable.Deactivated)
        {
            candleSecretDoorItem.SetActive(false);
        }
    }
    public override void LoadState()
    {
        base.LoadState();
        if (savedState != null)
        {
            // These keys must match the ones written in SaveStateToMemory.
            isGhostHintShown = (bool)savedState["GhostHintLib4"];
            isGhostDeadNarrationPlayed = (bool)savedState["GhostDeadNarrationPlayed"];
        }
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();

        // Both flags are added to currentState after base.SaveStateToMemory runs, and then the
        // whole state is stored under this scene's ObjectID.
        currentState.Add("GhostHintLib4", isGhostHintShown);
        currentState.Add("GhostDeadNarrationPlayed", isGhostDeadNarrationPlayed);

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
    
    protected override bool ShouldSpawnRandomEnemy()
    {
        // Random enemies appear only once Map_SecretLab has been visited. After that, Range(0, 10)
        // yields 0 to 9 and values 4 to 9 pass, which is a 60 percent chance per check.
        if (GameState.IsSceneVisitedAlready("Map_SecretLab") )
        {
            return UnityEngine.Random.Range(0, 10) > 3;
        }

        return false;
    }
}
