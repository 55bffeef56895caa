/*
 * Enemy that mixes melee and shooting. Each StartMoving randomly picks combo 1 or 2. PrepareAttack
 * uses the base melee for combo 1, or whenever the skill is cooling down; otherwise it casts the
 * projectile skill. ExecuteSkill then faces the sprite toward the player and fires one pooled
 * bullet from the collision target, using attack power 2.
 */
using UnityEngine;

public class BelviriaHantu : BelviriaEnemy 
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
		RunSpeed = 4;
		attackChance = 85;
		reachTargetAndAttackChance = 95;
		
		startAttackRange[1] = 5f;
		startAttackRange[2] = 16f;
		
		attackRange[1] = 3;
		attackRange[2] = 3;
		attackRange[3] = 3;

		InitDifficulty();
	}
	
	protected override void StartMoving()
	{
		base.StartMoving();
		// With int arguments Random.Range excludes its upper bound, so the result is only ever 1
		// or 2, each equally likely.
		attackCombo = Random.Range(1,3); // 1 normal attack 2 shoot
	}
	
	protected void Shoot()
	{
		BelviriaBullet spawnedBullet = gamePool.Spawn(bullet.transform).GetComponent<BelviriaBullet>();
		spawnedBullet.transform.localScale = transform.localScale;
		Vector3 pos = colTarget.transform.position;
		pos.z = -9f;
		spawnedBullet.transform.position = pos;
		
		// The speed is -10 times the x scale, a third of the speed of the arrow shooters in these
		// files.
		spawnedBullet.InitBullet(transform.localScale.x * -10F,3f,attackPowers[2],this,targetUnit);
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
		// If the player is at or to the right of the unit (dirX >= 0), the sprite's x scale
		// becomes -1; otherwise it becomes 1.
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
		// Returns early while a skill is running, so no new attack starts over it.
		if(IsUsingSkill)
		{
			return;
		}
		
		// During cooldown the combo is forced back to 1, so the unit melees instead of waiting to
		// shoot.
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
