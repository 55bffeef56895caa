/*
 * Spawns an effect instance from the "Game" pool, places it at a unit's position or at given
 * coordinates plus offsets, then scales, rotates and resets it and plays its animation. When that
 * animation completes, EffectComplete despawns the instance back to the pool. The pos and scale
 * fields are reused on every call, and curEffect holds the latest spawn. Awake must run before
 * Show because it fetches the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PathologicalGames;

public class BelviriaEffectMgr : MonoBehaviour
{
    BelviriaEffect curEffect;

    List<tk2dSpriteAnimator> activeEffect;
	PathologicalGames.SpawnPool gamePool;

	private Vector3 pos	= new Vector3(0,0,0);
	private Vector3 scale = new Vector3(1,1,1);


	void Awake()
	{
		gamePool = PoolManager.Pools["Game"];
        activeEffect = new List<tk2dSpriteAnimator>();
	}

    public void PoolObject()
    {
    }
    
	
	public void Show(BelviriaEffect effect, BelviriaUnit unit = null, float targetX = 0, float targetY = 0, bool rotate = false
		, float offsetX = 0, float offsetY = 0, BelviriaSkill fromSkill = null, float delay = 0, bool movingToUnit = false
		, BelviriaUnit casterUnit=null, bool following=false
		, float _scaleX = 1, float _scaleY = 1, float fps=12)
	{      

		// Returns before spawning anything when the user's effect setting is off.
		if(!BelviriaUserData.core.showEffect){  return; }



		Transform prefab = effect.transform;

		curEffect = gamePool.Spawn(prefab).GetComponent<BelviriaEffect>(); 

		curEffect.gameObject.layer = 8;
		curEffect.id = curEffect.name;
		curEffect.offsetX = offsetX;
		curEffect.offsetY = offsetY;
		curEffect.unit = unit;
		curEffect.followingUnit = following;



		if(unit!=null)
		{
			pos.x = unit.transform.position.x + offsetX;
			pos.y = unit.transform.position.y + offsetY;
			pos.z = unit.transform.position.z -0.5f;
		}
		else
		{
			pos.x = targetX + offsetX;
			pos.y = targetY + offsetY;
			// Depth follows height here; for example, targetY 3 with offsetY 0 gives z of -2.
			pos.z = pos.y-5;
		}
        
		


		scale.x = _scaleX;
		scale.y = _scaleY;
		curEffect.transform.localScale = scale;

		curEffect.transform.position = pos;
		curEffect.transform.rotation = prefab.rotation;

 

		
		curEffect.Reset();

		
		if(rotate)
		{
			curEffect.transform.rotation = Quaternion.Euler(0,0,UnityEngine.Random.Range(0,360));	
		}

		if(curEffect.animator != null)
		{
			// Plain assignment replaces any handler left on a reused pooled animator.
			curEffect.animator.AnimationCompleted = EffectComplete;
			curEffect.animator.Play();
		}

	}
	

	void EffectComplete(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
	{
		// Returns the instance to the pool it was spawned from.
		gamePool.Despawn(arg1.transform);
	}
	

    
}
