/*
 * Runs a corridor scene with a sand glass pickup and a one-time crusader guide. After loaded items
 * are applied, the guide is spawned only when its Corridor of Time run is recorded and neither
 * this corridor's nor the Balcony's run is. Spawning also records completion, disables running and
 * deactivates the listed scene changers. While the guide exists, random enemies do not spawn.
 * isPortalActive is saved and loaded under the key "PortalCorToCorridors".
 */
using JacobGames.SuperInvoke;
using UnityEngine;

public class CorridorToCorridors : SceneBase
{
    public GameObject sandGlassItem;
    public GameObject crusaderGuidePrefab;
    public GameObject[] sceneChangersToLock;

    public Transform[] crusaderWaypoints;

    public UsableObject sandGlassItemUsable;

    CrusaderGuide crusaderGuide;

    private bool isPortalActive = false;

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
    }


    /// <summary>
    /// Places the guide at the first waypoint with the prefab's rotation, hands it the full
    /// waypoint list and starts it moving right away. The completion flag is written at spawn time,
    /// so a later load of this scene will not spawn it again.
    /// </summary>
    void SpawnCrusaderGuide()
    {
        var go = Instantiate(crusaderGuidePrefab, crusaderWaypoints[0].transform.position, crusaderGuidePrefab.transform.rotation);
        if (go != null)
        {
            this.crusaderGuide = go.GetComponent<CrusaderGuide>();
            this.crusaderGuide.point = crusaderWaypoints;
            this.crusaderGuide.destroyAfterLastPoint = true;
            this.crusaderGuide.StartToMove(0f);

            Player.Instance.PushToPersistentMemory("CrusaderDoneCorridorToCorridors", true);

            Player.Instance.IsRunningDisabled = true;
        }
    }

    /// <summary>
    /// Deactivates each listed scene changer GameObject, so the player cannot leave while the guide
    /// runs.
    /// </summary>
    void LockSceneChangers()
    {
        foreach(var changer in sceneChangersToLock)
        {
            changer.SetActive(false);
        }
    }

    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);

        // The usable is disabled at once. After the use animation delay the sand clock goes into
        // the inventory, and the pickup is hidden and marked Deactivated so a reload keeps it
        // hidden.
        if (selectedObject == sandGlassItemUsable.gameObject)
        {
            sandGlassItemUsable.CanBeUsed = false;
            SuperInvoke.Run(() =>
            {
                Player.Instance.FoundNewInventoryItem(ItemCode.SandClock);
                sandGlassItem.SetActive(false);
                sandGlassItemUsable.Deactivated = true;
            }, sandGlassItemUsable.UseDelay(0f));
        }
    }

    void LimboPrisonSceneChange()
    {
        PersistentStateHelper.TargetScenePlayerStartPosition = new Vector3(-10.48f, 8.02f, 16.24f);
        PersistentStateHelper.TargetScenePlayerStartYRotation = -180f;
        Player.Instance.NavigateToScene("Map_MirrorWorldLimboPrison");
    }

    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();

        if (sandGlassItemUsable.Deactivated)
        {
            sandGlassItem.SetActive(false);
        }

        if(!Player.Instance.IsExistsInPersistentMemory("CrusaderDoneCorridorToCorridors") 
            && Player.Instance.IsExistsInPersistentMemory("CrusaderDoneCorridorOfTime") 
            && !Player.Instance.IsExistsInPersistentMemory("CrusaderDoneBalcony"))
        {
            SpawnCrusaderGuide();
            LockSceneChangers();
            DisablePlayerFlashbacking = true;
        }
    }

    public override void LoadState()
    {
        base.LoadState();
        // On a first visit savedState is null, so isPortalActive keeps its false default.
        if (savedState != null)
        {
            isPortalActive = (bool)savedState["PortalCorToCorridors"];
        }
    }

    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        currentState.Add("PortalCorToCorridors", isPortalActive);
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
        // Random enemy spawns stay off while a guide reference is held. Unity's overloaded null
        // check also treats a destroyed guide object as null.
        if(crusaderGuide != null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// After the base death handling, tweens the player's Y rotation over 1 s to -100 when the
    /// rotation quaternion's y component is negative, otherwise to 100.
    /// </summary>
    public override void PlayerDied()
    {
        base.PlayerDied();
        if(Player.Instance.gameObject.transform.rotation.y < 0)
        {
            if (Player.Instance.gameObject.transform.rotation.y > -180)
            {
                LeanTween.rotateY(Player.Instance.gameObject, -100f, 1f);
            }
            else
            {
                LeanTween.rotateY(Player.Instance.gameObject, 100f, 1f);
            }
        }
        else
        {
            LeanTween.rotateY(Player.Instance.gameObject, 100f, 1f);
        }
    }
}
