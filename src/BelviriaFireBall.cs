/*
 * Drops a fire projectile diagonally from high above the caster toward a point ten units ahead at
 * the caster's height. Execute works out the damage, the start position and the tilt. Update then
 * moves the projectile along its own tilted x axis until it falls below that height, where it
 * bursts with a splash. A direct hit goes through AfterDoDamage instead, which splashes around the
 * struck target. Both paths set despawning and hand the object back to the pool after one second.
 */
using UnityEngine;

public class BelviriaFireBall : BelviriaSkill {
	
	protected float speed = 30;
	protected int direction = 0;
	protected float lifeTime = 1;
	protected float lifeElapsed = 0;
	protected bool despawning = false;
	private float distance = 10;
	public ParticleSystem[] particlesEdit;
	private float curDistance;
	
	/// <summary>
	/// Called on each cast of a pooled instance, so it resets every per-flight field before the
	/// projectile starts moving.
	/// </summary>
	public override void Execute(BelviriaUnit unit, BelviriaSkill baseSkill)
	{
		base.Execute(unit, baseSkill);
		
		// Replaces the field default of 30 on every cast.
		speed = 50;
		if(skillMode == SKILL_FRIEND)
			baseSkill.skillData.InitDamage();
		else
			baseSkill.skillData.InitDamage(Level);
		curDamage = baseSkill.skillData.curDamage;
		// Adds the caster's force-mastery bonus as a percentage. For example, a base of 100 with a
		// mastery value of 20 gives 100 + (int)(0.2 * 100) = 120.
		curDamage += (int)(unit.forceMasteryPercentageDamage * 0.01f * curDamage);
		
		Vector3 captPos = unit.transform.position;
		targetY = captPos.y;
		// A positive x scale gives -1 and any other scale gives +1, so the landing point lies on
		// that side of the caster.
		direction = (unit.transform.localScale.x > 0)?-1:1;
		curDistance = distance * direction;
		Vector3 initPos = unit.transform.position;
		initPos.y += 14f;
		initPos.z -= .5f;
		
		Vector3 targetPos = unit.transform.position;
		targetPos.x += curDistance;
		targetPos.y = targetY;
		
		this.transform.position = initPos;
		
		// Tilts the projectile from its start point toward the landing point. With direction +1,
		// dx is 10 and dy is -14, so the angle is about -54.5 degrees.
		float angle = Mathf.Atan2(targetPos.y-initPos.y, targetPos.x-initPos.x) * 180 / Mathf.PI;
		this.transform.eulerAngles = new Vector3(0,0, angle);
		EnableRender();
		despawning = false;
		lifeElapsed = 0;
		direction = (unit.transform.localScale.x > 0)?-1:1;
	}
	
	protected override void Update()
	{
		if(BelviriaGamePlay.gamePaused)
			return;
		
		if(!IconMode)
		{
			if(despawning)
				return;
			// The landing test uses the caster's y captured at cast time, not the ground beneath
			// the projectile.
			if(this.transform.position.y < targetY)
			{
				DisableRender();
				despawning = true;
				gamePool.Despawn(transform, 1f);
				BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_fireHit2, null, this.transform.position.x, this.transform.position.y,true,0,2f,null, 0, false, null,false, 1f, 1f, 12);
				SplashTarget(7, null, this.transform.position.x, this.transform.position.y);
				BelviriaResource.instance.PlayExplosionSound();
			}
			
			
			// Translate works in local space, so the rotation set in Execute makes this a diagonal
			// fall. The move still runs on the frame the projectile lands.
			this.transform.Translate(speed * Time.deltaTime,0,0);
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
		// Splash radius 10 is centered on the struck target. The landing burst uses radius 7 at
		// the projectile's own position.
		SplashTarget(10, currentTriggerTarget, 0, 0);
		despawning = true;
		DisableRender();
		gamePool.Despawn(this.transform, 1);
	}
	
	public override void DoDamage(BelviriaUnit unit)
	{
		// Rolls between 75% and 125% of curDamage and truncates the result. For example, 120 gives
		// a value from 90 up to about 150.
		int damage = (int)Random.Range(curDamage*0.75f, curDamage*1.25f);
		unit.GetDamage(damage, caster, BelviriaUnit.DMG_FIRE, false, 0f, 0f, null, 0);
	}
}
