/*
 * Melee enemy set up at spawn. During an attack it deals damage on each new sprite frame from 2
 * onward, and it drops the base additional attack effect.
 */
using UnityEngine;

public class BelviriaCactus : BelviriaEnemy 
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
		startAttackRange[1] = 4.5f;
		attackRange[1] = 2.8f;
		
		randomMinDelay = 1000;
		randomMaxDelay = 3000;
		
		InitDifficulty();
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	protected override void ManageAttack ()
	{
		base.ManageAttack ();
		
		// Frames 0 and 1 deal no damage; frames 2, 3 and later each hit once as they are reached.
		if(isHitting != sprite.CurrentFrame && sprite.CurrentFrame >= 2)
		{
			isHitting = sprite.CurrentFrame;
			AttackPlayer(1.2f,-1);
		}
	}
	
	protected override void AdditionalAttackEffect ()
	{
		
	}
}
