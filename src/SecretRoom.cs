/*
 * Handles a trapped room with a rifle, bullets and a letter. The trap ends in one of two ways: the
 * player uses it, or walks into its collider and the rifle fires. Both ways hide the wires and
 * collider and mark the trap Deactivated. Springing it also sets rifleFired, which lowers the
 * rifle pickup's count from 2 to 1. ApplyStateAfterLoadedItems hides what the save marks as taken
 * and wires up the trap callback only while the trap is still armed.
 */
using JacobGames.SuperInvoke;
using UnityEngine;
public class SecretRoom : SceneBase
{
    public UsableObject trapUsable;
    public GameObject wire1;
    public GameObject wire2;
    public PlayerDetectorCollider trapCollider;
    public UsableObject rifleUsable;
    public ParticleSystem rifleFireEffect;
    public AudioSource rifleFireAudio;
    public GameObject rifleObject;
    public GameObject rifleBulletsObject;
    public UsableObject rifleBulletsUsable;
    public GameObject letterObject;
    bool rifleFired;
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
    public override void InspectOrUseObject(GameObject selectedObject)
    {
        base.InspectOrUseObject(selectedObject);
        // Using the trap locks it, plays the narration after the use delay and disarms it after a
        // later delay.
        if (selectedObject == trapUsable.gameObject)
        {
            trapUsable.CanBeUsed = false;
            PlayNarration("AhhATrap", trapUsable.UseDelay());
            SuperInvoke.Run(() =>
            {
                trapUsable.Deactivated = true;
                this.wire1.SetActive(false);
                this.wire2.SetActive(false);
                this.trapCollider.gameObject.SetActive(false);
            }, trapUsable.UseDelay(1f));
        }
        if (selectedObject == rifleUsable.gameObject)
        {
            rifleUsable.CanBeUsed = false;
            SuperInvoke.Run(() =>
            {
                rifleUsable.Deactivated = true;
                // The count given depends on rifleFired: 1 once the trap has fired, otherwise 2.
                Player.Instance.FoundNewInventoryItem(ItemCode.Rifle, this.rifleFired ? 1 : 2);
                this.rifleObject.SetActive(false);
            }, rifleUsable.UseDelay());
        }
        if (selectedObject == rifleBulletsUsable.gameObject)
        {
            rifleBulletsUsable.CanBeUsed = false;
            SuperInvoke.Run(() =>
            {
                this.rifleBulletsObject.SetActive(false);
                rifleBulletsUsable.Deactivated = true;
                Player.Instance.FoundNewInventoryItem(ItemCode.RifleBullet, 4);
                // The letter comes with the bullets, half a second after them.
                Player.Instance.FoundNewInventoryItemWithDelay(ItemCode.SecretRoomLetter, 0.5f);
                this.letterObject.SetActive(false);
            }, rifleBulletsUsable.UseDelay());

        }
    }
    public override void LoadState()
    {
        base.LoadState();
    }
    protected override void ApplyStateAfterLoadedItems()
    {
        base.ApplyStateAfterLoadedItems();
        if (this.trapUsable.Deactivated)
        {
            this.wire1.SetActive(false);
            this.wire2.SetActive(false);
            this.trapCollider.gameObject.SetActive(false);
        }
        else
        {
            // The callback is registered only while the trap is armed, and it deactivates its own
            // collider so it fires once.
            this.trapCollider.AddActionForPlayerEnters(() =>
            {
                this.rifleFireEffect.Play();
                this.rifleFireAudio.Play();

                // Damage is 50, or Health minus 5 when Health is below 50, or 10 if that comes out
                // negative: Health 80 gives 50, Health 30 gives 25, Health 3 gives -2 and then 10.
                int damage = 50;
                if (Player.Instance.Health < 50)
                {
                    damage = Player.Instance.Health - 5;
                }
                if (damage < 0)
                {
                    damage = 10;
                }
                Player.Instance.GetHit(damage, true);

                this.trapCollider.gameObject.SetActive(false);
                
                this.wire1.SetActive(false);
                this.wire2.SetActive(false);
                this.trapUsable.Deactivated = true;
                this.rifleFired = true;
                // The narration plays, 2 s later, only if the player survived the shot.
                if (Player.Instance.IsAlive)
                {
                    PlayNarration("FallenIntoTrap", 2f);
                }
            });
        }
        if (rifleBulletsUsable.Deactivated)
        {
            rifleBulletsObject.SetActive(false);
            // The letter is taken with the bullets, so it is hidden with them.
            letterObject.SetActive(false);
        }
        if (rifleUsable.Deactivated)
        {
            rifleObject.SetActive(false);
        }
        if (savedState != null)
        {
        }
    }
    public override void SaveStateToMemory()
    {
        base.SaveStateToMemory();
        // Stores currentState under this scene's ObjectID after the base save.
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
