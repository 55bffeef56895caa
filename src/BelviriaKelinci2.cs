/*
 * Melee enemy with a dash skill. Each StartMoving chooses combo 2 with a 10% chance, otherwise
 * combo 1. PrepareAttack runs the base melee for combo 1 or during cooldown, and otherwise casts
 * DASH. ExecuteSkill faces the sprite toward the player and records the dash start and end x.
 * ManageSkill then slides the unit between them over skillDuration, trying to hit the player on
 * each call, and at the end snaps to the target, sets executeSkill and returns to idle.
 */
using UnityEngine;

public class BelviriaKelinci2 : BelviriaEnemy 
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
	
	private float startXDash;
	
	private float targetXDash;
		
	protected override void OnSpawned()
	{
		shadowYOffset = -0.1f;
		
		base.OnSpawned();
		// The skill attributes are set right after the base spawn setup and before the stat
		// changes below.
		SetSkillAttribute(1f,0,-2.3f,4.2f,100,300f,15,0.5f,3f,1f);
		
		RunSpeed = 4;
		startAttackRange[1] = 4.5f;
		attackRange[1] = 2.8f;
		
		randomMinDelay = 1000;
		randomMaxDelay = 3000;
		
		attackPowers[1] -= 30;
		attackPowers[2] -= 30;
		
		// Colour channels still at 1 take the sprite's current colour, and any other value already
		// set is kept. The alpha of normal is then forced to 1.
		normal = sprite.Sprite.color;
		
		if(red == 1)
		{
			red = normal.r;
		}
		
		if(green == 1)
		{
			green = normal.g;
		}
		
		if(blue == 1)
		{
			blue = normal.b;
		}
		
		normal.a = 1;
		
		InitDifficulty();
		
		// Applied after InitDifficulty, so 300 adjusted HP loses (int)60 = 60.
		maxHP -= (int)(maxHP * 0.2f);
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
		
		// isHitting holds the last frame that dealt damage, so frames 0 and 1 each hit once rather
		// than on every call.
		if(isHitting != sprite.CurrentFrame)
		{
			if(sprite.CurrentFrame == 0 || sprite.CurrentFrame == 1)
			{
				isHitting = sprite.CurrentFrame;
				AttackPlayer(1.2f,-1);
			}
		}
	}
	
	protected void StartDash()
	{
		attackCombo = 2;
		CastSkill(DASH);	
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
		// The dash runs opposite the x scale: starting at x 10 with scale 1 and a skillRange of 4,
		// for example, the target is 6.
		targetXDash = transform.position.x + -transform.localScale.x * skillRange;		
		startXDash = transform.position.x;
	}
	
	protected override void ManageSkill ()
	{
		base.ManageSkill ();
		
		if(skillElapsed < skillDuration)
		{
			// During the dash AttackPlayer is called on every step, not on chosen frames.
			AttackPlayer(1.2f, -1);
			skillElapsed += Time.deltaTime;
			Vector3 pos = transform.position;
			// Linear movement: at elapsed/duration 0.5, going from 10 to 6 places the unit at 8.
			pos.x = startXDash + (targetXDash - startXDash) * (skillElapsed / skillDuration);
			// When the frame time overshoots, the fraction passes 1, so x is set exactly to the
			// target instead of going beyond it.
			if(skillElapsed >= skillDuration)
			{
				pos.x = targetXDash;
				executeSkill = true;
				sprite.Play(IDLE);
			}
			
			transform.position = pos;		
		}
		
	}
	
	protected override void StartMoving ()
	{
		base.StartMoving();
		// Range(0,100) gives 0 to 99, so values below 10 give a 10% chance of a dash.
		int choice = Random.Range(0,100);
		
		if(choice < 10)
		{
			attackCombo = 2;
		}
		else
		{
			attackCombo = 1;
		}
	}
	
	protected override void AdditionalAttackEffect ()
	{
		base.AdditionalAttackEffect ();		
	}
	
	public override void Attack ()
	{
		base.Attack ();
	}
	
	protected override void PrepareAttack ()
	{
		if(IsUsingSkill)
		{
			return;
		}
		
		if(attackCombo == 1 || IsCoolDown)
		{
			attackCombo = 1;
			base.PrepareAttack ();
		}
		else
		{			
			StartDash();		
		}
	}
}
