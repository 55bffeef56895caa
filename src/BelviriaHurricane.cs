/*
 * Creates a thunder strike 8 units ahead of the caster and 4 units lower, and it stays at that
 * spot. Execute moves it there and spawns its separate effect object from the "Game" pool. It then
 * shows a screen flash and plays the thunder sound. Update calls AttackTarget each frame for one
 * second. The first hit splashes, despawns the strike and applies shock through DoDamage. Both
 * Update and AfterDoDamage check IsSpawned first, because either one may already have returned the
 * object to the pool.
 */
using UnityEngine;

public class BelviriaHurricane : BelviriaSkill {
	
	protected float speed = 30;
	protected int direction = 0;
	protected float lifeTime = 1;
	protected float lifeElapsed = 0;
	protected bool despawning = false;
	public ParticleSystem[] particlesEdit;
	
	private float distance = 8;
	
	/// <summary>
	/// Sets only the flag and adds nothing else.
	/// </summary>
	public override void SetIconMode(bool cond)
	{
		this.IconMode = cond;
	}
	
	public override void Execute(BelviriaUnit unit, BelviriaSkill baseSkill)
	{
		base.Execute(unit, baseSkill);
		if(skillMode == SKILL_FRIEND)
			baseSkill.skillData.InitDamage();
		else
			baseSkill.skillData.InitDamage(Level);
		skillData = baseSkill.skillData;
		curDamage = baseSkill.skillData.curDamage;
		curDamage += (int)(unit.forceMasteryPercentageDamage * 0.01f * curDamage);
		
		// Sets a wider hit radius than the frost projectile's 2.
		targetRadius = 5f;

		EnableRender();
		despawning = false;
		lifeElapsed = 0;
		direction = (unit.transform.localScale.x > 0)?-1:1;
		Vector3 captPos = transform.position;
		// The offset is added to the object's current position, not to the caster's. Execute
		// therefore relies on the object having been placed beforehand.
		captPos.x += distance * direction;
		captPos.y -= 4f;
		captPos.z -= .5f;
		transform.position = captPos;
		// Looks up the pool lazily, since the spawn below needs it before anything else has set
		// it.
		if(gamePool == null)
			gamePool = PathologicalGames.PoolManager.Pools["Game"];
		
		// The effect is a separate pooled object placed at the strike point, and Reset restarts it
		// for this use.
		BelviriaEffect eff = gamePool.Spawn(effect.transform, transform.position, effect.transform.rotation).GetComponent<BelviriaEffect>();
		eff.Reset();

		BelviriaSkillEffect.core.ShowFlash();
		BelviriaResource.instance.PlayThunderSound();
		effect.gameObject.SetActive(true);
	}
	
	protected override void Update()
	{
		if(BelviriaGamePlay.gamePaused)
			return;
		if(!IconMode)
		{
			if(lifeElapsed < lifeTime)
			{
				lifeElapsed += Time.deltaTime;
				if(lifeElapsed >= lifeTime)
				{
					DisableRender();
					despawning = true;
					// Despawns only if the pool still lists this object, because AfterDoDamage may
					// already have returned it.
					if(gamePool.IsSpawned(transform))
						gamePool.Despawn(transform);
				}
			}
			if(despawning)
				return;
			AttackTarget();
		}
	}
	
	protected void EnableRender()
	{
		int cnt = particlesEdit.Length;
		for(int i =0; i < cnt; i++)
		{
			ParticleSystem p = particlesEdit[i];
			if(p != null)
			{
				p.GetComponent<Renderer>().enabled = true;
			}
		}
	}
	
	protected void DisableRender()
	{
		int cnt = particlesEdit.Length;
		for(int i =0; i < cnt; i++)
		{
			ParticleSystem p = particlesEdit[i];
			if(p != null)
			{
				p.GetComponent<Renderer>().enabled = false;
				p.time = 0;
				p.Stop(true);
			}
		}
	}
	
	protected override void AfterDoDamage()
	{
		if(hitSound != null)
			BelviriaRootController.instance.GetComponent<AudioSource>().PlayOneShot(hitSound);
		// Splashes with radius 7 around the struck target.
		SplashTarget(7, currentTriggerTarget, 0, 0);
		despawning = true;
		DisableRender();
		if(gamePool.IsSpawned(transform))
			gamePool.Despawn(this.transform, 1);
		currentTriggerTarget = null;
	}
	
	public override void DoDamage(BelviriaUnit unit)
	{
		int damage = (int)Random.Range(curDamage*0.75f, curDamage*1.25f);
		unit.GetDamage(damage, caster, BelviriaUnit.DMG_TUNDHER, false, 0f, 0f, null, 0);
		// If the unit already has a status, only a SHOCKED status has its duration refreshed, and
		// any other status is left unchanged.
		if(unit.abnormalStatus != null)
		{	
			if(unit.abnormalStatus.aType == BelviriaAbnormal.SHOCKED)
			{
				unit.abnormalStatus.ResetDuration();
			}
		}
		else
		{
			BelviriaAbnormal abnormal = new BelviriaAbnormal();
			if(skillData != null)
			{
				// The shock lasts the skill's effectDuration, and its damage value is 20% of the
				// hit damage. For example, a curDamage of 100 gives 20.
				abnormal.SetShocked(skillData.effectDuration, unit, (int)(curDamage*0.2f));
				abnormal.SetCustomDelay(2f);
				abnormal.SetCaster(caster);
			}
		}
	}
}
