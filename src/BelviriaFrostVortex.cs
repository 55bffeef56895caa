/*
 * Sends a water projectile sideways from the caster for one second. Each frame Update moves it and
 * calls AttackTarget. Timing out or hitting a target both disable its particles and return it to
 * the pool after one second. A hit also splashes nearby units, and DoDamage passes the stored
 * skillData to GetDamage.
 */
using UnityEngine;

public class BelviriaFrostVortex : BelviriaSkill {
	
	protected float speed = 30;
	protected int direction = 0;
	protected float lifeTime = 1;
	protected float lifeElapsed = 0;
	protected bool despawning = false;
	public ParticleSystem[] particlesEdit;
	
	public override void Execute(BelviriaUnit unit, BelviriaSkill baseSkill)
	{
		base.Execute(unit, baseSkill);
		if(skillMode == SKILL_FRIEND)
			baseSkill.skillData.InitDamage();
		else
			baseSkill.skillData.InitDamage(Level);
		// Kept on this instance so that DoDamage can pass it to GetDamage.
		skillData = baseSkill.skillData;
		curDamage = baseSkill.skillData.curDamage;
		// Adds the force-mastery percentage on top of the base damage, in the same way as the
		// other projectile skills.
		curDamage += (int)(unit.forceMasteryPercentageDamage * 0.01f * curDamage);
		
		targetRadius = 2f;
		
		EnableRender();
		despawning = false;
		lifeElapsed = 0;
		// Gives -1 for a positive x scale and +1 otherwise. Update multiplies the speed by this
		// sign to pick the travel side.
		direction = (unit.transform.localScale.x > 0)?-1:1;
	}
	
	protected override void Update()
	{
		if(BelviriaGamePlay.gamePaused)
			return;
		if(!IconMode)
		{
			// Counts up to lifeTime only once. The frame that reaches it hides the particles and
			// starts a delayed despawn.
			if(lifeElapsed < lifeTime)
			{
				lifeElapsed += Time.deltaTime;
				if(lifeElapsed >= lifeTime)
				{
					DisableRender();
					despawning = true;
					gamePool.Despawn(transform, 1f);
				}
			}
			if(despawning)
				return;
			// speed is never reset in Execute, so it keeps the field value of 30 units per second.
			this.transform.Translate(speed * direction *Time.deltaTime,0,0);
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
		// Splashes with radius 4 around the target that was hit.
		SplashTarget(4, currentTriggerTarget, 0, 0);
		despawning = true;
		DisableRender();
		gamePool.Despawn(this.transform, 1);
		// Clears the hit target after the despawn, so a reused pooled instance starts with no
		// target left over.
		currentTriggerTarget = null;
	}
	
	public override void DoDamage(BelviriaUnit unit)
	{
		int damage = (int)Random.Range(curDamage*0.75f, curDamage*1.25f);
		// Sets the caster's attackCombo to 10 on every hit, before the damage is applied.
		caster.attackCombo = 10;
		unit.GetDamage(damage, caster, BelviriaUnit.DMG_WATER, false, 0f, 0f, skillData, 0);
	}
}
