/*
 * Runs the graveyard scene: a coroutine started in Start sends the listed zombies after the player
 * one at a time, and the lucky coin can be picked up once, with its collected state hiding it
 * after a load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JacobGames.SuperInvoke;

public class Graveyard : SceneBase
{
	public GameObject coinItem;
	public UsableObject usableObjcectCoinItem;

	public Zombie[] zombies;

	public override void Awake()
	{
		base.Awake();


	}

	// Start is called before the first frame update
	public override void Start()
	{
		base.Start();
		StartCoroutine(ZombieEncounter());
	}

	// Update is called once per frame
	public override void Update()
	{
		base.Update();
	
	}

	IEnumerator ZombieEncounter()
	{
		// Each slot waits 10 s, even when its zombie is null or dead, so zombie i attacks about
		// 10·i s after Start.
		for (int i=0; i < zombies.Length; i++)
        {
			Zombie z = zombies[i];

			if (z != null && z.IsAlive)
			{
				z.AttackPlayer();
			}

			yield return new WaitForSeconds(10F);
		}
		
	}

	protected override void ApplyStateAfterLoadedItems()
	{
		base.ApplyStateAfterLoadedItems();

		// Hides a coin collected on an earlier visit.
		if(usableObjcectCoinItem.Deactivated)
        {
			coinItem.SetActive(false);
        }
	}

	public override void InspectOrUseObject(GameObject selectedObject)
	{
		base.InspectOrUseObject(selectedObject);
		if (selectedObject == usableObjcectCoinItem.gameObject)
		{
			// The narration starts at once; the item is granted and the coin hidden one second
			// later.
			this.PlayNarration("LuckyCoin");
			SuperInvoke.Run(() =>
			{
				Player.Instance.FoundNewInventoryItem(ItemCode.Coin);
				usableObjcectCoinItem.Deactivated = true;
				coinItem.SetActive(false);
			}, 1F);

		}		
	}

	public override void SaveStateToMemory()
	{
		base.SaveStateToMemory();

		GameState.SaveState(this.ObjectID, this.currentState);
	}

	public override void LoadState()
	{
		base.LoadState();

		if (savedState != null)
		{
			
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
	}
}
