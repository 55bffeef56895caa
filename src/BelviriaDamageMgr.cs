/*
 * Spawns pooled tk2d text pop-ups from the "Game" spawn pool, fills each by type, places it 2.5
 * units above a unit, tweens it upward and despawns it when the tween ends. Awake must run before
 * PoolObject or Show, since both use the pool it fetches. PoolObject preloads five each of
 * CRIT_DAMAGE and NORMAL_DAMAGE.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class BelviriaDamageMgr : MonoBehaviour
{
	public const int DAMAGE = 0;
	public const int HP = 1;
	public const int MP = 2;
	public const int HIGH_HP = 3;
	public const int HIGH_MP = 4;
	public const int GOLD = 5;
	public const int DIAMOND = 6;

	public tk2dTextMesh NORMAL_DAMAGE;
	public tk2dTextMesh CRIT_DAMAGE;
	public tk2dTextMesh NORMAL_EN_DAMAGE;
	public tk2dTextMesh CRIT_EN_DAMAGE;
	public tk2dTextMesh GOLD_DAMAGE;
	public tk2dTextMesh DIAMOND_DAMAGE;
	public tk2dTextMesh HP_DAMAGE;
	public tk2dTextMesh MP_DAMAGE;
	PathologicalGames.SpawnPool gamePool;
	
	public List<tk2dTextMesh> allDamage = new List<tk2dTextMesh>();
	
	float targetY = 135;
	string fontName = string.Empty;
	string fontCrit = string.Empty;
	string fontItem = string.Empty;
	/// <summary>
	/// Reused for every pop-up; only x and y are overwritten, so each spawn starts at z -11.5.
	/// </summary>
	Vector3 pos = new Vector3(0,0,-11.5f);
	
	void Awake()
	{
		gamePool = PathologicalGames.PoolManager.Pools["Game"];
	}
	
	public void PoolObject()
	{
		PathologicalGames.PrefabPool prefabPool = new PathologicalGames.PrefabPool(CRIT_DAMAGE.transform);
		
		prefabPool.preloadAmount = 5;
		
		gamePool.CreatePrefabPool(prefabPool);
		
		prefabPool = new PathologicalGames.PrefabPool(NORMAL_DAMAGE.transform);
		
		prefabPool.preloadAmount = 5;
		
		gamePool.CreatePrefabPool(prefabPool);
	}
	
	/// <summary>
	/// Types other than DAMAGE, GOLD, HP and MP, including HIGH_HP and HIGH_MP, fall through to the
	/// diamond branch.
	/// </summary>
	public void Show(int val, bool crit, BelviriaUnit unit, int type = DAMAGE)
	{
		tk2dTextMesh curDamage;
		
		if(type == DAMAGE)
		{
			// Only damage pop-ups obey this setting; when it is off nothing is spawned.
			if(!BelviriaUserData.core.showDamage)
				return;
			
			if(crit)
			{
				// Units of clan 0 get the EN prefabs.
				if(unit.unitClan == BelviriaUnit.FRIEND)
					curDamage = gamePool.Spawn(CRIT_EN_DAMAGE.transform).GetComponent<tk2dTextMesh>();
				else
					curDamage = gamePool.Spawn(CRIT_DAMAGE.transform).GetComponent<tk2dTextMesh>();
			}
			else
			{
				if(unit.unitClan == BelviriaUnit.FRIEND)
					curDamage = gamePool.Spawn(NORMAL_EN_DAMAGE.transform).GetComponent<tk2dTextMesh>();
				else
					curDamage = gamePool.Spawn(NORMAL_DAMAGE.transform).GetComponent<tk2dTextMesh>();
			}
			
			// A value of zero shows as a miss.
			if(val != 0)
				curDamage.text = val + string.Empty;
			else
				curDamage.text = "Miss!";
		}
		else if(type == GOLD)
		{
			curDamage = gamePool.Spawn(GOLD_DAMAGE.transform).GetComponent<tk2dTextMesh>();
			curDamage.text = "+" + val;
		}
		else if(type == HP)
		{
			curDamage = gamePool.Spawn(HP_DAMAGE.transform).GetComponent<tk2dTextMesh>();
			curDamage.text = string.Empty + val;
		}
		else if(type == MP)
		{
			curDamage = gamePool.Spawn(MP_DAMAGE.transform).GetComponent<tk2dTextMesh>();
			curDamage.text = string.Empty + val;
		}
		else
		{
			curDamage = gamePool.Spawn(DIAMOND_DAMAGE.transform).GetComponent<tk2dTextMesh>();
			curDamage.text = "Obtained Diamond";
		}
		
		curDamage.Commit();
		pos.x = unit.transform.position.x;
		pos.y = unit.transform.position.y + 2.5f;
		
		curDamage.transform.position = pos;
		curDamage.gameObject.layer = 8;
		
		// The int overload excludes the max, so rx is -1 or 0; a unit at (3, 1) starts at (3, 3.5)
		// and rises to (2, 6.5, 0) or (3, 7.5, 0).
		float rx = Random.Range(-1, 1);
		float newX = pos.x + rx;
		float newY = pos.y + 4 + rx;
		
		// The closure holds this pop-up, so each finished tween despawns its own instance.
		curDamage.transform.DOMove(new Vector3(newX, newY, 0), 0.7f, false).SetEase(Ease.OutQuint).OnComplete(() => { DamageComplete(curDamage); } );
	}
	
	void DamageComplete(tk2dTextMesh curDmg)
	{
		gamePool.Despawn(curDmg.transform);
	}
}
