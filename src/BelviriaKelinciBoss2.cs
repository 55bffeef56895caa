/*
 * A boss enemy that, each time it starts moving, chooses between a melee attack and a dash skill.
 * RandomAttack sets attackCombo to 1 about 40 percent of the time and to 2 otherwise.
 * PrepareAttack then uses the base melee attack for combo 1 or during cooldown, and casts DASH
 * otherwise. ExecuteSkill fixes the dash start and end points, ManageSkill moves the boss between
 * them frame by frame while attacking, and AdditionalAttackEffect freezes the target on combo 2
 * hits.
 */
using UnityEngine;

public class BelviriaKelinciBoss2 : BelviriaEnemy {
	public AudioClip beforeAttackSound1;
	public AudioClip beforeAttackSound2;
	public AudioClip beginSound;
	public AudioClip dieSound;
	public AudioClip hitGround;
	bool hittingGround;
	float startXDash, targetXDash;
	public AudioClip hitSound;

	protected override void Start () {
		base.Start ();
		audio = GetComponent<AudioSource>();
	}

	protected override void OnSpawned()
	{
		shadowYOffset = -0.1f;
		shadowScale = 1f;
		base.OnSpawned ();

		SetSkillAttribute(1f, 0, -2.3f, 4.2f, 100, 300, 22f, 0.5f, 3f ,1f);

		unitMode = BOSS;

		randomMinDelay = 2000;
		randomMaxDelay = 3500;
		RunSpeed = 2;
		attackChance = 85;
		reachTargetAndAttackChance = 90;
		startAttackRange[1] = 5;
		startAttackRange[2] = 10;
		attackRange[1] = 3;
		attackRange[2] = 3;
		attackRange[3] = 3;
		// The cast truncates toward zero: a power of 11 becomes 13.2 and is stored as 13.
		attackPowers[1] = (int) (attackPowers[1] * 1.2f);
		attackPowers[2] = (int) (attackPowers[2] * 1.2f);
		attackPowers[3] = (int) (attackPowers[3] * 1.2f);
		maxHP *= 8;
		Exp *= 5;
		InitDifficulty();
		normal = sprite.Sprite.color;
	}

	protected override void Update ()
	{
		base.Update ();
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
		base.ManageAttack();

		// isHitting holds the last frame that dealt damage, so frames 0 and 1 each strike once
		// rather than on every Update while that frame is showing.
		if (isHitting != sprite.CurrentFrame)
		{
			if (sprite.CurrentFrame == 0 || sprite.CurrentFrame == 1)
			{
				isHitting = sprite.CurrentFrame;
				AttackPlayer(1.2f);
			}
		}
	}

	protected void StartDash()
	{
		attackCombo = 2;
		CastSkill(DASH);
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

		// The dash runs opposite the sign of the root transform's x scale, not the flipped
		// sprite's scale: from x=10 with root scale 1 and a skillRange of 22, it ends at x=-12.
		targetXDash = transform.position.x + (-transform.localScale.x) * skillRange;
		startXDash = transform.position.x;
	}

	protected override void ManageSkill ()
	{
		base.ManageSkill ();
		if (skillElapsed < skillDuration)
		{
			AttackPlayer(0f, 2);
			skillElapsed += Time.deltaTime;
			Vector3 pos = transform.position;
			// Linear interpolation on elapsed time: halfway through skillDuration, the boss is
			// halfway between startXDash and targetXDash.
			pos.x = startXDash + (targetXDash - startXDash) * (skillElapsed/skillDuration);
			if (skillElapsed >= skillDuration)
			{
				// Snapping to the target removes the overshoot that the final deltaTime step would
				// add.
				pos.x = targetXDash;
				executeSkill = true;
				sprite.Play(IDLE);
			}
			transform.position = pos;
		}
	}

	protected override void RandomAttack ()
	{
		base.RandomAttack ();

		int ratio = Random.Range(0,100);
		// Random.Range(0,100) yields 0 to 99, so values 0 to 39 give the 40 percent melee share.
		if (ratio<40) {
			attackCombo = 1;
		} else {
			attackCombo = 2;
		}
	}

	protected override void StartMoving ()
	{
		base.StartMoving ();
		RandomAttack();
	}

	protected override void AdditionalAttackEffect ()
	{
		base.AdditionalAttackEffect ();
		if (attackCombo == 2)
		{
			if (hitSound != null) {
				// The sound plays through the root controller's AudioSource, not this enemy's own
				// source.
				BelviriaRootController.instance.GetComponent<AudioSource>().PlayOneShot(hitSound);
			}
			InflictFreeze(targetUnit, 8);
		}
	}

	public override void Attack ()
	{
		base.Attack ();
	}

	protected override void PrepareAttack ()
	{
		if (IsUsingSkill)
			return;
		
		// During cooldown, a rolled combo 2 is rewritten to 1, so the freeze in
		// AdditionalAttackEffect does not apply to that melee attack.
		if (attackCombo == 1 || IsCoolDown) {
			attackCombo = 1;
			base.PrepareAttack ();
		} else {
			StartDash();
		}
	}
}
