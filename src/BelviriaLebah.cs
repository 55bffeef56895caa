/*
 * Ranged enemy that fires a two-shot burst. AttackPlayer is replaced by Shoot, which fires one
 * pooled bullet at once and arms a timer; Update fires the second bullet once 0.3 seconds have
 * passed. Bullets spawn 2.5 below the collision target and fly at -30 times the x scale. They use
 * attack power 1, cut to 60%.
 */
using UnityEngine;

public class BelviriaLebah : BelviriaEnemy 
{
	public BelviriaBullet normalBullet;
	public BelviriaBullet poisonBullet;
	private float bulletElapsed = 0;
	private int curBullet = 0;
	private bool bulletShooted = false;
	private float bulletDelay = 0.3f;
	private int totalBullet = 2;
	
	protected override void Start()
	{
		base.Start();		
		audio = GetComponent<AudioSource>();
	}

	protected override void OnSpawned()
	{
		base.OnSpawned();
		
		RunSpeed = aiMgr.movementSpeed;
		startAttackRange[1] = 16;
		attackRange[1] = 16;
		
		randomMinDelay = 2000;
		randomMaxDelay = 3500;
		
		attackPowers[1] = (int)(attackPowers[1] * 0.6f);
		
		InitDifficulty();
		
		maxHP -= (int)(maxHP * 0.2F);
	}
	
	protected override void Update()
	{
		base.Update();
		
		// The elapsed check stops counting once the delay is reached. bulletShooted is cleared
		// before the second shot, so the burst ends at two.
		if(bulletShooted == true && bulletElapsed < bulletDelay)
		{
			bulletElapsed += Time.deltaTime;
			
			if(bulletElapsed >= bulletDelay)
			{
				bulletShooted = false;
				ShootBullet();
			}
		}
	}
	
	
	private void ShootBullet()
	{
		BelviriaBullet spawnedBullet = gamePool.Spawn(normalBullet.transform).GetComponent<BelviriaBullet>();
		spawnedBullet.transform.localScale = transform.localScale;
		Vector3 pos = colTarget.transform.position;		
		// The bullet spawns 2.5 units below the collision target's position.
		pos.y -= 2.5f;
		pos.z = -9f;
		spawnedBullet.transform.position = pos;
		spawnedBullet.InitBullet(transform.localScale.x * -30F,1f,attackPowers[1],this,targetUnit);
	}
	
	protected void Shoot()
	{		
		ShootBullet();		
		// Calling Shoot again before the delay ends restarts the timer, so only one delayed
		// follow-up is ever pending.
		bulletElapsed = 0f;
		bulletShooted = true;
	}
	
	protected override void AnimateAttack (float dist)
	{
		
	}
	
	protected override void AttackPlayer (float knockbackPower = 0, int attackMode = -1)
	{
		Shoot();
	}
	
	/// <summary>
	/// Sprite frame 1 is reported as the moment the attack fires.
	/// </summary>
	protected override bool FrameAttack ()
	{
		return sprite.CurrentFrame == 1;
	}
}
