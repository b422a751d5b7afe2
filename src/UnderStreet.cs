/*
 * A scene that adds little to SceneBase: most overrides just forward to the base class. The
 * exceptions are SaveStateToMemory and the empty PlayerSelectedItemChanged.
 */
using UnityEngine;
public class UnderStreet : SceneBase
{
	#region Awake,Start,Update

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

	#endregion

	#region Unity events

	public override void InspectOrUseObject(GameObject selectedObject)
	{
		base.InspectOrUseObject(selectedObject);
	}

	public override void LoadState()
	{
		base.LoadState();
	}

	public override void SaveStateToMemory()
	{
		base.SaveStateToMemory();
		// Runs after the base save and stores currentState in GameState, keyed by this scene's
		// ObjectID.
		GameState.SaveState(ObjectID, this.currentState);
	}

	/// <summary>
	/// This override has no base call, so any base reaction to a changed item is skipped.
	/// </summary>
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
	#endregion

	#region AI

	public override void EnemyDied(EnemyBase enemy)
	{
		base.EnemyDied(enemy);
	}

	#endregion
}
