/*
 * Scene logic for a cloak room with doll and medicine pickups and a dress that only answers with
 * narration. Each pickup is deactivated at once and granted after its use delay. The medicine
 * pickup also enables the controller weapon panel and shows a hint for controller players, and
 * Update hides that hint once the panel opens. Update also moves the dress between the usable and
 * ignore-raycast layers every frame. The first enemy hit and selecting the bell each trigger
 * narration.
 */
using System;
using UnityEngine;
using JacobGames.SuperInvoke;

public class CloakRoom : SceneBase
{
    // Public props
    public UsableObject dollUsable;
    public GameObject dollItem;
    public GameObject medicineItem;
    public UsableObject medicineUsable;
    public UsableObject ruhaUsable;
    public GameObject controllerWeaponPanelHintCanvas;

    // Private props
    private bool yellingAboutClothes;

    // ========================================
    // Awake methods
    // ========================================
    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();

        // Ignore raycast on this dress only when player can attack and holds no torch
        if (Player.Instance.CanPlayerAttackEnemy() && !Player.Instance.IsSelectedItemCodeEquals(ItemCode.Torch))
        {
            // Example: attack is allowed and no torch is held, so the dress ignores raycasts.
            // Holding the torch, or being unable to attack, makes it usable again, which lets the
            // torch narration below play.
            ruhaUsable.gameObject.layer = LayerHelper.IgnoreRaycastLayer;
        }
        else
        {
            ruhaUsable.gameObject.layer = LayerHelper.UsableLayer;
        }

        // The hint hides itself as soon as the controller weapon panel is open.
        if (controllerWeaponPanelHintCanvas.activeSelf
            && GameManager.Instance.GetInGameCanvas().IsControllerWeaponPanelActive)
        {
            controllerWeaponPanelHintCanvas.SetActive(false);
        }
    }

    // ========================================
    // Class methods
    // ========================================
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        if (dollUsable.Deactivated)
        {
            dollItem.SetActive(false);
        }

        if (medicineUsable.Deactivated)
        {
            medicineItem.SetActive(false);
        }
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        if (selectedObject == dollUsable.gameObject)
        {
            dollUsable.Deactivated = true;

            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.Doll);
                dollItem.SetActive(false);
            }, dollUsable.UseDelay());
        }
        else if ((selectedObject == medicineUsable.gameObject))
        {
            medicineUsable.Deactivated = true;

            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.Medicine, 1);
                medicineItem.SetActive(false);

                // Show hints how to use the controller weapon panel.
                if (Settings.IsControllerInput)
                {
                    // The panel is enabled first, and the hint appears 1 s later.
                    GameManager.Instance.GetInGameCanvas().IsControllerWeaponPanelDisabled = false;
                    SuperInvoke.Run(() =>
                    {
                        controllerWeaponPanelHintCanvas.SetActive(true);
                    }, 1f);
                }
            }, medicineUsable.UseDelay());
        }
        else if (selectedObject == ruhaUsable.gameObject)
        {
            if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Torch))
            {
                // The narration waits for the dress's use delay.
                PlayNarration("IDontReallyWantToBurnTheHouse", ruhaUsable.UseDelay());

            }
            else
            {
                PlayNarration("SomeClothes");
            }
        }
    }

    // ========================================
    // Saved state and events methods
    // ========================================
    public override void SaveStateToMemory()
    {
        // Your save of state here
        base.SaveStateToMemory();

        GameState.SaveState(ObjectID, currentState);
    }

    public override void LoadState()
    {
        // Your update of state from global save here
        base.LoadState();
    }

    public override void PlayerSelectedItemChanged()
    {
        if (Player.Instance.IsSelectedItemCodeEquals(ItemCode.Bell))
        {
            PlayNarration("ServantDoesntHearRinging", 2f);
        }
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

    public override void PlayerGotHit(GameObject attacker)
    {
        base.PlayerGotHit(attacker);

        // The flag is not saved, so this line plays only on the first hit while this scene object
        // exists.
        if (!yellingAboutClothes)
        {
            yellingAboutClothes = true;
            PlayNarration("DevilsTrickery", 2f);
        }
    }

    protected override bool ShouldSpawnRandomEnemy()
    {
        // Integer Random.Range excludes its upper bound, so it returns 1 to 9 and only 6 to 9
        // pass: a 4 in 9 chance, and only after Map_Stairs1 has been visited.
        return GameState.IsSceneVisitedAlready("Map_Stairs1") && UnityEngine.Random.Range(1, 10) > 5;
    }
}
