/*
 * Spawns item drops from the "Game" pool by type, places them and starts their fall, and counts or
 * clears the drops still in play. Each public field is a prefab, and its name keys its prefab
 * pool, so counting and clearing look pools up by those names. Awake caches the pool, so it must
 * run before any other call.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class BelviriaItemDropper : MonoBehaviour {

	#region Public variables

	public BelviriaItemDrop GOLD;
	public BelviriaItemDrop DIAMOND;
	public BelviriaItemDrop CHOPPER;
	public BelviriaItemDrop SILVER;

	#endregion

	#region Private variables

	private SpawnPool gamePool;

	private Vector2 offset=new Vector2(0,0);
	private Vector3 itemPos=Vector3.zero;

	#endregion

	#region Member functions

	void Awake()
	{
		gamePool = PoolManager.Pools["Game"];
	}

	/// <summary>
	/// A type that matches none of the four constants spawns nothing and returns without error.
	/// </summary>
	public void Drop(Vector3 pos, int type=0, int additionalValue=0)
	{
		BelviriaItemDrop itemDrop=null;
		if(type==BelviriaItemDrop.GOLD)
		{
			itemDrop = gamePool.Spawn(GOLD.transform).GetComponent<BelviriaItemDrop>();
		}
		else if(type==BelviriaItemDrop.CHOPPER)
		{
			itemDrop = gamePool.Spawn(CHOPPER.transform).GetComponent<BelviriaItemDrop>();
		}
		else if(type==BelviriaItemDrop.SILVER)
		{
			itemDrop = gamePool.Spawn(SILVER.transform).GetComponent<BelviriaItemDrop>();
		}
		else if(type==BelviriaItemDrop.DIAMOND)
		{
			itemDrop = gamePool.Spawn(DIAMOND.transform).GetComponent<BelviriaItemDrop>();
		}

		if(itemDrop!=null)
		{
			itemDrop.gameObject.layer=8;
			itemDrop.type=type;
			itemPos.x=pos.x + offset.x;
			itemPos.y=pos.y + offset.y;
			// Setting z to the y coordinate ties draw depth to vertical position; for example, an
			// item at y=2 gets z=2.
			itemPos.z=itemPos.y;
			itemDrop.transform.position = itemPos;

			// type is assigned before Drop runs, because Drop picks the minimap marker from type.
			itemDrop.Drop(additionalValue);
		}
	}

	public void PoolItem(int type)
	{
		if(type==BelviriaItemDrop.GOLD)
		{
		}
		else if(type==BelviriaItemDrop.DIAMOND)
		{
		}
	}

	/// <summary>
	/// Sums the spawned gold, silver and chopper drops; diamonds are not counted.
	/// </summary>
	public int CheckDroppedItemsLeft()
	{
		int value=0;
		// The key check skips any type that has no prefab pool in the Game pool.
		if(gamePool.prefabPools.ContainsKey(GOLD.name))
		{
			List<Transform> coins=gamePool.prefabPools[GOLD.name].spawned;
			value+=coins.Count;
		}
		if(gamePool.prefabPools.ContainsKey(SILVER.name))
		{
			List<Transform> coins=gamePool.prefabPools[SILVER.name].spawned;
			value+=coins.Count;
		}
		if(gamePool.prefabPools.ContainsKey(CHOPPER.name))
		{
			List<Transform> drops=gamePool.prefabPools[CHOPPER.name].spawned;
			value+=drops.Count;
		}
		return value;
	}

	/// <summary>
	/// Calls Hide on every spawned drop of all four types, so each one also has its minimap marker
	/// deactivated.
	/// </summary>
	public void DespawnAllItems()
	{
		if(gamePool.prefabPools.ContainsKey(GOLD.name))
		{
			List<Transform> coins=gamePool.prefabPools[GOLD.name].spawned;
			int count=coins.Count;
			for(int i=0;i<count;i++)
			{
				BelviriaItemDrop coin=coins[i].GetComponent<BelviriaItemDrop>();
				coin.Hide();
			}
		}

		if(gamePool.prefabPools.ContainsKey(SILVER.name))
		{
			List<Transform> coins=gamePool.prefabPools[SILVER.name].spawned;
			int count=coins.Count;
			for(int i=0;i<count;i++)
			{
				BelviriaItemDrop coin=coins[i].GetComponent<BelviriaItemDrop>();
				coin.Hide();
			}
		}

		if(gamePool.prefabPools.ContainsKey(CHOPPER.name))
		{
			List<Transform> drops=gamePool.prefabPools[CHOPPER.name].spawned;
			int count=drops.Count;
			for(int i=0;i<count;i++)
			{
				BelviriaItemDrop drop=drops[i].GetComponent<BelviriaItemDrop>();
				drop.Hide();
			}
		}

		if(gamePool.prefabPools.ContainsKey(DIAMOND.name))
		{
			List<Transform> drops=gamePool.prefabPools[DIAMOND.name].spawned;
			int count=drops.Count;
			for(int i=0;i<count;i++)
			{
				BelviriaItemDrop drop=drops[i].GetComponent<BelviriaItemDrop>();
				drop.Hide();
			}
		}
	}

	#endregion

}
