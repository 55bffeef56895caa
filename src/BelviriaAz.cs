/*
 * Drives a boss enemy that switches between fighting and a summon phase. Each RandomAttack call
 * either starts a summon, once the timer in Update has filled, or picks an attackCombo. Combo 1 is
 * the paired bullet shot. Combos 3 to 6 are magic skills that ExecuteMagic spawns from pooled
 * prefabs on frame 2 of the skill animation. The summon phase runs through animation callbacks:
 * the teleport clip spawns enemies, MonsterDied counts their deaths, and FinishSpawning plays the
 * show clip that returns the boss to idle. While summoningMonster is false, the Manage, attack and
 * skill overrides return early, so the boss stays inert.
 */
using UnityEngine;
using tk2dRuntime.TileMap;
using DG.Tweening;

public class BelviriaAz : BelviriaEnemy {
	
	
	/// <summary>
	/// Values for attackCombo: 1 selects the plain bullet shot, and 3 to 6 are the magic skills
	/// that ExecuteMagic dispatches.
	/// </summary>
	const int SPIRAL_FREEZE = 1;
	
	const int LIGHTNING_STORM = 3;
	const int CRIMSON_STORM = 4;
	const int HURRICANE = 5;
	const int SEISMIC_STRAIN = 6;
	
	
	public AudioClip beginSound;
	public AudioClip dieSound;
	public AudioClip skillSound1;
	public AudioClip skillSound2;
	public AudioClip spawnSound1;
	public AudioClip spawnSound2;
	public AudioClip hitGround;
	
	
	
	/// <summary>
	/// Latch that lets ManageSkill fire ExecuteMagic once per skill animation. SetState,
	/// ExecuteSkill and RandomAttack clear it.
	/// </summary>
	bool hittingGround = false;
	
	float shieldDelay = 10f;
	float shieldRadius = 10f;
	
	/// <summary>
	/// True while the boss fights normally. False from the start of the teleport until the last
	/// summoned enemy dies.
	/// </summary>
	bool summoningMonster = true;
	
	/// <summary>
	/// Seconds of fighting before RandomAttack starts the next summon. Update counts summonElapsed
	/// up to this value.
	/// </summary>
	float summonDelay = 45f;
	/// <summary>
	/// Enemies spawned per summon, and the death count that MonsterDied waits for.
	/// </summary>
	int totalSpawnMonster = 5;
	
	
	BelviriaSkill lightningSkill;
	BelviriaSkill earthSkill;
	
	BelviriaSkill fireSkill;
	BelviriaSkill windSkill;
	
	BelviriaSkill executedSkill;
	
	public BelviriaBullet bullet;
	public BelviriaBullet shield;
	
	public BelviriaBullet normalBullet;
	public AudioClip shootSfx;
	
	
	bool shieldActivated = false;
	float shieldElapsed = 0f;
	
	float summonElapsed = 0f;
	
	int monsterDied = 0;
	
	public BelviriaEffect batEffect;
	
	
	
	protected override void Start ()
	{
		base.Start();
		
		audio = GetComponent<AudioSource>();		
	}
	
	protected override void OnSpawned ()
	{
		// Shadow settings are assigned before base.OnSpawned runs.
		shadowYOffset = -0.1f;
		shadowScale = 0.8f;
		
		base.OnSpawned ();
		
			SetSkillAttribute(
				0.6f,  
				2, -2.3f, 4.2f,
				100, 
				300, 
				15, 
				0.5f, 
				3.0f,  2f);
		
		
		unitMode = BOSS;
		RunSpeed = 6;
		
		attackChance = 100f;
		reachTargetAndAttackChance = 100;
		
		// Range and power slots 1 to 6 are filled here. The powers are doubled on top of whatever
		// base.OnSpawned and SetSkillAttribute left.
		startAttackRange[1] = 15f;
		startAttackRange[2] = 20f;
		startAttackRange[3] = 10f;
		startAttackRange[4] = 10f;
		startAttackRange[5] = 5f;
		startAttackRange[6] = 11f;
		
		
		attackRange[1] = 9.1f;
		attackRange[2] = 9.1f;
		attackRange[3] = 9.1f;
		attackRange[4] = 9.1f;
		attackRange[5] = 9.1f;
		attackRange[6] = 9.1f;
		
		attackPowers[1] *= 2;
		attackPowers[2] *= 2;
		attackPowers[3] *= 2;
		attackPowers[4] *= 2;
		attackPowers[5] *= 2;
		attackPowers[6] *= 2;
		
		
		
		// Scaled after base.OnSpawned, giving ten times the HP and six times the Exp of the values
		// set there.
		maxHP *= 10;
		
		Exp *= 6;
		
		normal = sprite.Sprite.color;
		
		InitDifficulty();
		
		// Each Init loads a prefab named by an N_Skills.Skill value from the Skill folder. If the
		// prefab is missing, the cast yields null and GetComponent throws.
		InitLightningSkill();
		InitEarthSkill();
		
		InitCrimsonStorm();
		InitHurricane();
		
		
		// A respawned boss starts outside the summon phase.
		summoningMonster = true;
	}
	
	private void InitLightningSkill ()
	{
		GameObject skill = Resources.Load("Skill/"+
			N_Skills.Skill.hurricane.ToString()) as GameObject;
		
		lightningSkill = skill.GetComponent<BelviriaSkill>();
	}
	
	private void InitEarthSkill ()
	{
		GameObject skill = Resources.Load("Skill/"+
			N_Skills.Skill.seismicStrain.ToString()) as GameObject;
		
		earthSkill = skill.GetComponent<BelviriaSkill>();	
	}
	
	private void InitCrimsonStorm ()
	{
		GameObject skill = Resources.Load("Skill/"+
			N_Skills.Skill.fireBall.ToString()) as GameObject;
		
		fireSkill = skill.GetComponent<BelviriaSkill>();
	}
	
	private void InitHurricane()
	{
		GameObject skill = Resources.Load("Skill/"+
			N_Skills.Skill.windCutter.ToString()) as GameObject;
		
		windSkill = skill.GetComponent<BelviriaSkill>();	
	}
	
	public override void PlayStartSound ()
	{
		audio.PlayOneShot(beginSound, 2);
	}
	
	public override void SetState (string newState)
	{
		base.SetState (newState);
		
		// Any state change rearms the ground-hit latch so the next skill animation can trigger its
		// magic.
		hittingGround = false;
	}
	
	protected override void AnimationComplete (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		base.AnimationComplete (animator, clip);
		
		Debug.Log("Animation " + animator.CurrentClip.name);
		
		// Clip completions drive the summon phase. When teleport ends, enemies spawn and the
		// shadow hides. When show ends, the boss goes idle, plays the start sound and restores its
		// shadow.
		if(animator.CurrentClip.name == DIED) {
			sprite.Play("talk");
		} else if(animator.CurrentClip.name == "teleport") {
			SpawnMonster();
			
			if(shadowGO != null) {
				shadowGO.SetActive(false);
			}
		} else if(animator.CurrentClip.name == "show") {
			SetState(IDLE);
			audio.PlayOneShot(beginSound, 2);
			
			if(shadowGO != null) {
				shadowGO.SetActive(true);
			}
		}
	}
	
	public override void MonsterDied ()
	{
		// The equality check means exactly the fifth death ends the phase when totalSpawnMonster
		// is 5. Later deaths do nothing until SpawnMonster resets the count.
		monsterDied ++;
		
		Debug.Log("Monster Killed : " + monsterDied + "/" + totalSpawnMonster);
		
		if(monsterDied == totalSpawnMonster) {
			FinishSpawning();
		}
	}
	
	private void FinishSpawning ()
	{
		// Undoes what RandomAttack set when the summon began: the boss becomes active,
		// hitProtection is cleared, the show clip plays and the minimap indicator returns.
		summoningMonster = true;
		hitProtection = false;
		
		sprite.Play("show");
		BelviriaGamePlay.instance.miniMap.ShowIndicator(gameObject);
	}
	
	private void SpawnMonster()
	{
		Debug.Log("Spawn Monster !!");
		
		monsterDied = 0;
		
		for(int i=0;i<totalSpawnMonster;i++) {
			BelviriaGameMgr.instance.SpawnRandEnemy();
		}	
	}
	
	protected void Shoot()
	{
		float[] goDirn = { -45f, 45f };
		// Spawns two pooled bullets at colTarget with z -9 and dir 0 and 1. Speed is -20 when the
		// x scale is positive and 20 otherwise. attackPowers[2] and inflictAbnormal are set before
		// ReInit.
		for(int i=0;i<2;i++)
		{
			BelviriaBullet spawnedBullet = gamePool.Spawn(bullet.transform).GetComponent<BelviriaBullet>();
			spawnedBullet.transform.localScale = transform.localScale;
			Vector3 pos = colTarget.transform.position;
			pos.z = -9;
			spawnedBullet.transform.position = pos;
			spawnedBullet.dir = i;
			
			
			float dir = transform.localScale.x > 0 ? -1 : 1;
			
			spawnedBullet.radius = 40f;
			spawnedBullet.InitBullet(dir * 20,
				5, attackPowers[2], this, targetUnit);
			spawnedBullet.damage = attackPowers[2];
			spawnedBullet.inflictAbnormal = true;
			spawnedBullet.ReInit();
						
			
		}
		
		audio.PlayOneShot(shootSfx);
	}
	
	protected override void SetCastAnimation ()
	{
		base.SetCastAnimation ();
		
		sprite.Play(CAST);
		
		
		// Integer Random.Range excludes the upper bound, so this yields 1 or 2 and each cast sound
		// plays half the time.
		int sound = Random.Range(1, 3);
		
		if(sound == 1) {
			audio.PlayOneShot(skillSound1, 2);
		} else {
			audio.PlayOneShot(skillSound2, 2);
		}
	}
	
	protected void ShootNormal()
	{
		float[] goDirn = { -20f, 20f };
		// Same steps as Shoot, but with radius 10, speed 30, attackPowers[1] and no abnormal
		// effect.
		for(int i=0;i<2;i++)
		{
			BelviriaBullet spawnedBullet = gamePool.Spawn(normalBullet.transform).GetComponent<BelviriaBullet>();
			spawnedBullet.transform.localScale = transform.localScale;
			Vector3 pos = colTarget.transform.position;
			pos.z = -9;
			spawnedBullet.transform.position = pos;
			spawnedBullet.dir = i;
			
			float dir = transform.localScale.x > 0 ? -1 : 1;
			
			spawnedBullet.radius = 10;
			spawnedBullet.InitBullet(dir * 30,
				5, attackPowers[1], this, targetUnit);
			spawnedBullet.damage = attackPowers[1];
			
			spawnedBullet.inflictAbnormal = false;
			
			spawnedBullet.ReInit();
						
			
		}
		
		audio.PlayOneShot(shootSfx);
	}
	
	protected override void Update ()
	{
		base.Update ();
		
		if(BelviriaGamePlay.unitPaused || BelviriaGamePlay.gamePaused) {
			return;
		}
		
		
		// Counts the shield window up to shieldDelay and then clears the flag. ActivateShield
		// restarts it.
		if(shieldActivated && shieldElapsed < shieldDelay) {
			shieldElapsed += Time.deltaTime;
			
			if(shieldElapsed >= shieldDelay) {
				shieldActivated = false;
			}
		}
		
		// The summon timer advances only while the boss is active. It is clamped to exactly
		// summonDelay because RandomAttack starts a summon on equality, and an overshoot would
		// never match.
		if(summoningMonster && summonElapsed < summonDelay) {
			summonElapsed += Time.deltaTime;
			
			if(summonElapsed >= summonDelay) {
				
				summonElapsed = summonDelay;
			}
		}
	}
	
	protected override void AttackPlayer (float knockbackPower, int attackMode)
	{
		// Only combo 1 shoots here. Magic combos act through ManageSkill.
		if(!summoningMonster) return;
				
		if(attackCombo == 1) {
			Shoot();
		}
	}
	
	protected override void AdditionalAttackEffect ()
	{
		base.AdditionalAttackEffect ();
		
		if(attackCombo == 2) {
			InflictStun(targetUnit, 3);
		}
	}
	
	protected void MegaAttack()
	{
		attackCombo = 1;
		CastSkill(12);
	}
	
	protected void UltimateAttack()
	{
		CastSkill(5);
	}
	
	protected override void ExecuteSkill ()
	{
		base.ExecuteSkill ();
		
		if(!summoningMonster) return;
		
		hittingGround = false;
		sprite.Play(SKILL);		
		
		// Turns the sprite toward the player. A player to the right (dist of 0 or more) sets x
		// scale -1.
		float dist = playerUnit.transform.position.x - transform.position.x;
		
		if(dist >= 0) {
			sprite.transform.localScale = new Vector3(-1, 1, 1);
		} else {
			sprite.transform.localScale = new Vector3(1, 1, 1);
		}
		
		if(attackCombo == 1) {
			Shoot();
		}
	}
	
	private void ActivateShield ()
	{
		shieldElapsed = 0f;
		shieldActivated = true;
	}
	
	protected override void ManageSkill ()
	{		
		if(!summoningMonster) return;
		
		base.ManageSkill ();
		
		// Fires once when the skill animation first reaches frame 2. isHitting holds the last
		// handled frame, and hittingGround blocks a second trigger, so the camera shakes and the
		// magic runs once.
		if(isHitting != sprite.CurrentFrame && sprite.CurrentFrame == 2) {
			isHitting = sprite.CurrentFrame;
			
			if(!hittingGround) {
				BelviriaGamePlay.instance.ShakeCamera();
				hittingGround = true;
				ExecuteMagic();
			}
		}
	}
	
	private void ExecuteMagic ()
	{
		// Combo 1 matches no branch, so a plain shot spawns no skill.
		if(attackCombo == LIGHTNING_STORM) {
			LightningStorm();
		} else if(attackCombo == SEISMIC_STRAIN) {
			SeismicStrain();
		} else if(attackCombo == HURRICANE) {
			Hurricane();
		} else if(attackCombo == CRIMSON_STORM) {
			CrimsonStorm();
		}
	}
	
	protected override bool FrameAttack ()
	{
		// Only frame 1 counts as the attack's hit frame.
		if(sprite.CurrentFrame == 1) {
			return true;
		}
		
		return false;
	}
	
	
	
	private void LightningStorm ()
	{
		if(lightningSkill == null) {
			Debug.LogError("Lightning Skill Data is Missing !!");
			return;
		}
		
		// Each cast spawns a pooled copy of the prefab, marks it non-icon, attaches skill data and
		// executes it with this boss as caster. The other three skill methods repeat these steps.
		executedSkill = gamePool.Spawn(lightningSkill.transform).gameObject.GetComponent<BelviriaSkill>();
		executedSkill.SetIconMode(false);
		executedSkill.skillData = BelviriaSkill.GetSkillData(N_Skills.Skill.hurricane.ToString());
		// Level scales with map difficulty. Difficulty 2 gives 15 + 20 = 35, and 40 for
		// SeismicStrain.
		executedSkill.Level = 15 + BelviriaGameData.curMapDifficulty * 10;
		executedSkill.skillMode = 1;
		executedSkill.Execute(this, executedSkill);
	}
	
	private void SeismicStrain ()
	{
		if(earthSkill == null) {
			Debug.LogError("Earth Skill Data is Missing !!");
			return;
		}
		
		executedSkill = gamePool.Spawn(earthSkill.transform).gameObject.GetComponent<BelviriaSkill>();
		executedSkill.SetIconMode(false);
		executedSkill.skillData = BelviriaSkill.GetSkillData(N_Skills.Skill.seismicStrain.ToString());
		executedSkill.Level = 20 + BelviriaGameData.curMapDifficulty * 10;
		executedSkill.skillMode = 1;
		executedSkill.Execute(this, executedSkill);
	}
	
	private void CrimsonStorm ()
	{
		if(fireSkill == null) {
			Debug.LogError("Fire Skill Data is Missing !!");
			return;
		}
		
		executedSkill = gamePool.Spawn(fireSkill.transform).gameObject.GetComponent<BelviriaSkill>();
		executedSkill.SetIconMode(false);
		executedSkill.skillData = BelviriaSkill.GetSkillData(N_Skills.Skill.fireBall.ToString());
		executedSkill.Level = 15 + BelviriaGameData.curMapDifficulty * 10;
		executedSkill.skillMode = 1;
		executedSkill.Execute(this, executedSkill);
	}
	
	
	private void Hurricane ()
	{
		if(windSkill == null) {
			Debug.LogError("Wind Skill Data is Missing !!");
			return;
		}
		
		executedSkill = gamePool.Spawn(windSkill.transform).gameObject.GetComponent<BelviriaSkill>();
		executedSkill.SetIconMode(false);
		executedSkill.skillData = BelviriaSkill.GetSkillData(N_Skills.Skill.windCutter.ToString());
		executedSkill.Level = 15 + BelviriaGameData.curMapDifficulty * 10;
		executedSkill.skillMode = 1;
		executedSkill.Execute(this, executedSkill);
	}
	
	protected override void AnimateAttack (float dist)
	{
	}
	
	protected override void StartMoving ()
	{
		base.StartMoving ();
		
		// Each start of movement picks a new attack or a summon.
		RandomAttack();
	}
	
	public override void PlayerResurrected ()
	{
		base.PlayerResurrected ();
		
		// During the summon phase the boss keeps its state when the player revives.
		if(!summoningMonster) return;
		
		SetState(IDLE);
	}
	
	protected override void RandomAttack ()
	{
		base.RandomAttack ();
		
		// The latches reset even during the summon phase, before the early return.
		hittingGround = false;
		isHitting = -1;
		
		if(!summoningMonster) return;
		
		// Summon Monster
		if(summonElapsed == summonDelay) {
			summoningMonster = false;
			summonElapsed = 0;
			
			sprite.Play("teleport");
			
			BelviriaGamePlay.instance.miniMap.HideIndicator(gameObject);
			hitProtection = true;
			
			BelviriaGamePlay.EffectMgr().Show(batEffect, this, 0, 0, false, 0, 0, null, 0, false, null);
			
			int sound = Random.Range(1, 3);
			
			if(sound == 1) {
				audio.PlayOneShot(spawnSound1, 2);
			} else {
				audio.PlayOneShot(spawnSound2, 2);
			}
			
			return;
		} 
		
		int rand = Random.Range(0, 100);
		
		float dist = targetUnit.colTarget.position.x - colTarget.position.x;
		float distY = targetUnit.colTarget.position.y - colTarget.position.y;
		
		// Both distances are made absolute.
		dist = dist > 0 ? dist : -dist;
		distY = distY > 0 ? distY : -distY;
	
		// A frozen target gets HURRICANE when closer than 5 units and LIGHTNING_STORM otherwise. A
		// stunned target always gets HURRICANE. Both cases skip the random roll.
		if(targetUnit.abnormalStatus != null) {
			if(targetUnit.abnormalStatus.aType == BelviriaAbnormal.FREEZE) {
				if(dist < 5) {
					attackCombo = HURRICANE;
				} else {
					attackCombo = LIGHTNING_STORM;
				}
				
				return;
			} else if(targetUnit.abnormalStatus.aType == BelviriaAbnormal.STUNNED) {
				attackCombo = HURRICANE;
				
				return;
			}
		}
		
		// rand runs 0 to 99, so 51 of 100 values pick the plain shot. The second roll gives
		// lightning 26, seismic 25, crimson 25 and hurricane 24 out of 100.
		if(rand <= 50) {
			attackCombo = 1;
		} else {	
			rand = Random.Range(0, 100);
			
			if(rand <= 25) {
				attackCombo = LIGHTNING_STORM;
			} else if(rand <= 50) {
				attackCombo = SEISMIC_STRAIN;
			} else if(rand <= 75) {
				attackCombo = CRIMSON_STORM;
			} else {
				attackCombo = HURRICANE;
			}
		}
		
		Debug.Log("Attack Mode : " + attackCombo);
	}
	
	protected override void ManageWait ()
	{
		// While summoning, none of the base wait, idle or run logic runs.
		if(!summoningMonster) return;
	
		base.ManageWait ();
	}
	
	protected override void ManageIdle ()
	{
		if(!summoningMonster) return;
		
		base.ManageIdle ();
	}
	
	protected override void ManageRun ()
	{
		if(!summoningMonster) return;
		
		base.ManageRun ();
	}
	
	public override void Attack ()
	{
		base.Attack ();
	}
	
	protected override void PrepareAttack ()
	{
		// Skips while a skill is in use or during a summon. On cooldown any combo falls back to
		// the plain attack. Otherwise the chosen combo goes to UltimateAttack and CastSkill(5).
		if(IsUsingSkill || !summoningMonster) return;

		if(attackCombo == 1 || IsCoolDown) {
			attackCombo = 1;
			base.PrepareAttack ();
		} else {
			
			if(attackCombo == 1) {
				MegaAttack();
			} else { 
				UltimateAttack();
			}
		}
	}
	
	public override void Died ()
	{	
		base.Died ();
		
		DropItem();
		
		audio.PlayOneShot(dieSound, 2);
		
		// The skill prefab references and the last instance are dropped before UnloadUnusedAssets,
		// so this boss no longer holds them.
		executedSkill = null;
		lightningSkill = null;
		earthSkill = null;
		windSkill = null;
		fireSkill = null;
		
		Resources.UnloadUnusedAssets();
	}
}
