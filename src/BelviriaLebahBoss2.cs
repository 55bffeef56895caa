/*
 * A flying boss that favours its dash: it picks the two-shot ranged attack 30 percent of the time
 * and the dash otherwise. Shoot fires one bullet and arms a 0.25 s timer, and Update fires the
 * second bullet when it expires. During the DASH skill, ManageSkill moves the boss between the end
 * points set in ExecuteSkill and hits through the base melee path. On the same timer, it also
 * fires four poison bullets in a cross pattern. Combo 2 hits silence the target.
 */
using UnityEngine;

public class BelviriaLebahBoss2 : BelviriaEnemy {
	public AudioClip shootSfx;
	public BelviriaBullet normalBullet, poisonBullet;
	/// <summary>
	/// One delay drives both the second normal shot and the spacing of poison volleys.
	/// </summary>
	float bulletDelay = 0.25f;
	/// <summary>
	/// Both Update and ManageSkill advance this field, so ExecuteSkill zeroes it at dash start.
	/// </summary>
	float bulletElapsed;
	int totalBullet = 2;
	int curBullet;
	bool bulletShooted;

	public AudioClip beforeAttackSound1;
	public AudioClip beforeAttackSound2;
	public AudioClip beginSound;
	public AudioClip dieSound;
	public AudioClip hitGround;
	bool hittingGround;
	float startXDash, targetXDash;
	
	protected override void Start () {
		base.Start ();
		audio = GetComponent<AudioSource>();
	}

	protected override void OnSpawned()
	{
		base.OnSpawned ();

		SetSkillAttribute(1f, 0, -2.3f, 4.2f, 100, 300, 25f, 0.8f, 3f ,2f);

		unitMode = BOSS;

		randomMinDelay = 2000;
		randomMaxDelay = 3000;
		RunSpeed = 4;
		attackChance = 90;
		reachTargetAndAttackChance = 95;
		startAttackRange[1] = 16;
		startAttackRange[2] = 16;
		startAttackRange[3] = 16;
		attackRange[1] = 16;
		attackRange[2] = 3.2f;
		attackRange[3] = 16;
		attackPowers[1] = (int) (attackPowers[1] * 1.2f);
		attackPowers[2] = (int) (attackPowers[2] * 2f);
		attackPowers[3] = (int) (attackPowers[3] * 2f);
		maxHP *= 8;
		Exp *= 5;
		InitDifficulty();
		normal = sprite.Sprite.color;
	}

	protected override void Update ()
	{
		base.Update ();
		
		// Fires the single delayed follow-up once the 0.25 s delay has passed after Shoot.
		if (bulletShooted && bulletElapsed < bulletDelay)
		{
			bulletElapsed += Time.deltaTime;
			if (bulletElapsed >= bulletDelay)
			{
				bulletShooted = false;
				ShootBullet();
			}
		}
	}
	
	protected override void AnimateAttack (float dist)
	{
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
	
	protected void StartDash()
	{
		attackCombo = 2;
		CastSkill(DASH);
	}
	
	protected override void RandomAttack ()
	{
		base.RandomAttack ();
		
		// Values 0 to 29 out of 0 to 99 give the ranged attack a 30 percent share.
		int ratio = Random.Range(0,100);
		if (ratio<30) {
			attackCombo = 1;
		} else {
			attackCombo = 2;
		}
	}
	
	void ShootBullet()
	{
		BelviriaBullet bl = gamePool.Spawn(normalBullet.transform).GetComponent<BelviriaBullet>();
		bl.transform.localScale = transform.localScale;
		// Spawned 2.5 units below colTarget, using attackPowers[1].
		Vector3 pos = colTarget.transform.position;
		pos.y -= 2.5f;
		pos.z = -9;
		bl.transform.position = pos;
		bl.InitBullet(transform.localScale.x * (-30), 2, attackPowers[1], this, targetUnit);
	}
	
	protected void Shoot()
	{
		ShootBullet();
		// Arming after the first bullet makes Update release the second one a full delay later.
		bulletElapsed = 0f;
		bulletShooted = true;
	}
	
	void ShootPoisonBullet()
	{
		// With either facing the headings cover the same four axes: -90, 0, 90 and 180, or 90,
		// 180, 270 and 360 degrees.
		float[] rotate = {-90,0,90,180};
		
		for (var i=0; i<4; i++) {
			BelviriaBullet bl = gamePool.Spawn(poisonBullet.transform).GetComponent<BelviriaBullet>();
			bl.transform.localScale = transform.localScale;
			Vector3 pos = colTarget.transform.position;
			pos.y += 2f;
			pos.z = -9;
			if (transform.localScale.x > 0)
			{
				bl.transform.eulerAngles = new Vector3(0f, 0f, 180 + rotate[i]);
			} else {
				bl.transform.eulerAngles = new Vector3(0f, 0f, rotate[i]);
			}
			bl.transform.position = pos;
			bl.InitBullet(15, 5, attackPowers[2], this, targetUnit);
		}
		
		audio.PlayOneShot(shootSfx);
	}
	
	protected override void ExecuteSkill ()
	{
		base.ExecuteSkill();
		sprite.Play(SKILL);
		
		bulletElapsed = 0f;
		// Cancels any pending follow-up so the dash volley timer starts from zero.
		bulletShooted = false;
		
		float sumbuX = playerUnit.transform.position.x - transform.position.x;
		if (sumbuX >= 0)
		{
			sprite.transform.localScale = new Vector3(-1f, 1f, 1f);
		} else {
			sprite.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		
		// The end point lies skillRange units opposite the root x scale: from x=0 with scale -1
		// and range 25, the dash ends at x=25.
		targetXDash = transform.position.x + (-transform.localScale.x) * skillRange;
		startXDash = transform.position.x;
	}
	
	protected override void ManageSkill ()
	{
		base.ManageSkill ();
		if (skillElapsed < skillDuration)
		{
			// The dash sets attackCombo to 2, so this call uses the base melee hit.
			AttackPlayer(1.2f);
			skillElapsed += Time.deltaTime;
			Vector3 pos = transform.position;
			pos.x = startXDash + (targetXDash - startXDash) * (skillElapsed/skillDuration);
			if (skillElapsed >= skillDuration)
			{
				pos.x = targetXDash;
				executeSkill = true;
				sprite.Play(IDLE);
			}
			transform.position = pos;
			
			// A dash lasting 0.8 s releases volleys at about 0.25, 0.5 and 0.75 s.
			if (bulletElapsed < bulletDelay)
			{
				bulletElapsed += Time.deltaTime;
				if (bulletElapsed >= bulletDelay)
				{
					bulletElapsed = 0f;
					ShootPoisonBullet();
				}
			}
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
			InflictSilence(targetUnit, 10);
		}
	}
	
	protected override void AttackPlayer (float knockbackPower = 0f, int attackMode = -1)
	{
		// Only combo 1 turns a hit into the two-shot sequence.
		if (attackCombo == 1)
		{
			Shoot();
		} else {
			base.AttackPlayer (knockbackPower, attackMode);
		}
	}
	
	protected override void PrepareAttack ()
	{
		if (IsUsingSkill)
			return;
		
		// Cooldown forces the ranged attack even when the dash was rolled.
		if (attackCombo == 1 || IsCoolDown) {
			attackCombo = 1;
			base.PrepareAttack();
		} else {
			StartDash();
		}
	}
}
