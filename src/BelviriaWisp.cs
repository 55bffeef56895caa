/*
 * Ranged enemy that always starts out meaning to shoot. StartMoving sets combo 2 every time, so
 * PrepareAttack casts the projectile skill unless it is on cooldown, when it falls back to melee
 * with combo 1. Each shot spawns two pooled bullets at the collision target, one with dir 0 and
 * one with dir 1, radius 10, moving at 30 along the facing. Both use attack power 1 cut to 60%,
 * and HP is cut by 20% after difficulty.
 */
using UnityEngine;

public class BelviriaWisp : BelviriaEnemy 
{
	public BelviriaBullet bullet;
	public AudioClip shootSfx;
	
	protected override void Start()
	{
		base.Start();		
		audio = GetComponent<AudioSource>();
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	protected override void OnSpawned()
	{
		base.OnSpawned();
		
		SetSkillAttribute(1f,0,-2.3f,4.2f,100,300,15,0.5f,3,1f);
		
		randomMinDelay = 2000;
		randomMaxDelay = 3000;
		RunSpeed = 2;
		attackChance = 85;
		reachTargetAndAttackChance = 95;
		
		// Attack 1 can begin from as far as 15, but its reach is only 3.
		startAttackRange[1] = 15f;
		startAttackRange[2] = 16f;
		
		attackRange[1] = 3;
		attackRange[2] = 3;
		attackRange[3] = 3;

		attackPowers[1] = (int)(attackPowers[1] * 0.6f);
		attackPowers[2] = (int)(attackPowers[2] * 0.6f);
		
		InitDifficulty();
		
		maxHP -= (int)(maxHP * 0.2F);
	}
	
	protected override void StartMoving()
	{
		base.StartMoving();
		// Combo 2 on every move makes shooting the default choice; only a cooldown leads to melee.
		attackCombo = 2;
	}
	
	protected void Shoot()
	{
		float [] range = new float[] {-20f,20f};
				
		// Each pass makes one bullet, and the loop index becomes its dir value, 0 or 1.
		for(int i = 0; i < 2; i++)
		{
			BelviriaBullet spawnedBullet = gamePool.Spawn(bullet.transform).GetComponent<BelviriaBullet>();
			spawnedBullet.transform.localScale = transform.localScale;
			
			Vector3 pos = colTarget.transform.position;
			pos.z = -9f;
			spawnedBullet.transform.position = pos;
			spawnedBullet.dir = i;
			
			// A positive x scale gives -1 and any other gives 1, so the speed is -30 or 30.
			float dir = transform.localScale.x > 0 ? -1 : 1;
			
			spawnedBullet.radius = 10F;
			
			spawnedBullet.InitBullet(dir * 30F,5f,attackPowers[1],this,targetUnit);
			// Damage and the abnormal flag are assigned after InitBullet, and ReInit runs last.
			spawnedBullet.damage = attackPowers[1];
			spawnedBullet.inflictAbnormal = false;
			
			spawnedBullet.ReInit();
		}
		
		// One sound is played per volley, not one per bullet.
		audio.PlayOneShot(shootSfx);
	}
	
	protected void StartShoot()
	{
		attackCombo = 2;
		CastSkill(SHOOT_PROJECTILE);
	}
	
	protected override void ExecuteSkill ()
	{
		base.ExecuteSkill ();
		sprite.Play(SKILL);
		float dirX = playerUnit.transform.position.x - transform.position.x;
		if(dirX >= 0)
		{
			sprite.transform.localScale = new Vector3(-1,1,1);
		}
		else
		{
			sprite.transform.localScale = new Vector3(1,1,1);
		}	
		Shoot();
	}
	
	protected override void PrepareAttack ()
	{
		if(IsUsingSkill)
		{
			return;
		}
		
		// During cooldown the combo is reset to 1 and the base melee runs.
		if(attackCombo == 1 || IsCoolDown)
		{
			attackCombo = 1;
			base.PrepareAttack ();
		}
		else
		{			
			StartShoot();
		}
	}
	
	protected override bool FrameAttack ()
	{
		return sprite.CurrentFrame == 1;	
	}
}
