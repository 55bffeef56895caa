/*
 * Sets up a melee enemy when it spawns. After the base spawn setup it overrides its speed, its
 * range for attack 1, its defense and its delay window, then applies difficulty.
 */
using UnityEngine;

public class BelviriaAyam : BelviriaEnemy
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
		startAttackRange[1] = 3;
		attackRange[1] = 2.8f;
		defensePower = 0;
		
		randomMinDelay = 1000;
		randomMaxDelay = 3000;
		
		// InitDifficulty is called last, so it works on the values assigned above.
		InitDifficulty();
	}
}
