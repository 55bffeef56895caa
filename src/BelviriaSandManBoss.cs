/*
 * Boss enemy with three combos, picked at random each time it starts moving. Combo 1 is a ground
 * slam that hits on frame 2. Combo 2 casts the "2" skill animation, fires one sand bullet and
 * stuns on hit. Combo 3 casts a skill that spawns the seismicStrain skill on frame 2 and has a hit
 * window on frames 7–10 in ManageAttack. StartMoving resets isHitting and hittingGround before
 * each new pick.
 */
using System;
using UnityEngine;
using Opencoding.CommandHandlerSystem;
using DarkTonic.MasterAudio;
using PathologicalGames;

public class BelviriaSandManBoss : BelviriaEnemy
{
	public AudioClip beforeAttackSound1;
    public AudioClip beforeAttackSound2;
    public AudioClip beginSound;
    public AudioClip dieSound;
    public AudioClip hitGround;
	
	private bool hittingGround = false;
	
	private BelviriaSkill earthSkill;
	private BelviriaSkill executedSkill;
	
	public BelviriaBullet bullet;
	public AudioClip shootSfx;
	
	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		
		audio = GetComponent<AudioSource>();
	}
	
	protected override void OnSpawned()
	{
		shadowScale = 1.0f;
		
		base.OnSpawned();
		
		SetSkillAttribute(1, 2, -2.3f, 4.2f, 100, 300.0f, 15.0f, 0.50f, 3.0f, 2.0f);
			
		unitMode = BOSS;
		RunSpeed = 4;
		
		attackChance = 85;
		reachTargetAndAttackChance = 90;
		
		startAttackRange[1] = 9.0f;
		startAttackRange[2] = 17.0f;
		startAttackRange[3] = 9.0f;
		
		attackRange[1] = 9.1f;
		attackRange[2] = 3.0f;
		attackRange[3] = 9.1f;
		
		// Powers are scaled by 1.2 and cut to an integer: 25 becomes 30, and 24 becomes 28 because
		// 28.8 is truncated.
		attackPowers[1] = (int) (attackPowers[1] * 1.2f);
		attackPowers[2] = (int) (attackPowers[2] * 1.2f);
		attackPowers[3] = (int) (attackPowers[3] * 1.2f);
		
		maxHP *= 8;
		Exp *= 5;
		
		normal = sprite.Sprite.color;
		
		InitDifficulty();
        InitEarthSkill();
    }
	
	private void InitEarthSkill()
	{
		GameObject earthEffect = Resources.Load("Skill/" + N_Skills.Skill.seismicStrain) as GameObject;
		earthSkill = earthEffect.GetComponent<BelviriaSkill>();
	}
	
	public override void PlayStartSound()
	{
		audio.PlayOneShot(beginSound, 2);
	}
	
	public override void SetState(string newState)
	{
		base.SetState(newState);
		
		hittingGround = false;
	}
	
	protected void Shoot()
	{		
		BelviriaBullet sandBullet = gamePool.Spawn(bullet.transform).GetComponent<BelviriaBullet>();
		sandBullet.transform.localScale = transform.localScale;
		
		// The bullet spawns at the target's position, raised 1 on y with z set to -9. Its speed
		// argument is scale.x * -30.
		Vector3 targetPosition = colTarget.transform.position;
		
		targetPosition.z = -9;
		targetPosition.y += 1;
		
		sandBullet.transform.position = targetPosition;
		
		sandBullet.InitBullet(transform.localScale.x * -30, 1, attackPowers[2], this, targetUnit);
		
		audio.PlayOneShot(shootSfx);
	}
		
	protected override void AttackPlayer(float knockbackPower, int attackMode)
	{
		// For combo 2 the base hit is skipped, so the frame 11–13 calls in ManageAttack deal no
		// direct damage. Damage comes from the bullet instead.
		if (attackCombo != 2)
		{
			base.AttackPlayer(knockbackPower, attackMode);
		}
	}
	
	protected override void ManageAttack()
	{
		// Check Small Attack
		if (attackCombo == 1)
		{
			// Combo 1 hits once on frame 2. Combo 2 reacts once per frame on frames 11–13 and
			// shakes the camera only on frame 12. Combo 3 can hit on each of frames 7–10.
			if (isHitting != sprite.CurrentFrame && sprite.CurrentFrame == 2)
			{
				isHitting = sprite.CurrentFrame;
				
				if (!hittingGround)
				{
					BelviriaGamePlay.instance.ShakeCamera();
				
					hittingGround = true;
				
					audio.PlayOneShot(hitGround);
				}
				
				AttackPlayer(5, -1);
			}
		}
		else if (attackCombo == 2)
		{
			if (isHitting != sprite.CurrentFrame && sprite.CurrentFrame >= 11 && sprite.CurrentFrame <= 13) 
			{
				isHitting = sprite.CurrentFrame;
				
				if (sprite.CurrentFrame == 12 && !hittingGround)
				{
					BelviriaGamePlay.instance.ShakeCamera();
				
					hittingGround = true;
				
					audio.PlayOneShot(hitGround);
				}
				
				AttackPlayer(5, -1);
			}
		}
		else if (attackCombo == 3)
        {
			if (isHitting != sprite.CurrentFrame && sprite.CurrentFrame >= 7 && sprite.CurrentFrame <= 10)
			{
				isHitting = sprite.CurrentFrame;
				
				AttackPlayer(5, -1);
			}
		}
	}
	
	protected override void AdditionalAttackEffect()
	{
		base.AdditionalAttackEffect();
		
		if (attackCombo == 2)
		{
			InflictStun(targetUnit, 3.0f);
		}
	}
	
	protected void MegaAttack()
	{
		attackCombo = 2;
		
		CastSkill(12);
	}
	
	protected void UltimateAttack()
	{
		attackCombo = 3;
		
		CastSkill(5);
	}
	
	protected override void ExecuteSkill()
	{
		base.ExecuteSkill();
		
		hittingGround = false;
		
		// Combo 2 plays SKILL followed by "2", and the other skill combos play plain SKILL.
		string suffix = string.Empty;
		
		if (attackCombo == 2)
		{
			suffix = "2";
		}
		
		// Play the Animation First!
		sprite.Play(SKILL + suffix);
		
		// The boss faces the player: sprite scale x becomes -1 when the player is at or to the
		// right of the boss.
		float dirDist = playerUnit.transform.position.x - transform.position.x;
		
        if (dirDist >= 0)
		{
			sprite.transform.localScale = new Vector3(-1, 1, 1);
		}
		else
		{
			sprite.transform.localScale = new Vector3(1, 1, 1);
		}
		
		// Start Executing the Skill
		if (attackCombo == 2)
		{
			Shoot();
		}
	}
	
	protected override void ManageSkill()
	{
		base.ManageSkill();
		
		if (attackCombo == 3)
		{
			// This runs once when frame 2 is reached. hittingGround limits the seismic strike to
			// one per skill.
			if (isHitting != sprite.CurrentFrame && sprite.CurrentFrame == 2)
			{
				isHitting = sprite.CurrentFrame;
				
				if (!hittingGround)
				{
					BelviriaGamePlay.instance.ShakeCamera();
				
					hittingGround = true;
				
					audio.PlayOneShot(hitGround);
					
		            SeismicStrain();
				}
			}
		}
	}
	
	private void SeismicStrain()
	{
        // Without the prefab, this logs an error and spawns nothing.
        if (earthSkill == null)
        {
            Debug.LogError("Earth Skill Data is Missing !!");
            return;
        }

        executedSkill = gamePool.Spawn(earthSkill.transform).gameObject.GetComponent<BelviriaSkill>();
        executedSkill.SetIconMode(false);
        executedSkill.skillData = BelviriaSkill.GetSkillData(N_Skills.Skill.seismicStrain.ToString());
        executedSkill.Level = 1;
        executedSkill.skillMode = 1;

        executedSkill.Execute(this, executedSkill);
    }
	
	protected override void AnimateAttack(float dist)
	{
	}
	
	protected override void StartMoving()
	{
		base.StartMoving();
		
		hittingGround = false;
		isHitting = -1;
		RandomAttack();
	}
	
	protected override void RandomAttack()
	{
		base.RandomAttack();
		
		// randomValue 0–19 gives combo 2 (20%), 20–54 gives combo 3 (35%) and 55–99 gives combo 1
		// (45%), so 30 picks combo 3. The target's status plays no part.
		int randomValue = UnityEngine.Random.Range(0, 100);
		
		if (randomValue < 20)
		{
			attackCombo = 2;
		}
		else if (randomValue < 55)
		{
			attackCombo = 3;
		}
		else
		{
			attackCombo = 1;
		}
	}
	
	public override void Attack()
	{
		base.Attack();
	}
	
	protected override void PrepareAttack()
	{
		if (IsUsingSkill)
			return;
		
		// During cooldown the boss falls back to combo 1 and the base attack. Combo 2 casts
		// MegaAttack, and any other value casts UltimateAttack.
		if (attackCombo == 1 || IsCoolDown)
		{
			attackCombo = 1;
			
			base.PrepareAttack();
		}
		else if (attackCombo == 2)
		{
			MegaAttack();
		}
		else
		{
			UltimateAttack();
		}
	}
	
	public override void Died()
	{
		base.Died();
		
		// The earth prefab is loaded again in OnSpawned, so clearing it here lets
		// UnloadUnusedAssets see that this script no longer uses it.
		executedSkill = null;
        earthSkill = null;

        Resources.UnloadUnusedAssets();
	}
}
