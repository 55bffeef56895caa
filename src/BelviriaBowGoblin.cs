/*
 * Ranged enemy. It replaces AttackPlayer, so each hit becomes an arrow fired from the collision
 * target, on sprite frame 1. Arrow power drops to 60% and HP to 75%, and the HP cut is taken after
 * difficulty.
 */
using UnityEngine;

public class BelviriaBowGoblin : BelviriaEnemy 
{
	public BelviriaBullet arrow;
	public AudioClip shootSfx;

	protected override void Start()
	{
		base.Start();		
		audio = GetComponent<AudioSource>();
	}

	protected override void OnSpawned()
	{
		shadowYOffset = -0.3f;
		
		base.OnSpawned();
		
		RunSpeed = aiMgr.movementSpeed;
		startAttackRange[1] = 16;
		attackRange[1] = 16;
		
		attackPowers[1] = (int)(attackPowers[1] * 0.6f);
		
		randomMinDelay = 2500;
		randomMaxDelay = 4000;
		
		InitDifficulty();
		
		maxHP -= (int)(maxHP * 0.25F);
	}
	
	protected void Shoot()
	{
		BelviriaBullet spawnedArrow = gamePool.Spawn(arrow.transform).GetComponent<BelviriaBullet>();
		spawnedArrow.transform.localScale = transform.localScale;
		Vector3 pos = colTarget.transform.position;
		pos.z = -9f;
		spawnedArrow.transform.position = pos;
		
		// The speed is -30 times the x scale: a unit scaled 1 fires toward negative x, and one
		// scaled -1 fires toward positive x.
		spawnedArrow.InitBullet(transform.localScale.x * -30F,1f,attackPowers[1],this,targetUnit);
		audio.PlayOneShot(shootSfx);
	}
	
	/// <summary>
	/// This empty override keeps the base attack animation from running for this unit.
	/// </summary>
	protected override void AnimateAttack (float dist)
	{
		
	}
	
	protected override void AttackPlayer (float knockbackPower = 0, int attackMode = -1)
	{
		Shoot();
	}
	
	protected override bool FrameAttack ()
	{
		return sprite.CurrentFrame == 1;
	}
	
}
