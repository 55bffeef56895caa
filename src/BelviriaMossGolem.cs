/*
 * A heavy melee boss whose hits are tied to windows of animation frames. StartMoving rolls combo 1
 * or 2. Outside cooldown, combo 2 casts skill 9, and ManageSkill hits on frames 11 to 13.
 * ManageAttack, which skips the base logic, covers the frame windows for combos 1, 2 and 3. A
 * ground slam frame shakes the camera and plays hitGround once per state, and combo 2 hits stun
 * the target.
 */
using UnityEngine;

public class BelviriaMossGolem : BelviriaEnemy {
	public AudioClip beforeAttackSound1;
	public AudioClip beforeAttackSound2;
	public AudioClip beginSound;
	public AudioClip dieSound;
	public AudioClip hitGround;
	/// <summary>
	/// Set on the first slam frame and cleared by every SetState, which limits shake and sound to
	/// once per state.
	/// </summary>
	bool hittingGround;

	protected override void Start () {
		base.Start ();
		audio = GetComponent<AudioSource>();
	}

	protected override void OnSpawned()
	{
		shadowScale = 1.5f;
		base.OnSpawned ();

		SetSkillAttribute(1f, 0, -2.3f, 4.2f, 100, 300, 15f, 0.5f, 3f ,2f);

		unitMode = BOSS;
		RunSpeed = 3;
		attackChance = 85;
		reachTargetAndAttackChance = 90;
		startAttackRange[1] = 9;
		startAttackRange[2] = 10;
		startAttackRange[3] = 9;
		attackRange[1] = 9;
		attackRange[2] = 11;
		attackRange[3] = 9;
		// These integer multiplies do not truncate; a power of 12 becomes 24.
		attackPowers[1] *= 2;
		attackPowers[2] *= 3;
		attackPowers[3] *= 2;
		maxHP *= 9;
		Exp *= 5;
		InitDifficulty();
	}
		
	public override void PlayStartSound ()
	{
		audio.PlayOneShot(beginSound,2);
	}

	public override void SetState (string newState)
	{
		base.SetState (newState);
		hittingGround = false;
	}

	protected override void ManageAttack ()
	{
		// isHitting makes each frame in a window strike at most once.
		if (attackCombo == 1)
		{
			if (isHitting != sprite.CurrentFrame)
			{
				// Combo 1 hits on frames 8 to 10, with the slam effect on frame 9.
				if (sprite.CurrentFrame >= 8 && sprite.CurrentFrame <= 10)
				{
					isHitting = sprite.CurrentFrame;
					if (sprite.CurrentFrame == 9 && !hittingGround)
					{
						BelviriaGamePlay.instance.ShakeCamera();
						hittingGround = true;
						audio.PlayOneShot(hitGround);
					}
					AttackPlayer(5f);
				}
			}
		} else if  (attackCombo == 2) {
			if (isHitting != sprite.CurrentFrame)
			{
				// Combo 2 hits on frames 11 to 13, with the slam on frame 12.
				if (sprite.CurrentFrame >= 11 && sprite.CurrentFrame <= 13)
				{
					isHitting = sprite.CurrentFrame;
					if (sprite.CurrentFrame == 12 && !hittingGround)
					{
						BelviriaGamePlay.instance.ShakeCamera();
						hittingGround = true;
						audio.PlayOneShot(hitGround);
					}
					AttackPlayer(5f);
				}
			}
		} else if  (attackCombo == 3) {
			if (isHitting != sprite.CurrentFrame)
			{
				// Combo 3 hits on frames 7 to 10 and has no slam effect.
				if (sprite.CurrentFrame >= 7 && sprite.CurrentFrame <= 10)
				{
					isHitting = sprite.CurrentFrame;
					AttackPlayer(5f);
				}
			}
		}
	}

	protected override void AdditionalAttackEffect ()
	{
		base.AdditionalAttackEffect ();
		if (attackCombo == 2)
			InflictStun(targetUnit, 3);
	}


	protected void MegaAttack()
	{
		attackCombo = 2;
		CastSkill(9);
	}

	protected override void ExecuteSkill ()
	{
		base.ExecuteSkill();
		sprite.Play(SKILL);
		float sumbuX = playerUnit.transform.position.x - transform.position.x;
		if (sumbuX >= 0)
		{
			sprite.transform.localScale = new Vector3(-1f, 1f, 1f);
		} else {
			sprite.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		
		// Plays a warning sound when the skill starts, before the hits land.
		audio.PlayOneShot(beforeAttackSound1);
	}
	
	protected override void ManageSkill ()
	{
		base.ManageSkill ();
		if (isHitting != sprite.CurrentFrame)
		{
			if (sprite.CurrentFrame >= 11 && sprite.CurrentFrame <= 13)
			{
				isHitting = sprite.CurrentFrame;
				if (sprite.CurrentFrame == 12 && !hittingGround)
				{
					BelviriaGamePlay.instance.ShakeCamera();
					hittingGround = true;
					audio.PlayOneShot(hitGround);
				}
				AttackPlayer(5f);
			}
		}
	}

	protected override void AnimateAttack (float dist)
	{
	}

	protected override void StartMoving ()
	{
		base.StartMoving ();
		// Rolls combo 1 or 2 directly, since the upper bound is excluded, without calling
		// RandomAttack.
		attackCombo = Random.Range(1,3);
	}

	public override void Attack ()
	{
		base.Attack ();
	}

	protected override void PrepareAttack ()
	{
		if (IsUsingSkill)
			return;
		
		// Cooldown turns a rolled combo 2 into the normal attack, so no stun is applied.
		if (attackCombo == 1 || IsCoolDown) {
			attackCombo = 1;
			base.PrepareAttack();
		} else {
			MegaAttack ();
		}
	}

	public override void Died ()
	{
		base.Died();
	}
}
