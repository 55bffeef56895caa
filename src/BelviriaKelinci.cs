/*
 * Melee enemy that takes its speed from aiMgr, gets close range values, and has attack power 1
 * raised by 10 before difficulty is applied.
 */
using UnityEngine;

public class BelviriaKelinci : BelviriaEnemy 
{	
	protected override void Start()
	{
		base.Start();		
		audio = GetComponent<AudioSource>();
	}
	
	protected override void OnSpawned()
	{
		shadowYOffset = -0.1f;
		
		base.OnSpawned();
		
		RunSpeed = aiMgr.movementSpeed;
		startAttackRange[1] = 4.5f;
		attackRange[1] = 2.8f;
		
		randomMinDelay = 1000;
		randomMaxDelay = 3000;
		
		attackPowers[1] += 10;
		
		InitDifficulty();
	}
}
