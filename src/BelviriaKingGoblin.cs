/*
 * A ranged boss whose normal attack and skill both spawn pooled bullets instead of landing melee
 * hits. RandomAttack picks combo 1 or 2 with equal odds. Combo 1 goes through the base
 * PrepareAttack, whose hit call lands in the AttackPlayer override and fires a single arrow. Combo
 * 2 casts SHOOT_PROJECTILE, and ExecuteSkill fires two angled bullets once. If the target is
 * already frozen, the boss falls back to the arrow.
 */
using UnityEngine;

public class BelviriaKingGoblin : BelviriaEnemy {
	public BelviriaBullet bullet;
	public AudioClip shootSfx;
	public BelviriaBullet arrow;

	protected override void Start () {
		base.Start ();
		audio = GetComponent<AudioSource>();
	}

	protected override void Update () {
		base.Update ();
	}

	protected override void OnSpawned()
	{
		shadowYOffset = -0.3f;
		base.OnSpawned ();

		SetSkillAttribute(1f, 1, -2.3f, 4.2f, 100, 300, 15f, 0.5f, 3f , 1f);

		unitMode = BOSS;

		randomMinDelay = 2000;
		randomMaxDelay = 3000;
		RunSpeed = 4;
		attackChance = 85;
		reachTargetAndAttackChance = 95;
		startAttackRange[1] = 16;
		startAttackRange[2] = 16;
		attackRange[1] = 3;
		attackRange[2] = 3;
		attackRange[3] = 3;
		attackPowers[1] = (int) (attackPowers[1] * 1.3f);
		attackPowers[2] = (int) (attackPowers[2] * 1.2f);
		attackPowers[3] = (int) (attackPowers[3] * 2f);
		maxHP *= 7;
		Exp *= 5;
		normal = sprite.Sprite.color;
		InitDifficulty();
	}
		
	protected override void StartMoving ()
	{
		base.StartMoving ();
		RandomAttack();
	}

	protected void Shoot()
	{
		// The two offsets tilt the bullets 10 degrees to either side of the base heading.
		float[] rotate = {-10f, 10};

		for (var i=0; i<2; i++) {
			BelviriaBullet bl = gamePool.Spawn(bullet.transform).GetComponent<BelviriaBullet>();
			bl.transform.localScale = transform.localScale;
			// Bullets appear at colTarget's position, not at the boss, and z is forced to -9 for
			// draw order.
			Vector3 pos = colTarget.transform.position;
			pos.z = -9;
			// With a positive root x scale the headings become 170 and 190 degrees; otherwise they
			// are -10 and 10.
			if (transform.localScale.x > 0)
			{
				bl.transform.eulerAngles = new Vector3(0f, 0f, 180 + rotate[i]);
			} else {
				bl.transform.eulerAngles = new Vector3(0f, 0f, rotate[i]);
			}
			bl.transform.position = pos;
			bl.InitBullet(40, 2, attackPowers[2], this, targetUnit);
		}

		audio.PlayOneShot(shootSfx);
	}

	protected void StartShoot()
	{
		attackCombo = 2;
		CastSkill(SHOOT_PROJECTILE);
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

		Shoot();
	}

	protected override void RandomAttack ()
	{
		base.RandomAttack ();
		// The integer overload excludes the upper bound, so the result is 1 or 2.
		attackCombo = Random.Range(1,3);
	}

	/// <summary>
	/// An empty body suppresses the base attack animation.
	/// </summary>
	protected override void AnimateAttack (float dist)
	{
	}

	protected void ShootNormal()
	{
		BelviriaBullet bl = gamePool.Spawn(arrow.transform).GetComponent<BelviriaBullet>();
		Vector3 pos = colTarget.transform.position;
		pos.z = -9;
		bl.transform.eulerAngles = Vector3.zero;
		// The arrow is drawn 1.5 times larger and mirrored with the boss's facing.
		bl.transform.localScale = new Vector3(transform.localScale.x*1.5f,1.5f,1.5f);
		bl.transform.position = pos;
		// The first argument is -30 when the root x scale is 1 and 30 when it is -1, so it flips
		// with facing.
		bl.InitBullet(transform.localScale.x * (-30), 1, attackPowers[1], this, targetUnit);

		audio.PlayOneShot(shootSfx);
	}
	protected override void AttackPlayer (float knockbackPower = 0f, int attackMode = -1)
	{
		ShootNormal();
	}

	protected override void PrepareAttack ()
	{
		if (IsUsingSkill)
			return;
		
		if (attackCombo == 1 || IsCoolDown) {
			attackCombo = 1;
			base.PrepareAttack();
		} else {
			// Against a frozen target, the skill is skipped and the boss fires a normal arrow.
			if (targetUnit != null && targetUnit.abnormalStatus != null && targetUnit.abnormalStatus.aType == BelviriaAbnormal.FREEZE)
			{
				attackCombo = 1;
				base.PrepareAttack ();
				return;
			}
			StartShoot();
		}
	}

	/// <summary>
	/// Reports frame 1 as the attack frame.
	/// </summary>
	protected override bool FrameAttack() {
		return sprite.CurrentFrame == 1;
	}
}
