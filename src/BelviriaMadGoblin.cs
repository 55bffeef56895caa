/*
 * A boss with three attacks: normal (combo 1) through the base attack, mega (combo 2) through
 * skill 9 with frame-timed hits that stun, and ultimate (combo 3) through FROST_VORTEX. At spawn
 * it loads a frost vortex prefab from Resources. When the ultimate executes, it spawns a pooled
 * copy and runs it. A frozen target downgrades the ultimate to the mega attack. On death the boss
 * drops its references and unloads unused assets.
 */
using UnityEngine;

public class BelviriaMadGoblin : BelviriaEnemy {
	BelviriaSkill iceSkill, executedSkill;
	
	protected override void Start () {
		base.Start ();
		audio = GetComponent<AudioSource>();
	}

	protected override void OnSpawned()
	{
		shadowYOffset = -0.3f;
		base.OnSpawned ();

		SetSkillAttribute(0.6f, 0, -2.3f, 4.2f, 100, 300, 22f, 0.5f, 3f ,1f);

		unitMode = BOSS;

		randomMinDelay = 2000;
		randomMaxDelay = 3000;
		RunSpeed = 4;
		attackChance = 85;
		reachTargetAndAttackChance = 95;
		startAttackRange[1] = 5; //attack animation
		startAttackRange[2] = 8; //mega attack
		startAttackRange[3] = 15; //ultimate
		attackRange[1] = 5.1f;
		attackRange[2] = 5.1f;
		attackRange[3] = 3f;
		attackPowers[1] = (int) (attackPowers[1] * 2f);
		attackPowers[2] = (int) (attackPowers[2] * 2.2f);
		attackPowers[3] = (int) (attackPowers[3] * 2f);
		maxHP *= 7;
		Exp *= 5;
		InitDifficulty();
		normal = sprite.Sprite.color;
		// Must run after base setup so the prefab is cached before any ultimate can execute.
		InitFrostVortex();
	}

	void InitFrostVortex()
	{
		// The resource path is "Skill/" plus the enum name.
		GameObject preSkill = Resources.Load("Skill/" + N_Skills.Skill.frostVortex.ToString()) as GameObject;
		iceSkill = preSkill.GetComponent<BelviriaSkill>();
	}

	void FrostVortex()
	{
		if (iceSkill == null){
			Debug.LogError("Frost Skill Data is Missing !!");
			return;
		}
		// Each ultimate spawns a fresh pooled instance; only the latest one is kept in
		// executedSkill.
		executedSkill = gamePool.Spawn(iceSkill.transform).gameObject.GetComponent<BelviriaSkill>();
		executedSkill.SetIconMode(false);
		executedSkill.skillData = BelviriaSkill.GetSkillData(N_Skills.Skill.frostVortex.ToString());
		// Level and skillMode are set before Execute, which receives this boss as caster.
		executedSkill.Level = 2;
		executedSkill.skillMode = 1;
		executedSkill.Execute(this, executedSkill);
		Debug.Log("Frost Vortex !!");
	}

	protected override bool FrameAttack() {
		return sprite.CurrentFrame == 1;
	}

	protected override void Update ()
	{
		base.Update ();
	}

	protected override void AdditionalAttackEffect ()
	{
		base.AdditionalAttackEffect ();
		if (attackCombo == 2)
			InflictStun(targetUnit, 3f);
	}
	
	public override void Died ()
	{
		base.Died();
		executedSkill = null; 
		iceSkill = null;
		// Clearing both references first lets the loaded prefab count as unused.
		Resources.UnloadUnusedAssets();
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

		// AnimateAttack only does anything for combo 2, so here it animates just the mega attack.
		AnimateAttack(sumbuX);

		// use frost skill on ultimate attack
		if (attackCombo == 3)
		{
			FrostVortex();
		}
	}

	protected override void ManageSkill ()
	{
		base.ManageSkill ();
		if (attackCombo == 2)
		{
			// Mega hits land on frames 0 to 2, each once per pass, and stop once executeSkill is
			// set.
			if (!executeSkill && isHitting != sprite.CurrentFrame)
			{
				if (sprite.CurrentFrame <= 2)
				{
					isHitting = sprite.CurrentFrame;
					AttackPlayer(1.2f);
				}
			}
		}
	}

	protected override void AnimateAttack (float dist)
	{
		if (attackCombo == 2)
			base.AnimateAttack (dist);
	}

	protected override void StartMoving ()
	{
		base.StartMoving ();
		RandomAttack();
	}

	protected override void RandomAttack ()
	{
		base.RandomAttack ();
		
		int ratio = Random.Range(0,100);
		// A roll of 0 to 29 gives mega, 30 to 59 ultimate and 60 to 99 normal, a 30/30/40 split.
		if (ratio<30) {
			attackCombo = 2; // mega attack
		} else if (ratio<60) {
			attackCombo = 3; // ultimate attack
		} else {
			attackCombo = 1; // normal attack
		}
	}

	protected void UltimateAttack()
	{
		attackCombo = 3;
		CastSkill(FROST_VORTEX);
	}
	
	protected override void PrepareAttack ()
	{
		if (IsUsingSkill)
			return;
		
		// Cooldown overrides either rolled special and falls back to the normal attack.
		if (attackCombo == 1 || IsCoolDown) {
			attackCombo = 1;
			base.PrepareAttack();
		} else if (attackCombo == 2) {
			MegaAttack ();
		} else {
			if (targetUnit != null && targetUnit.abnormalStatus != null && targetUnit.abnormalStatus.aType == BelviriaAbnormal.FREEZE)
			{
				//Cancel Ultimate
				MegaAttack();
				return;
			}
			UltimateAttack();
		}
	}
}
