/*
 * Melee enemy at speed 3. The base attack animation is skipped, and FrameAttack reports sprite
 * frame 1 as its hit timing.
 */
using UnityEngine;

public class BelviriaClubGoblin : BelviriaEnemy 
{	
	protected override void Start()
	{
		base.Start();		
		audio = GetComponent<AudioSource>();
	}

	protected override void OnSpawned()
	{
		shadowYOffset = -0.3f;
		
		base.OnSpawned();
		
		RunSpeed = 3;
		startAttackRange[1] = 3.5f;
		attackRange[1] = 3.6f;
		
		randomMinDelay = 1000;
		randomMaxDelay = 3000;
		
		InitDifficulty();
	}
	
	protected override void AnimateAttack (float dist)
	{
		
	}
	
	protected override bool FrameAttack ()
	{
		return sprite.CurrentFrame == 1; 
	}
	
}
