/*
 * Melee enemy with long start (7) and reach (8.2) ranges for attacks 1 and 2. Its attack animation
 * override is empty, and it reports hits on sprite frames 3 and 4.
 */
using UnityEngine;

public class BelviriaKadal : BelviriaEnemy	
{
	protected override void Start()
	{
		base.Start();		
		audio = GetComponent<AudioSource>();
	}

	protected override void OnSpawned()
	{
		base.OnSpawned();
		
		RunSpeed = aiMgr.movementSpeed;
		startAttackRange[1] = 7;
		startAttackRange[2] = 7;
		attackRange[1] = 8.2f;
		attackRange[2] = 8.2f;
		
		randomMinDelay = 1000;
		randomMaxDelay = 3000;
		
		InitDifficulty();
	}
	
	protected override void AnimateAttack (float dist)
	{
		
	}
		
	protected override bool FrameAttack ()
	{
		return sprite.CurrentFrame == 3 || sprite.CurrentFrame == 4; 
	}
}
