/*
 * Melee enemy with a stunning special attack. Each StartMoving picks combo 2 with a 15% chance.
 * PrepareAttack casts skill 9 for combo 2 unless it is on cooldown, and otherwise runs the base
 * melee. ExecuteSkill faces the player and runs the base attack animation. ManageSkill deals a hit
 * on each new frame up to 2 while executeSkill is false, and combo 2 hits stun the target for 3.
 */
using UnityEngine;

public class BelviriaSwordGoblin : BelviriaEnemy 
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
		
		SetSkillAttribute(1f,0,-2.3f,4.2f,100,300,15,0.5f,3,2f);
		
		RunSpeed = aiMgr.movementSpeed;
		startAttackRange[1] = 4;
		startAttackRange[2] = 5;
		attackRange[1] = 4.1f;
		attackRange[2] = 4f;
		
		randomMinDelay = 1000;
		randomMaxDelay = 3000;
		
		// Experience and both attack powers are raised before InitDifficulty, so difficulty is
		// applied to the raised values.
		Exp += 10;
		
		attackPowers[1] += 30;
		attackPowers[2] += 30;
		
		InitDifficulty();
	}
	
	protected override bool FrameAttack ()
	{
		return sprite.CurrentFrame == 1; 
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	protected override void AdditionalAttackEffect ()
	{
		base.AdditionalAttackEffect ();
		
		if(attackCombo == 2)
		{
			InflictStun(targetUnit,3);
		}
	}
	
	protected void MegaAttack()
	{
		attackCombo = 2;
		CastSkill(9);	
	}
	
	protected override void ExecuteSkill()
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
		AnimateAttack(dirX);
	}
	
	protected override void ManageSkill ()
	{
		base.ManageSkill ();
		
		// Each of frames 0, 1 and 2 hits once, and only until executeSkill is set.
		if(isHitting != sprite.CurrentFrame && executeSkill == false &&  sprite.CurrentFrame <= 2)
		{
			isHitting = sprite.CurrentFrame;
			AttackPlayer(1.2f,-1);
		}
	}
	
	protected override void AnimateAttack (float dist)
	{
		// The base attack animation runs only for combo 2, so plain melee skips it.
		if(attackCombo == 2)
		{
			base.AnimateAttack (dist);
		}
	}
	
	protected override void StartMoving ()
	{
		base.StartMoving();
		int choice = Random.Range(0,100);
		
		// Range(0,100) yields 0 to 99, so values below 15 (a 15% chance) choose the special
		// attack.
		if(choice < 15)
		{
			attackCombo = 2;
		}
		else
		{
			attackCombo = 1;
		}
	}
	
	protected override void PrepareAttack ()
	{
		if(IsUsingSkill)
		{
			return;
		}
		
		// During cooldown the unit drops back to combo 1 and attacks in melee.
		if(attackCombo == 1 || IsCoolDown)
		{
			attackCombo = 1;
			base.PrepareAttack ();
		}
		else
		{			
			MegaAttack();
		}
	}
}
