/*
 * A bare EnemyBase subclass in which every override passes through to the base, with two
 * exceptions: SaveStateToMemory also writes the state to GameState, and GetHit does nothing.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using JacobGames.SuperInvoke;

public class _EnemyEmpty : EnemyBase
{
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
        base.Die(fromPosition);
       
    }

    /// <summary>
    /// The body is empty, so base.GetHit never runs and hits deal no damage.
    /// </summary>
    public override void GetHit(Vector3 fromPosition, int damage)
    {
    }

    public override void InventoryMode()
    {
        base.InventoryMode();
    }

    
}
