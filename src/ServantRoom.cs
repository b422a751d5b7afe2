/*
 * Starts an ambush 1.5 s after the scene starts. Each zombie that is alive and not already
 * attacking is made to attack, standing up first if it is sitting. The attack camera replaces the
 * normal camera colliders. EnemyDied counts deaths and gives the normal camera back after the
 * second one. The cabinet, diary and ham pickups grant items after their use delays, and the diary
 * and ham stay hidden on reload.
 */
using JacobGames.SuperInvoke;
using UnityEngine;
using UnityEngine.UI;
public class ServantRoom : SceneBase
{
    public UsableObject cabinetUsableObject;
    public UsableObject pictureUsableObjet;
    public UsableObject diaryUsableObject;
    public GameObject diaryItem;
    public UsableObject hamUsable;
    public GameObject hamItem;
    public Zombie zombie1;
    public Zombie zombie2;
    public CameraViewTriggerMultipleCollider attackCamView;
    /// <summary>
    /// Counts every EnemyDied call in this scene; it is not reset.
    /// </summary>
    int deadZombiesCount;
    public override void Awake()
    {
        base.Awake();
        attackCamView.gameObject.SetActive(false);
    }
    public override void Start()
    {
        base.Start();
        SuperInvoke.Run(() =>
        {
            DoZombieAttack();
        }, 1.5f);
    }
    void DoZombieAttack()
    {
        // Ensures the attack camera is switched on only once when both zombies attack.
        bool cameraIsPlaced = false;

        // A zombie that is missing, dead or already attacking is skipped, so a reload with dead
        // zombies does not restart their attack.
        if (this.zombie1 != null && this.zombie1.IsAlive && !this.zombie1.IsAttacking)
        {
            if (this.zombie1.IsSitting)
            {
                this.zombie1.StandUp();
                // A sitting zombie gets its attack order 1 s after StandUp.
                SuperInvoke.Run(() =>
                {
                    this.zombie1.AttackPlayer();
                }, 1f);
            }
            else
            {
                this.zombie1.AttackPlayer();
            }
            DisableCamViewColliders();
            attackCamView.gameObject.SetActive(true);
            attackCamView.ForcedActivation();
            cameraIsPlaced = true;

        }
        if (this.zombie2 != null && this.zombie2.IsAlive && !this.zombie2.IsAttacking)
        {
            if (this.zombie2.IsSitting)
            {
                this.zombie2.StandUp();
                SuperInvoke.Run(() =>
                {
                    this.zombie2.AttackPlayer();
                }, 1f);
            }
            else
            {
                this.zombie2.AttackPlayer();
            }
            if (!cameraIsPlaced)
            {
                DisableCamViewColliders();
                attackCamView.gameObject.SetActive(true);
                attackCamView.ForcedActivation();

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
        if (selectedObject == cabinetUsableObject.gameObject)
        {
            this.cabinetUsableObject.CanBeUsed = true;
            // Both cabinet items are scheduled at once, with the bullet given after the longer
            // delay, and the cabinet is marked Deactivated straight away.
            Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.Medicine, 1, cabinetUsableObject.UseDelay());
            Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.PistolBullet, 1, cabinetUsableObject.UseDelay(1f));
            this.cabinetUsableObject.Deactivated = true;
        }
        else if (selectedObject == pictureUsableObjet.gameObject)
        {
            PlayNarration("BlueWaterWhiteSales", pictureUsableObjet.UseDelay());
        }
        else if (selectedObject == diaryUsableObject.gameObject)
        {
            // Locks the diary while the use animation runs, then hides it, marks it taken and
            // grants the item.
            diaryUsableObject.CanBeUsed = false;
            SuperInvoke.Run(() =>
            {
                diaryItem.SetActive(false);
                diaryUsableObject.Deactivated = true;
                Player.Instance.FoundNewInventoryItem(ItemCode.ServantRoomDiary);
            }, diaryUsableObject.UseDelay());
        }
        else if (selectedObject == hamUsable.gameObject)
        {
            this.hamUsable.CanBeUsed = false;
            SuperInvoke.Run(() =>
            {
                this.hamItem.SetActive(false);
                this.hamUsable.Deactivated = true;
                Player.Instance.FoundNewInventoryItem(ItemCode.Ham);
            }, hamUsable.UseDelay());
        }
    }
    public override void LoadState()
    {
        base.LoadState();
        if (savedState != null)
        {
        }
    }
    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        GameState.SaveState(ObjectID, currentState);
    }
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
        // Taken pickups are hidden again after a load.
        if (hamUsable.Deactivated)
        {
            hamItem.SetActive(false);
        }
        if (diaryUsableObject.Deactivated)
        {
            diaryItem.SetActive(false);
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
    public override void EnemyDied(EnemyBase enemy)
    {
        base.EnemyDied(enemy);
        this.deadZombiesCount++;
        // The camera is handed back when the count reaches exactly 2: the first death gives 1 and
        // does nothing, the second gives 2 and restores the camera colliders, and later deaths
        // pass 2 without repeating this.
        if (this.deadZombiesCount == 2)
        {
            this.EnableCamViewColliders();
            attackCamView.gameObject.SetActive(false);
        }
    }
}
