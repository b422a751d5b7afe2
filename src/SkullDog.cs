/*
 * Skull dog enemy that adds little to EnemyBase. It starts attacking the player one second after
 * Start, applies ApplyPadreDefenceMagic after every base hit, and enables its death particle
 * object when one is assigned. It saves its base state under ObjectID.
 */
using UnityEngine;
using JacobGames.SuperInvoke;

public class SkullDog : EnemyBase
{
    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        SuperInvoke.Run(() =>
        {
            AttackPlayer();
        }, 1);
    }

    public override void Update()
    {
        base.Update();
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

    public override void Die(Vector3 fromPosition)
    {
        if(dieParticleEffect != null)
        {
            dieParticleEffect.SetActive(true);
        }

        base.Die(fromPosition);
    }

    public override void GetHit(Vector3 fromPosition, int damage)
    {
        base.GetHit(fromPosition, damage);
        ApplyPadreDefenceMagic();
    }

    public override void InventoryMode()
    {
        base.InventoryMode();
    }
}
