/*
 * Boss enemy. At spawn it marks itself as BOSS, widens its ranges, scales its three attack powers
 * by 1.2, and multiplies HP by 7 and experience by 5 before difficulty is applied. While attacking
 * it deals hits on sprite frames 0 and 1, and it plays a pre-attack clip chosen by the current
 * combo number.
 */
using UnityEngine;

public class BelviriaAyamBoss : BelviriaEnemy 
{
	public AudioClip beforeAttackSound1;
	public AudioClip beforeAttackSound2;
	public AudioClip beginSound;
	public AudioClip dieSound;
	public AudioClip hitGround;
	
	private bool hittingGround = false;
	
	protected override void Start()
	{
		base.Start();		
		audio = GetComponent<AudioSource>();
	}
		
	protected override void OnSpawned()
	{
		// Assigned before base.OnSpawned, so the base spawn setup already sees a shadow scale of
		// 1.
		shadowScale = 1f;
		
		base.OnSpawned();
		
		unitMode = BOSS;
		
		randomMinDelay = 2000;
		randomMaxDelay = 3000;
		RunSpeed = 2;
		attackChance = 85;
		reachTargetAndAttackChance = 85;
		
		startAttackRange[1] = 5f;
		attackRange[1] = 3;
		attackRange[2] = 3;
		attackRange[3] = 3;
		
		// The cast truncates: a power of 25 becomes 30, and 11 becomes (int)13.2 = 13.
		attackPowers[1] = (int)(attackPowers[1] * 1.2F);
		attackPowers[2] = (int)(attackPowers[2] * 1.2F);
		attackPowers[3] = (int)(attackPowers[3] * 1.2F);
		
		maxHP *= 7;
		Exp *= 5;

		InitDifficulty();
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	public override void PlayStartSound()
	{
		audio.PlayOneShot(beginSound,2f);
	}
	
	public override void SetState (string newState)
	{
		base.SetState(newState);
		
		hittingGround = false;
	}
	
	protected override void ManageAttack ()
	{
		base.ManageAttack ();
		
		// isHitting holds the last frame that dealt damage, so frames 0 and 1 each hit once, not
		// on every call while the frame lasts.
		if(isHitting != sprite.CurrentFrame)
		{
			if(sprite.CurrentFrame == 0 || sprite.CurrentFrame == 1)
			{
				isHitting = sprite.CurrentFrame;
				AttackPlayer(1.2f,-1);
			}
		}
	}
	
	public override void Attack()
	{
		base.Attack();
		
		// Combos other than 1 and 2 play no pre-attack clip.
		if(attackCombo == 1)
		{
			audio.PlayOneShot(beforeAttackSound1);
		}
		else if(attackCombo == 2)
		{
			audio.PlayOneShot(beforeAttackSound2);
		}
	}
}
