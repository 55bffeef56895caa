/*
 * Wind projectile that spawns one unit in front of the caster and moves 10 units per second in the
 * facing direction for 1.22 s. Every 0.4 s it hits units within radius 4, about three times per
 * cast. When its life ends it stops moving and returns to the pool after a one-second delay.
 */
using UnityEngine;
using PathologicalGames;
using HutongGames.PlayMaker;
public class BelviriaWindCutter : BelviriaSkill {
	protected int direction;
	protected float speed = 10f;

	protected float lifeElapsed;
	protected float lifeTime = 1.22f;
	protected bool despawning;

	private float attackElapsed;
	private float attackDelay = 0.4f;
	
	public ParticleSystem[] particlesEdit;
	
	public override void Execute(BelviriaUnit unit, BelviriaSkill baseSkill)
	{
		InitializeData(baseSkill);
		caster = unit;
		Vector3 pos = unit.transform.position;
		pos.z--;
		// Both the offset and the travel direction take the opposite sign of scale.x: with scale.x
		// 1 it spawns one unit left and moves left.
		pos.x = pos.x + unit.transform.localScale.x * -1f;

		transform.position = pos;
		if(appearanceSound != null)
			BelviriaRootController.instance.GetComponent<AudioSource>().PlayOneShot(appearanceSound);
			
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
		// Force mastery is added in both modes here: 100 with 20 % mastery becomes 120.
		curDamage += (int)((unit.forceMasteryPercentageDamage * 0.01f) * curDamage);


		targetRadius = 2f;
		despawning = false;
		lifeElapsed = 0;
		attackElapsed = 0f;
		direction =  unit.transform.localScale.x > 0 ? -1 : 1;
	}
	
	protected override void Update()
	{
		if ( BelviriaGamePlay.gamePaused ) { return; }
		if(!IconMode)
		{
			if(lifeElapsed < lifeTime)
			{
				lifeElapsed += Time.deltaTime;
				if(lifeElapsed >= lifeTime)
				{
					despawning = true;
					// Despawn waits one second, while the despawning flag stops movement and
					// splashes in the meantime.
					gamePool.Despawn(transform, 1f);
				}
			}
			if(despawning) return;
			
			transform.Translate(speed * direction * Time.deltaTime, 0, 0);

			if(attackElapsed < attackDelay)
			{
				attackElapsed += Time.deltaTime;
				if(attackElapsed >= attackDelay)
				{
					// Reset to zero, so splashes land near 0.4, 0.8 and 1.2 s, before the 1.22 s
					// lifetime ends.
					attackElapsed = 0f;
					SplashTarget(4f, null, transform.position.x, transform.position.y);
				}
			}
		}		
	}
	
	protected override void SlashDamageEnemyFound()
	{
		BelviriaResource.instance.PlaySE(BelviriaResource.instance.A_smack01);
	}
	
	protected void EnableRender()
	{
		for(int ctr = particlesEdit.Length; --ctr != -1; )
		{
			ParticleSystem particleEdit = particlesEdit[ctr];
			if(particleEdit != null)
			{
				particleEdit.GetComponent<Renderer>().enabled = true;
			}
		}
	}
	
	protected void DisableRender()
	{
		for(int ctr = particlesEdit.Length; --ctr != -1; )
		{
			ParticleSystem particleEdit = particlesEdit[ctr];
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
		int damageAmount = (int)Random.Range(curDamage * 0.75f, curDamage * 1.25f);
		// Each hit sets the caster's combo count to 1 and passes skillData along with the wind
		// damage type.
		caster.attackCombo = 1;
		unit.GetDamage(damageAmount, caster, BelviriaUnit.DMG_WIND, false, 0, 0, skillData);
	}
	
	/// <summary>
	/// Left empty, so nothing runs after a hit; the impact sound comes from SlashDamageEnemyFound.
	/// </summary>
	protected override void AfterDoDamage()
	{

	}
}
