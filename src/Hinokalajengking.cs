/*
 * Enemy that mostly melees but sometimes shoots. StartMoving picks combo 2 with a 10% chance, and
 * PrepareAttack turns combo 2 into the projectile skill unless it is on cooldown. ExecuteSkill
 * faces the sprite toward the player and fires one pooled bullet at -30 times the x scale, using
 * attack power 2 cut to 60%. The base attack animation is skipped, and melee hits land on frames 2
 * and 3.
 */
using UnityEngine;

public class Hinokalajengking : BelviriaEnemy 
{
	public BelviriaBullet bullet;
	public AudioClip shootSfx;

	protected override void Start()
	{
		base.Start();		
		audio = GetComponent<AudioSource>();
	}

	protected override void OnSpawned()
	{
		base.OnSpawned();
		
		SetSkillAttribute(1f,1,-2.3f,4.2f,100,300,15,0.5f,3,1f);
		
		RunSpeed = 2;
		startAttackRange[1] = 4;				
		// The shot can begin from 12 away, while melee starts at 4.
		startAttackRange[2] = 12;				
		attackRange[1] = 4.1f;			
		attackRange[2] = 3;			
		attackRange[3] = 3;
		
		// The cast truncates: 50 becomes 30, and 17 becomes (int)10.2 = 10.
		attackPowers[2] = (int)(attackPowers[2] * 0.6f);
		
		randomMinDelay = 1000;
		randomMaxDelay = 3000;
		
		InitDifficulty();
	}
	
	protected override void StartMoving()
	{
		base.StartMoving();
		int choice = Random.Range(0,100);
		
		// Range(0,100) returns 0 to 99, so values below 10 give a 10% chance of shooting.
		if(choice < 10)
		{
			attackCombo = 2;
		}
		else
		{
			attackCombo = 1;
		}
	}
	
	protected override void AnimateAttack (float dist)
	{
		
	}
	
	protected void Shoot()
	{
		BelviriaBullet spawnedBullet = gamePool.Spawn(bullet.transform).GetComponent<BelviriaBullet>();
		spawnedBullet.transform.localScale = transform.localScale;
		Vector3 pos = colTarget.transform.position;
		pos.z = -9f;
		spawnedBullet.transform.position = pos;
		
		// With x scale 1 the bullet moves at -30; with -1 it moves at +30.
		spawnedBullet.InitBullet(transform.localScale.x * -30F,1f,attackPowers[2],this,targetUnit);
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
		
		// While on cooldown the combo returns to 1 and the unit melees instead of shooting.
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
		return sprite.CurrentFrame == 2 || sprite.CurrentFrame == 3;	
	}
}
