/*
 * Ground-strike skill that places its centre ahead of and below the caster. For three seconds it
 * spawns a randomly offset, randomly scaled explosion every 0.3 s, and each explosion shakes the
 * camera and hits units around that centre. Execute resets all timers and fires the first
 * explosion at once. Update repeats explosions until the lifetime runs out, then returns the
 * object to the "Game" pool. Each hit rolls damage around curDamage and has a chance to stun.
 */
using UnityEngine;
using PathologicalGames;
using HutongGames.PlayMaker;
public class BelviriaSeismicStrain : BelviriaSkill 
{
	protected int direction;
	protected float speed = 30f;
	protected float lifeElapsed;
	protected float lifeTime = 1f;
	protected bool despawning;

	private float distance = 8f;
	
	
	private float spawnElapsed;
	private float spawnDelay = 0.3f;
	
	private float attackElapsed;
	private float attackDelay = 0.3f;
	
	public ParticleSystem[] particlesEdit;
	
	private Vector3 centerPos;
	
	public override void SetIconMode(bool cond)
	{
		this.IconMode = cond;
	}

	public override void Execute(BelviriaUnit unit, BelviriaSkill baseSkill)
	{
		base.Execute(unit, baseSkill);
		if(skillMode == SKILL_FRIEND)
		{
			baseSkill.skillData.InitDamage();
		}
		else
		{
			baseSkill.skillData.InitDamage(Level);
		}
		skillData = baseSkill.skillData;
		curDamage = baseSkill.skillData.curDamage; 
		// Only friend mode adds the force-mastery bonus: curDamage 100 with 20 % mastery becomes
		// 100 + (int)(0.2 × 100) = 120.
		if(skillMode == SKILL_FRIEND)
			curDamage += (int)((unit.forceMasteryPercentageDamage * 0.01f) * curDamage);
		
		
		targetRadius = 2f;
		despawning = false;
		// Replaces the 1 s field default, so a cast lasts 3 s: the explosion from Execute plus one
		// per 0.3 s step, roughly eleven in all.
		lifeTime = 3f;
		lifeElapsed = 0;
		spawnElapsed = 0f;
		attackElapsed = 0f;
		
		// Positive scale.x gives direction -1, so with scale.x 1 the centre lands 8 units left, 4
		// lower and 0.5 nearer on z.
		direction =  unit.transform.localScale.x > 0 ? -1 : 1;
		Vector3 pos = transform.position;
		pos.x += distance * direction;
		pos.y -= 4;
		pos.z -= 0.5f;
		
		centerPos = pos;
		transform.position = pos;
		// The pool must exist before SpawnGround, which spawns and despawns explosions through it.
		if(gamePool == null)
		{
			gamePool = PathologicalGames.PoolManager.Pools["Game"];
		}
		
		SpawnGround();
		effect.gameObject.SetActive(true);
	}
	
	protected override void Update()
	{
		if ( BelviriaGamePlay.gamePaused ) { return; }
		if( despawning ) { return; }
		if(!IconMode)
		{
			if(lifeElapsed < lifeTime)
			{
				lifeElapsed += Time.deltaTime;
				if(spawnElapsed < spawnDelay)
				{
					spawnElapsed += Time.deltaTime;
					if(spawnElapsed >= spawnDelay)
					{
						// Resetting to zero instead of subtracting drops any frame overshoot, so
						// the interval stretches slightly with frame time.
						spawnElapsed = 0f;
						SpawnGround();
					}
				}
				if(lifeElapsed >= lifeTime)
				{
					despawning = true;
					if(gamePool.IsSpawned(transform))
						gamePool.Despawn(transform);
				}
			}			
		}

	}
	
	private void SpawnGround()
	{
		
		BelviriaResource.instance.PlayExplosionSound();
		Vector3 pos = transform.position;
		// Unity's integer Range excludes its maximum, so each offset is a whole number from -3 to
		// 2.
		pos.x += Random.Range(-3, 3);
		pos.y += Random.Range(-3, 3);
		pos.z = pos.y;
		Transform exptTr = gamePool.Spawn(effect.transform, pos, effect.transform.rotation);
		var anim = exptTr.GetComponent<tk2dSpriteAnimator>();
		var rand = Random.Range(1f, 2f);	
		exptTr.transform.localScale = new Vector3(rand, rand, 1f);	
		
		anim.Play("anim1");

		// The splash is centred on the skill's position, not on the offset explosion, so every hit
		// covers the same area.
		SplashTarget(5f, null, transform.position.x, transform.position.y);
		BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_earthHit, null, pos.x, pos.y, false, 0, 0);
		
		BelviriaGamePlay.instance.ShakeCamera();
		// Assigning with = replaces any handler left on the pooled animator, so each explosion
		// despawns itself when its clip ends and callbacks never stack.
		anim.AnimationCompleted = delegate(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) 
		{
			gamePool.Despawn(exptTr.transform);

		};
	}
	protected void EnableRender()
	{
		int idx;
		// Walks the array backwards; with an empty array the first decrement yields -1 and the
		// loop ends at once.
		for(idx = particlesEdit.Length;--idx != -1;)
		{
			ParticleSystem particleEdit = particlesEdit[idx];
			if(particleEdit != null)
			{
				particleEdit.GetComponent<Renderer>().enabled = true;
			}
		}
	}
	
	protected void DisableRender()
	{
		int idx;
		// Same backward walk, but it also rewinds each system and stops it together with its
		// children.
		for(idx = particlesEdit.Length;--idx != -1;)
		{
			ParticleSystem particleEdit = particlesEdit[idx];
			if(particleEdit != null)
			{
				particleEdit.GetComponent<Renderer>().enabled = false;
				particleEdit.time = 0;
				particleEdit.Stop(true);
			}
		}
	}
	
	public override void DoDamage(BelviriaUnit unit)
	{
		// Rolls 75–125 % of curDamage; enemy casts keep only a fifth, so a roll of 100 deals 20.
		int damageAmount = (int)Random.Range(curDamage * 0.75f, curDamage * 1.25f);
		if(skillMode == SKILL_ENEMY)
			damageAmount = (int)(damageAmount * 0.20f);
		
		unit.GetDamage(damageAmount, caster, BelviriaUnit.DMG_EARTH, false, 0f, 0f);

		// prob runs 0–99 and anything above 30 exits, leaving a 31-in-100 chance to try the stun.
		int prob = Random.Range(0, 100);
		
		if(prob > 30) return;
		// A unit that already has any abnormal status is left as it is; a stun is only built when
		// it has none and Execute has set skillData.
		if(unit.abnormalStatus != null) 
		{
			if(unit.abnormalStatus.aType == BelviriaAbnormal.STUNNED) return;
		}
		else
		{
			BelviriaAbnormal abn = new BelviriaAbnormal();
			if(skillData == null)
				return;
			abn.SetStunned(skillData.effectDuration, unit);
		}
	}
}
