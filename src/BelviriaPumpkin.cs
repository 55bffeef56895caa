/*
 * Boss enemy that chooses one of three attack combos each time it starts moving and runs each one
 * through the base enemy's attack or skill flow. Combo 1 is a normal attack whose hit fires a
 * missile. Combo 2 casts a skill that fires two bullets and stuns on hit. Combo 3 casts a skill:
 * on frame 2 it shakes the camera and spawns the hurricane skill. The choice depends on the
 * target's abnormal status. OnSpawned scales the stats and loads the hurricane prefab, and Died
 * drops those references and unloads unused assets.
 */
using System;
using UnityEngine;
using Opencoding.CommandHandlerSystem;
using DarkTonic.MasterAudio;
using PathologicalGames;

public class BelviriaPumpkin : BelviriaEnemy
{
	public AudioClip beforeAttackSound1;
    public AudioClip beforeAttackSound2;
    public AudioClip beginSound;
    public AudioClip dieSound;
    public AudioClip hitGround;
	
	private bool hittingGround = false;
	
	private BelviriaSkill lightningSkill;
	private BelviriaSkill executedSkill;
	
	public BelviriaBullet bullet;
	public BelviriaBullet shield;
	public BelviriaBullet normalBullet;
	public BelviriaPumpkinBullet missile;
	public AudioClip shootSfx;
	
	private bool shieldActivated;
    private float shieldElapsed;
    private float shieldDelay = 10.0f;
	private float shieldRadius = 10.0f;
	
	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		
		audio = GetComponent<AudioSource>();
	}
	
	protected override void OnSpawned()
	{
		// Shadow values are set before base.OnSpawned runs.
		shadowYOffset = -0.1f;
		shadowScale = 2.2f;
		
		base.OnSpawned();
		
		SetSkillAttribute(0.60f, 2, -2.3f, 4.2f, 100, 300.0f, 15.0f, 0.50f, 3.0f, 2.0f);
			
		unitMode = BOSS;
		RunSpeed = 5;
		
		attackChance = 100;
		reachTargetAndAttackChance = 100;
		
		// These arrays are filled at indexes 1–3, the same values attackCombo takes here.
		// attackPowers[1] feeds the missile and attackPowers[2] feeds the skill bullets.
		startAttackRange[1] = 15.0f;
		startAttackRange[2] = 17.0f;
		startAttackRange[3] = 10.0f;
		
		attackRange[1] = 9.1f;
		attackRange[2] = 3.0f;
		attackRange[3] = 9.1f;
		
		attackPowers[1] *= 2;
		attackPowers[2] *= 3;
		attackPowers[3] *= 2;
		
		maxHP *= 8;
		Exp *= 5;
		
		normal = sprite.Sprite.color;
		
		InitDifficulty();
        InitLightningSkill();
    }
	
	private void InitLightningSkill()
	{
		// The prefab is loaded again on each spawn, because Died clears lightningSkill.
		GameObject lightningEffect = Resources.Load("Skill/" + N_Skills.Skill.hurricane) as GameObject;
		lightningSkill = lightningEffect.GetComponent<BelviriaSkill>();
	}
	
	public override void PlayStartSound()
	{
		audio.PlayOneShot(beginSound, 2);
	}
	
	public override void SetState(string newState)
	{
		base.SetState(newState);
		
		// Clearing this on every state change lets the ground-hit effect in ManageSkill fire again
		// in the next skill.
		hittingGround = false;
	}
	
	private void LaunchMissile()
	{		
		// The missile spawns at the target collider's position with z set to -9, and its scale
		// copies the boss's facing. The first InitBullet argument is -localScale.x * 30, so a boss
		// with scale x of 1 gives -30.
		BelviriaPumpkinBullet pumpkinMissile = gamePool.Spawn(missile.transform).GetComponent<BelviriaPumpkinBullet>();
		pumpkinMissile.transform.localScale = transform.localScale;
		
		Vector3 targetPosition = colTarget.transform.position;
		targetPosition.z = -9;
		
		pumpkinMissile.transform.position = targetPosition;

		pumpkinMissile.radius = 10.0f;
		
		pumpkinMissile.InitBullet(-transform.localScale.x * 30, 5, attackPowers[1], this, targetUnit);
		pumpkinMissile.damage = attackPowers[1];
		pumpkinMissile.inflictAbnormal = false;
		
		pumpkinMissile.SetState("handMissile");
		pumpkinMissile.ReInit();
		
		audio.PlayOneShot(shootSfx);
	}
	
	protected override void AnimationComplete(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		base.AnimationComplete(animator, clip);
		
		// When the cast clip finishes, the looping cast clip plays until something else replaces
		// it.
		if (animator.CurrentClip.name == CAST)
		{
			sprite.Play("castLoop");
		}
	}
	
	protected void Shoot()
	{		
		float[] yawOffsets = { -45.0f, 45.0f };
		
		for (int i = 0; i < 2; i++)
		{
			// Spawns two bullets with dir 0 and 1, both at the target's position. plusX is -1 when
			// the boss's scale x is positive, so the speed argument becomes -20 or 20.
			BelviriaBullet pumpkinBullet = gamePool.Spawn(bullet.transform).GetComponent<BelviriaBullet>();
		
			pumpkinBullet.transform.localScale = transform.localScale;
			
			Vector3 targetPosition = colTarget.transform.position;
			
			targetPosition.z = -9;
			
			pumpkinBullet.transform.position = targetPosition;
			
			pumpkinBullet.dir = i;
			
			float plusX = transform.localScale.x > 0 ? -1 : 1;
			
			pumpkinBullet.radius = 40.0f;
			pumpkinBullet.InitBullet(plusX * 20, 5, attackPowers[2], this, targetUnit);
            pumpkinBullet.damage = attackPowers[2];
			pumpkinBullet.inflictAbnormal = true;
			
			pumpkinBullet.ReInit();
		}
		
		audio.PlayOneShot(shootSfx);
	}
		
	protected override void SetCastAnimation()
	{
		base.SetCastAnimation();
		
		sprite.Play(CAST);
	}
	
	protected void ShootNormal()
	{		
		float[] yawOffsets = { -20.0f, 20.0f};
		
		for (int i = 0; i < 2; i++)
		{
			BelviriaBullet pumpkinBullet = gamePool.Spawn(normalBullet.transform).GetComponent<BelviriaBullet>();
		
			pumpkinBullet.transform.localScale = transform.localScale;
			
			Vector3 targetPosition = colTarget.transform.position;
			
			targetPosition.z = -9;
			
			pumpkinBullet.transform.position = targetPosition;
			
			pumpkinBullet.dir = i;
			
			float plusX = transform.localScale.x > 0 ? -1 : 1;
			
			pumpkinBullet.radius = 10.0f;
			pumpkinBullet.InitBullet(plusX * 30, 5, attackPowers[1], this, targetUnit);
            pumpkinBullet.damage = attackPowers[1];
			pumpkinBullet.inflictAbnormal = false;
			
			pumpkinBullet.ReInit();
		}
		
		audio.PlayOneShot(shootSfx);
	}
	
	protected override void Update()
	{
		base.Update();
		
		// The shield stays on for shieldDelay (10 s) after ActivateShield, then switches off.
		if (shieldActivated && shieldElapsed < shieldDelay)
        {
            shieldElapsed += Time.deltaTime;
            if (shieldElapsed >= shieldDelay)
            {
                shieldActivated = false;
            }
        }
	}
	
	protected override void AttackPlayer(float knockbackPower, int attackMode)
	{
		// Only combo 1 acts through this hook, and it spawns a missile instead of calling the base
		// hit. Other combos do nothing here.
		if (attackCombo == 1)
		{
			LaunchMissile();
		}
	}
	
	protected override void AdditionalAttackEffect()
	{
		base.AdditionalAttackEffect();
		
		if (attackCombo == 2)
		{
			// Bullets from combo 2 stun the target for 3 seconds.
			InflictStun(targetUnit, 3.0f);
		}
	}
	
	protected void MegaAttack()
	{
		// The combo is set before CastSkill so that ExecuteSkill and ManageSkill can tell which
		// attack is running.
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
		
		// Play the Animation First!
		sprite.Play(SKILL);
		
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
		
		if (attackCombo == 4)
		{
			ActivateShield();
		}
		else if (attackCombo == 2)
		{
			Shoot();
		}
	}
	
	private void ActivateShield()
    {
        shieldElapsed = 0;
        shieldActivated = true;
    }
	
	protected override void ManageSkill()
	{
		base.ManageSkill();
		
		if (attackCombo == 3)
		{
			// isHitting stores the last frame handled, so this block runs once when frame 2 is
			// reached. hittingGround then limits the storm to one per skill.
			if (isHitting != sprite.CurrentFrame && sprite.CurrentFrame == 2)
			{
				isHitting = sprite.CurrentFrame;
				
				if (!hittingGround)
				{
					BelviriaGamePlay.instance.ShakeCamera();
				
					hittingGround = true;
				
					audio.PlayOneShot(hitGround);
					
		            LightningStorm();
				}
			}
		}
	}
	
	protected override bool FrameAttack()
	{
		return sprite.CurrentFrame == 1;
	}
	
	private void LightningStorm()
	{
        // Without the prefab, this logs an error and spawns nothing.
        if (lightningSkill == null)
        {
            Debug.LogError("Lightning Skill Data is Missing !!");
            return;
        }

        // Spawns the skill from the game pool, sets it up at level 1 in mode 1 with the hurricane
        // data, and executes it with the boss as caster.
        executedSkill = gamePool.Spawn(lightningSkill.transform).gameObject.GetComponent<BelviriaSkill>();
        executedSkill.SetIconMode(false);
        executedSkill.skillData = BelviriaSkill.GetSkillData(N_Skills.Skill.hurricane.ToString());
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
		
		RandomAttack();
	}
	
	protected override void RandomAttack()
	{
		base.RandomAttack();
		
		hittingGround = false;
		isHitting = -1;
		
		// randomValue is 0–99. A frozen target gives combo 3. A stunned target gives combo 2 below
		// 60, combo 1 for 60–79 and combo 3 from 80 up. Any other case gives combo 2 below 50,
		// combo 3 for 50–59 and combo 1 otherwise, so 55 with no status gives combo 3. The frozen
		// and stunned branches return before the log line.
		int randomValue = UnityEngine.Random.Range(0, 100);
		
		if (targetUnit.abnormalStatus != null)
		{
			if (targetUnit.abnormalStatus.aType == BelviriaAbnormal.FREEZE)
			{
				attackCombo = 3;
				return;
			}
			else if (targetUnit.abnormalStatus.aType == BelviriaAbnormal.STUNNED)
			{
				if (randomValue < 60)
				{
					attackCombo = 2;
				}
				else if (randomValue < 80)
				{
					attackCombo = 1;
				}
				else
				{
					attackCombo = 3;
				}
				return;
			}
			else
			{
				if (randomValue < 50)
				{
					attackCombo = 2;
				}
				else if (randomValue < 60)
				{
					attackCombo = 3;
				}
				else
				{
					attackCombo = 1;
				}
			}
		}
		else
		{
			if (randomValue < 50)
			{
				attackCombo = 2;
			}
			else if (randomValue < 60)
			{
				attackCombo = 3;
			}
			else
			{
				attackCombo = 1;
			}
		}
		
		Debug.Log("Attack Mode : " + attackCombo);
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
		
		// After these references are cleared, this script no longer holds the hurricane prefab
		// when UnloadUnusedAssets runs.
		executedSkill = null;
        lightningSkill = null;

        Resources.UnloadUnusedAssets();
	}
}
