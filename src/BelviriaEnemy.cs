/*
 * Runs a hostile unit's AI as a per-frame state machine on top of BelviriaUnit. In idle it looks
 * for the player within chase range, in run it closes to attack range, and in wait it rolls
 * whether to attack or step away. Each attack starts with a short colour-fade wind-up. Skills
 * follow their own path: CastSkill shows a cast bar and switches the state function to ManageCast,
 * ManageCastFinish fires ExecuteSkill on a set animation frame, and ManageSkill returns to WAIT
 * after its delays. Subclasses fill the empty virtual hooks and configure skills through
 * SetSkillAttribute.
 */
using UnityEngine;
using DG.Tweening;

public class BelviriaEnemy : BelviriaUnit {
	/// <summary>
	/// Skill identifiers kept in curUsedSkill by CastSkill. They cover 0 to 19 with no duplicates
	/// but are not declared in numeric order, so refer to them by name.
	/// </summary>
	public const int ANTI_MAGIC = 0;
	public const int ANTI_NORMAL = 1;
	public const int RAGE_MODE = 2;
	public const int DASH = 3;
	public const int TELEPORT = 4;
	
	public const int RECOVER_HP = 6;
	public const int STUN_RAY = 5;
	
	public const int SILENCE_RAY = 7;
	public const int POISON_RAY = 10;
	public const int FREEZE_RAY = 15;
	public const int ACCELERATION = 8;
	public const int SPLASH_DAMAGE = 9;
	public const int JUMP = 11;
	
	public const int SHOOT_PROJECTILE = 12;
	public const int HOMING_MISSILE = 13;
	
	public const int EXPLOSION = 14;
	
	public const int FIRE_BALL = 16;
	public const int FROST_VORTEX = 17;
	public const int LIGHTNING_STORM = 18;
	public const int HURRICANE = 19;

	protected int[] pattern = { DASH, STUN_RAY };

	/// <summary>
	/// Set true by AnimationComplete when a skill clip ends; only then does ManageSkill count
	/// afterUseSkillDelay.
	/// </summary>
	protected bool executeSkill;
	protected float skillElapsed;
	protected float skillDuration;

	protected float skillCooldownElapsed;
	protected float skillCooldown;

	/// <summary>
	/// Seconds to wait after the skill clip completes before SkillFinish and a return to WAIT.
	/// </summary>
	protected float afterUseSkillElapsed;
	protected float afterUseSkillDelay;

	protected float skillRange;
	protected float skillDamage;
	protected int skillChance;

	/// <summary>
	/// Stays -1 until the first CastSkill call.
	/// </summary>
	protected int curUsedSkill = -1;

	protected BelviriaUnit playerUnit;

	protected BelviriaAIMgr aiMgr;

	protected Vector2 castBarOffset = new Vector2(-2.3f, 6.2f);

	/// <summary>
	/// Measured on x only, in FindPlayer and when Update drops a running target.
	/// </summary>
	protected int chaseRange = 19;
	/// <summary>
	/// Milliseconds, compared against stateElapsed * 1000, so 2000 keeps a fresh spawn idle for 2
	/// seconds.
	/// </summary>
	float afterSpawnDelay = 2000;
	/// <summary>
	/// Seconds of wind-up before Attack. The tint fade takes the shorter colorTransitionDelay, so
	/// the colour settles before the hit starts.
	/// </summary>
	protected float beforeAttackDelay = 0.5f;
	float colorTransitionDelay = 0.35f;

	protected bool prepareToAttack;
	protected float beforeAttackElapsed;
	float colorTransitionElapsed;
	protected float lastDistX = 0;

	protected BelviriaHPBar hpBar;

	/// <summary>
	/// Percent chances compared with Random.Range(0, 100), which yields 0..99. With "&lt;= 75" in
	/// ManageWait, 76 of 100 rolls attack; with "&gt; 80" in ReachTarget, rolls 81..99 (19 of 100)
	/// fall back to WAIT.
	/// </summary>
	protected float attackChance = 75;
	protected float reachTargetAndAttackChance = 80;

	/// <summary>
	/// Set by CastSkill only when skillCooldown &gt; 0, and cleared by Update once
	/// skillCooldownElapsed reaches skillCooldown.
	/// </summary>
	protected bool IsCoolDown = false;

	protected bool damagePlayer = false;

	/// <summary>
	/// Fallback in ManageSkill: after 6 seconds in the skill state the skill ends even if
	/// executeSkill never became true.
	/// </summary>
	float afterSkillHandleDelay = 6.0f;
	float afterSkillHandleElapsed = 0;

	/// <summary>
	/// Resolves aiMgr and the player before InitAIManager so subclass setup can use them. The HP
	/// bar is scaled only if OnSpawned has already created it.
	/// </summary>
	protected override void Start () {
		base.Start();
		if(aiMgr == null) {
			aiMgr = GetComponent<BelviriaAIMgr>();
		}
		this.totalAttack = 1;
		this.unitClan = ENEMY;
		this.blinkDelay = 0.2f;
		if(playerUnit == null) {
			playerUnit = BelviriaGamePlay.instance.elena;
		}
		InitAIManager();
		if(hpBar != null) {
			if(unitMode == BelviriaUnit.BOSS) {
				hpBar.transform.localScale = new Vector3(1, 0.6f, 1);
			} else {
				hpBar.transform.localScale = new Vector3(0.8f, 0.5f, 1);
			}
		}
	}

	public virtual void MonsterDied() {

	}

	/// <summary>
	/// Scales stats by the current map difficulty. At diff 2, maxHP 100 becomes 100 + 100*2*0.5 =
	/// 200, SPLASH power 10 becomes 30, and castDelay 2 becomes 2 - 2*2*0.25 = 1. Integer casts
	/// truncate each increase.
	/// </summary>
	protected virtual void InitDifficulty() {
		int diff = BelviriaGameData.curMapDifficulty;
		this.maxHP += (int)((float)this.maxHP * diff * 0.5f);
		this.additionalItemValue = (int)(20f * diff);
		if(!BelviriaGameData.InAppPurchase) {
			this.additionalItemValue += 25;
		}
		this.Exp += (int)((float)this.Exp * diff * 0.5f);
		this.attackPowers[SPLASH] += (int) ((float)this.attackPowers[SPLASH] * diff);
		this.attackPowers[SPECIAL] += (int) ((float)this.attackPowers[SPECIAL] * diff * 1.2f);
		this.attackPowers[CRITICAL] += (int) ((float)this.attackPowers[CRITICAL] * diff * 1.5f);
		if(this.castDelay > 0) {
			this.castDelay -= this.castDelay * diff * 0.25f;
		}
		if(BelviriaGameData.showLogs) {
			Debug.Log("Game System : Spawned " + unitID + " - HP " + this.maxHP + ", Attack " + this.attackPowers[SPLASH]);
		}
		
	}
	
	/// <summary>
	/// Clears any pending wind-up and creates a hidden pooled HP bar when none is held.
	/// RemoveFromStage nulls the bar, so each new stage entry gets a fresh one.
	/// </summary>
	protected override void OnSpawned() {
		base.OnSpawned();
		if(aiMgr == null) {
			aiMgr = GetComponent<BelviriaAIMgr>();
		}
		prepareToAttack = false;
		if(hpBar == null) {
			hpBar = gamePool.Spawn(BelviriaResource.instance.hpBar.transform).GetComponent<BelviriaHPBar>();
			hpBar.SetActive(false);
		}
	}

	/// <summary>
	/// Freeze and stun both cancel an in-progress cast: the cast bar is finished and every skill
	/// timer is cleared.
	/// </summary>
	protected override void GetAbnormal(BelviriaAbnormal abnormal) {
		base.GetAbnormal(abnormal);
		if(abnormal.aType == BelviriaAbnormal.FREEZE) {
			this.CastBarFinish();
			ResetSkillAttribute();
		} else if(abnormal.aType == BelviriaAbnormal.STUNNED) {
			this.CastBarFinish();
			ResetSkillAttribute();
		}
	}

	public override void RemoveFromStage() {
		base.RemoveFromStage();
		if(hpBar != null) {
			gamePool.Despawn(hpBar.transform);
			hpBar = null;
		}
	}

	/// <summary>
	/// Stores a subclass's skill configuration and resets timers. Only castBarOffset.x is used when
	/// placing the bar; y comes from the collider.
	/// </summary>
	protected void SetSkillAttribute(float castTime, int executeSkillFrame = 0, float castXOffset = 0, float castYOffset = 0, 
	                                 int skillChance = 30, float skillDamage = 0, float skillRange = 0, float skillDuration = 0,
	                                 float skillCooldown = 0, float afterUseSkillDelay = 1) {
		this.castDelay = castTime;
		this.executeSkillFrame = executeSkillFrame;
		this.castBarOffset.x = castXOffset;
		this.castBarOffset.y = castYOffset;
		this.skillChance = skillChance;
		this.skillDamage = skillDamage;
		this.skillRange = skillRange;
		this.skillDuration = skillDuration;
		this.skillCooldown = skillCooldown;
		this.afterUseSkillDelay = afterUseSkillDelay;
		ResetSkillAttribute();
	}

	/// <summary>
	/// skillFrame -1 lets ManageCastFinish's skillFrame != executeSkillFrame test pass once per
	/// cast. Clearing skillCooldownElapsed makes a cooldown count from the latest cast.
	/// </summary>
	protected void ResetSkillAttribute() {
		this.castElapsed = 0;
		this.IsUsingSkill = false;
		this.executeSkill = false;
		this.skillElapsed = 0;
		this.skillCooldownElapsed = 0;
		this.afterUseSkillElapsed = 0;
		this.afterSkillHandleElapsed = 0;
		this.skillFrame = -1;
	}
	
	protected override void SkillFinish() {
		base.SkillFinish();
		this.IsUsingSkill = false;
		this.executeSkill = false;
		this.sprite.Sprite.color = normal;
		Debug.Log("Skill Finish !!");
	}

	/// <summary>
	/// The bar gets castDelay and CastBarFinish as its completion callback; Update then keeps it 4
	/// units above the collider instead of the initial 2.
	/// </summary>
	protected virtual void ShowCastBar() {
		castBar = gamePool.Spawn(BelviriaResource.instance.castBar.transform).GetComponent<BelviriaCastManager>();
		Vector3 pos = this.transform.position;
		pos.x += castBarOffset.x;
		pos.y = this.colTarget.transform.position.y + 2f;
		pos.z--;
		castBar.Init(castDelay, pos, CastBarFinish);
		BelviriaResource.instance.PlayCasting();
		BelviriaGamePlay.EffectMgr().Show (BelviriaResource.instance.E_magicAura, this);
	}

	/// <summary>
	/// Order matters: ResetSkillAttribute runs before IsUsingSkill is set, and the state function
	/// becomes ManageCast so the cast timer starts this frame. Clearing startMoving makes a later
	/// run or step-away start afresh.
	/// </summary>
	protected virtual void CastSkill(int id) {
		curUsedSkill = id;
		ResetSkillAttribute();
		IsUsingSkill = true;
		prepareToAttack = false;
		this.startMoving = false;
		this.damagePlayer = false;
		curState = SKILL;
		curStateFc = ManageCast;
		SetCastAnimation();
		ShowCastBar();
		if(skillCooldown > 0) {
			IsCoolDown = true;
		}
	}

	protected virtual void SetCastAnimation() {

	}

	protected virtual void ExecuteSkill() {
		
	}

	/// <summary>
	/// Two timers can end a skill: afterUseSkillDelay after the clip completes, and the 6-second
	/// afterSkillHandleDelay. With afterUseSkillDelay at 0 only the fallback ends it.
	/// </summary>
	protected override void ManageSkill () {
		if(executeSkill) {
			if(afterUseSkillDelay > 0 && (afterUseSkillElapsed < afterUseSkillDelay)) {
				afterUseSkillElapsed += Time.deltaTime;
				if(afterUseSkillElapsed >= afterUseSkillDelay) {
					SkillFinish();
					SetState(WAIT);
				}
			}
		}

		if(afterSkillHandleElapsed < afterSkillHandleDelay) {
			afterSkillHandleElapsed += Time.deltaTime;
			if(afterSkillHandleElapsed >= afterSkillHandleDelay) {
				SkillFinish();
				SetState(WAIT);
			}
		}
	}
	
	/// <summary>
	/// castElapsed is clamped to castDelay before handing over to ManageCastFinish, so the timer
	/// never overshoots.
	/// </summary>
	protected override void ManageCast() {
		if(castElapsed < castDelay) {
			castElapsed += Time.deltaTime;
			if(castElapsed >= castDelay) {
				castElapsed = castDelay;
				curStateFc = ManageCastFinish;
			}
		}
	}
	
	/// <summary>
	/// Waits until the animation reaches executeSkillFrame. Recording skillFrame stops ExecuteSkill
	/// from firing again while that frame repeats.
	/// </summary>
	protected override void ManageCastFinish() {
		if(sprite.CurrentFrame == executeSkillFrame && skillFrame != executeSkillFrame) {
			skillFrame = executeSkillFrame;
			ExecuteSkill();
			curStateFc = ManageSkill;
		}
	}

	protected virtual void InitAIManager() {

	}

	protected override void KillAUnit(BelviriaUnit unit) {
	}

	public virtual void PlayerResurrected() {
		
	}

	/// <summary>
	/// Bookkeeping (losing a fleeing target, the boss-death kill, cooldown, bars following the
	/// unit, the damage timer) runs every frame. The later returns only block the wind-up while a
	/// special skill or an idle-forcing abnormal status is active.
	/// </summary>
	protected override void Update () {
		
		base.Update();
		if(isDied) {
			return;
		}
		// A target that runs more than chaseRange away on x is dropped, except on the last stage
		// or during a skill.
		if(targetUnit != null && !BelviriaGameMgr.instance.lastStage && targetUnit.GetState() == RUN && !IsUsingSkill) {
			float distX = this.targetUnit.transform.position.x - this.transform.position.x;
			distX = (distX > 0) ? distX : -distX;
			if(distX > chaseRange) {
				targetUnit = null;
				SetState(IDLE);
			}
		}
		if(BelviriaGameMgr.instance.bossDied) {
			Died();
		}
		if(IsCoolDown) {
			if(skillCooldownElapsed < skillCooldown) {
				skillCooldownElapsed += Time.deltaTime;
				if(skillCooldownElapsed >= skillCooldown) {
					IsCoolDown = false;
				}
			}
		}
		if(hpBar != null && hpBar.IsActive) {
			Vector3 pos = this.colTarget.transform.position;
			pos.z -= 0.5f;
			hpBar.transform.position = pos;
		}

		if(castBar != null) {
			Vector3 pos = this.transform.position;
			pos.x += castBarOffset.x;
			pos.y = this.colTarget.transform.position.y + 4f;
			pos.z--;
			castBar.transform.position = pos;
		}

		if(enableDamageElapsed > 0) {
			enableDamageElapsed -= Time.deltaTime;
			if(enableDamageElapsed <= 0) {
				enableDamageElapsed = 0;
			}
		}
		
		if(BelviriaGamePlay.UsingSpecialSkill) {
			return;
		}

		if(IsAbnormalStayIdle()) {
			return;
		}

		// Wind-up: the tint blends from white toward beforeAttack over 0.35 s, half way at 0.175
		// s. At 0.5 s the normal colour is restored and Attack runs.
		if(prepareToAttack && !IsUsingSkill) {
			if(beforeAttackElapsed < beforeAttackDelay) {
				beforeAttackElapsed += Time.deltaTime;
				if(colorTransitionElapsed < colorTransitionDelay) {
					colorTransitionElapsed += Time.deltaTime;
					sprite.Sprite.color = Color.white + (beforeAttack - Color.white) * (colorTransitionElapsed / colorTransitionDelay);
				}
				if(beforeAttackElapsed >= beforeAttackDelay) {
					prepareToAttack = false;
					sprite.Sprite.color = normal;
					Attack();
				}
			}
		}
	}

	/// <summary>
	/// Always passes respawn false to the base. It resets combat state and faces the player: an x
	/// scale of -1 is used when the player is to the right, the same rule ManageRun and ManageWait
	/// follow.
	/// </summary>
	public override void Spawn (float spawnX, float spawnY, bool respawn = false)
	{
		base.Spawn (spawnX, spawnY, false);
		this.startPosition.x = spawnX;
		this.startPosition.y = spawnY;
		isDied = false;
		curHP = maxHP;
		attackingUnit = null;
		targetUnit = null;
		isHitting = -1;
		isVoice = 0;
		spawned = false;
		this.visible = true;
		this.prepareToAttack = false;
		this.sprite.Sprite.color = normal;
		if(shadowSprite != null) {
			shadowSprite.color = Color.white;
		}

		if(playerUnit == null) {
			playerUnit = BelviriaGamePlay.instance.elena;
		}
		float playerDistX = playerUnit.transform.position.x - this.startPosition.x;
		int scale = (playerDistX > 0) ? -1 : 1;
		this.sprite.transform.localScale = new Vector3(scale, 1, 1);
		SetState(IDLE);
		curStateFc = ManageIdle;
		if(BelviriaGameData.isLastBoosBattle && unitMode == BOSS) {
			this.sprite.Play("idle2");
		}
		this.gameObject.layer = 8;
	}
	
	/// <summary>
	/// Attack clips go back to IDLE and a finished skill clip sets executeSkill. A DIED clip starts
	/// the fade-out for every unit except unitID "Az".
	/// </summary>
	protected override void AnimationComplete (tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
	{
		if(arg1.CurrentClip.name.IndexOf(ATTACK) != -1) {
			this.lastAttackCombo = string.Empty;
			SetState(IDLE);
		} else if(arg1.CurrentClip.name == DIED) {
			if(this.unitID != "Az") {
				startFadeOut = true;
				diedElapsed = 0;
			}
		} else if(arg1.CurrentClip.name.IndexOf(SKILL) != -1) {
			this.executeSkill = true;
			this.sprite.Play(IDLE);
			this.sprite.Sprite.color = normal;
		}
	}

	/// <summary>
	/// By default any frame counts, so with ManageAttack's isHitting check every new frame of the
	/// attack clip tries one hit. Overrides can limit this to chosen frames.
	/// </summary>
	protected virtual bool FrameAttack() {
		return this.sprite.CurrentFrame >= 0;
	}

	public virtual void PlayStartSound() {
		
	}

	protected override void ManageAttack ()
	{
		base.ManageAttack();
		if(this.isHitting != this.sprite.CurrentFrame) {
			if(FrameAttack()) {
				isHitting = this.sprite.CurrentFrame;
				AttackPlayer();
			}
		}
	}

	/// <summary>
	/// After the spawn delay, it acquires a target or chooses between WAIT and RUN. The distance
	/// uses playerUnit's position and the full 2D distance.
	/// </summary>
	protected override void ManageIdle() {
		if(IsUsingSkill) {
			return;
		}
		base.ManageIdle();
		if(abnormalStatus != null && abnormalStatus.StayIdle) {
			return;
		}
		if(prepareToAttack) {
			return;
		}
		if(!spawned) {
			if((stateElapsed * 1000) >= afterSpawnDelay) {
				spawned = true;
			}
			return;
		}
		if(this.targetUnit == null) {
			FindPlayer();
		} else {
			float distx = playerUnit.transform.position.x - this.transform.position.x;
			float disty = playerUnit.transform.position.y - this.transform.position.y;
			float dist = Mathf.Sqrt(distx*distx + disty*disty);
			if(dist <= startAttackRange[attackCombo]) {
				SetState(WAIT);
			} else {
				SetState(RUN);
			}
		}
	}

	/// <summary>
	/// On the last stage the player is targeted at any distance; otherwise the player must be
	/// within chaseRange on x.
	/// </summary>
	protected bool FindPlayer() {
		BelviriaUnit trg = playerUnit;
		if(BelviriaGameMgr.instance.lastStage) {
			targetUnit = trg;
			return true;
		}
		if(trg != null) {
			float distX = trg.transform.position.x - this.transform.position.x;
			distX = (distX > 0) ? distX : -distX;
			if(distX <= chaseRange) {
				targetUnit = trg;
				return true;
			}
		}
		return false;
	}
	
	protected override void OnWaitEnter ()
	{
		base.OnWaitEnter ();
		sprite.Play(IDLE);
	}

	protected override void StartMoving() {
		startMoving = true;
	}
	
	/// <summary>
	/// The first call only sets startMoving. Movement aims at a point startAttackRange short of the
	/// target on the near side. With the target at x 10, self at 0 and range 3, dirx is -1 and the
	/// aim point is x 7.
	/// </summary>
	protected override void ManageRun() {
		if(!startMoving) {
			StartMoving();
			return;
		}
		if(prepareToAttack || IsUsingSkill) {
			return;
		}

		if(targetUnit != null) {
			float dirx = targetUnit.transform.position.x - this.transform.position.x;
			dirx = (dirx > 0) ? -1 : 1;
			lastDistX = dirx;
			float targetx = targetUnit.transform.position.x + (startAttackRange[attackCombo] * dirx);
			float distx = targetx - this.transform.position.x;
			float disty = targetUnit.colTarget.position.y - this.colTarget.position.y;
			float ang = Mathf.Atan2(disty, distx);
			this.transform.Translate(Mathf.Cos(ang) * this.RunSpeed * Time.deltaTime, Mathf.Sin(ang) * this.RunSpeed * Time.deltaTime, 0);
			distx = targetUnit.transform.position.x - this.transform.position.x;
			float absDistX = (distx >= 0) ? distx : -distx;
			float heightDist = (disty >= 0) ? disty : -disty;
			if(distx >= 0) {
				this.sprite.transform.localScale = new Vector3(-1, 1, 1);
			} else {
				this.sprite.transform.localScale = new Vector3(1, 1, 1);
			}
			if(absDistX <= startAttackRange[attackCombo]) {
				// Reaching the target also needs vertical alignment within 1, unless the unit is
				// at or above unitBound.y.
				if(heightDist <= 1 || this.transform.position.y >= this.unitBound.y) {
					ReachTarget();
				}
			}
		}
	}

	/// <summary>
	/// Rolls the reachTargetAndAttackChance check; on a hit it starts the wind-up, or steps away
	/// when the target is dead.
	/// </summary>
	protected virtual void ReachTarget() {
		int randomChance = Random.Range(0, 100);
		if(randomChance > reachTargetAndAttackChance) {
			SetState(WAIT);
		} else if (targetUnit != null) {
			if(!targetUnit.isDied) {
				PrepareAttack();
			} else {
				SetState(STEP_AWAY);
			}
		}
	}

	protected virtual int GetAttackCombo() {
		return 1;	
	}

	/// <summary>
	/// Arms the wind-up that Update times; the attack itself only starts when beforeAttackDelay
	/// elapses.
	/// </summary>
	protected virtual void PrepareAttack() {
		this.beforeAttackElapsed = 0;
		this.prepareToAttack = true;
		this.colorTransitionElapsed = 0;
	}

	/// <summary>
	/// The combo from GetAttackCombo picks the ATTACK state with the combo number appended, and
	/// also indexes attackPowers, attackRange and startAttackRange.
	/// </summary>
	public override void Attack ()
	{
		base.Attack();
		isAttacking = false;
		isHitting = -1;
		attackCombo = GetAttackCombo();
		AnimateAttack(lastDistX);
		SetState(ATTACK + attackCombo);
		PlaySoundAttack();
	}

	protected virtual void PlaySoundAttack() {

	}

	/// <summary>
	/// Lunges via DOTween opposite to the transform's x scale sign, by the combo's startAttackRange
	/// + 2 over 0.6 s. With scale +1 and range 3 it moves x by -5.
	/// </summary>
	protected virtual void AnimateAttack(float dist) {
		float facing = this.transform.localScale.x;
		facing = (facing > 0) ? 1 : -1;
		this.transform.DOMoveX(this.transform.position.x + -facing * (startAttackRange[attackCombo] + 2), 0.6f, false).SetEase(Ease.OutQuint);
	}
	
	/// <summary>
	/// Faces the player, then after randomDelay milliseconds rolls attackChance. In range and
	/// aligned leads to the wind-up; misaligned or a failed roll leads to STEP_AWAY; out of range
	/// leads to IDLE, which then chooses RUN.
	/// </summary>
	protected override void ManageWait() {
		base.ManageWait();
		if(abnormalStatus != null && abnormalStatus.StayIdle) {
			return;
		}

		if(targetUnit != null) {
			if(!targetUnit.isDied) {
				float distx = playerUnit.transform.position.x - this.transform.position.x;
				if(distx >= 0) {
					this.sprite.transform.localScale = new Vector3(-1, 1, 1);
				} else {
					this.sprite.transform.localScale = new Vector3(1, 1, 1);
				}
			}
			if((stateElapsed * 1000) >= randomDelay) {
				int randomChance = Random.Range(0, 100);
				float distx = targetUnit.colTarget.position.x - this.colTarget.position.x;
				float heightDist = targetUnit.colTarget.position.y - this.colTarget.position.y;
				if(randomChance <= this.attackChance) { 
					distx = (distx > 0) ? distx : -distx;
					heightDist = (heightDist > 0) ? heightDist : -heightDist;
					if(distx < startAttackRange[attackCombo] && !targetUnit.isDied) {
						if(heightDist <= 1 || this.transform.position.y >= this.unitBound.y) {
							RandomAttack();
							PrepareAttack();
						} else {
							SetState(STEP_AWAY);
						}
					} else {
						SetState(IDLE);
					}
				} else {
					SetState(STEP_AWAY);
				}
			}
		}
	}

	protected virtual void RandomAttack() {

	}

	/// <summary>
	/// Damage is uniform in 75%..125% of the combo's power and truncated; 30 of 100 rolls crit at
	/// 1.5x. Power 20 gives 15..25, and a crit on 20 gives 30. A hit also needs range + 0.2,
	/// correct facing or x within 1, height under 2, and no hitProtection.
	/// </summary>
	protected virtual void AttackPlayer(float knockbackPower = 1.2f, int attackMode = -1) {
		BelviriaUnit trg = targetUnit;
		if(trg != null) {
			if(!trg.isDied) {
				float distx = trg.colTarget.position.x - this.colTarget.position.x;
				float heightDist = trg.colTarget.position.y - this.colTarget.position.y;
				int randomCrit = Random.Range(0, 100);
				bool crit = randomCrit < 30;
				attackPower = this.attackPowers[this.attackCombo];
				int damage = (int)Random.Range(attackPower * 0.75f, attackPower * 1.25f);
				if(crit) {
					damage = (int)(damage * 1.5f);
				} 
				distx = (distx > 0) ? distx : -distx;
				heightDist = (heightDist > 0) ? heightDist : -heightDist;
				if(distx < (this.attackRange[this.attackCombo] + 0.2f) && !trg.hitProtection) {
					if(EnableAttack() || distx <= 1) {
						if(heightDist < 2) {
							this.damagePlayer = true;
							trg.GetDamage(damage, this, attackMode, crit, 0, 0, null, knockbackPower);
							AdditionalAttackEffect();
						}
					}
				}
			} else {
				SetState(STEP_AWAY);
			}
		}
	}

	protected virtual void AdditionalAttackEffect() {

	}

	/// <summary>
	/// Non-boss units lose a pending wind-up when hit; bosses keep attacking through damage.
	/// </summary>
	public override void GetDamage(int damage, BelviriaUnit _attackingUnit, int attackMode, bool crit, float targetX, float targetY, BelviriaSkillData skillData = null, float knockbackPower = 0)
	{
		base.GetDamage (damage, _attackingUnit, attackMode, crit, targetX, targetY, skillData, knockbackPower);
		if(hpBar != null) {
			hpBar.UpdateHP(curHP, maxHP);
		}
		if(unitMode != BelviriaUnit.BOSS) {
			prepareToAttack = false;
		}
	}

	/// <summary>
	/// True when the transform's x scale sign points at the target: negative with the target to the
	/// right, positive with it to the left.
	/// </summary>
	protected virtual bool EnableAttack() {
		float distx = targetUnit.transform.position.x - this.transform.position.x;
		if((distx >= 0 && this.transform.localScale.x < 0) || (distx < 0 && this.transform.localScale.x > 0)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// On its first call it picks a destination, away from a live target or anywhere inside
	/// unitBound for a dead one. Later calls interpolate linearly over moveDistance / RunSpeed
	/// seconds, with z following y. Finishing or tripping a bound check returns to WAIT.
	/// </summary>
	protected override void ManageStepAway() {
		base.ManageStepAway();
		if(prepareToAttack) {
			return;
		}
		if(targetUnit != null) {
			float distx = targetUnit.transform.position.x - this.transform.position.x;
			float disty = 0;
			int dirx = (distx >= 0) ? -1 : 1;
			if(!startMoving) {
				if(!targetUnit.isDied) {
					targetPosition.x = this.transform.position.x + Random.Range(3, stepAwayDistance) * dirx;
					targetPosition.y = this.transform.position.y + Random.Range(-stepAwayDistance , stepAwayDistance);
				} else {
					targetPosition.x = Random.Range(unitBound.x, unitBound.width);
					targetPosition.y = Random.Range(unitBound.y, unitBound.height);
				}
				distx = targetPosition.x - this.transform.position.x;
				disty = targetPosition.y - this.transform.position.y;
				if(distx >= 0) {
					this.sprite.transform.localScale = new Vector3(-1, 1, 1);
				} else {
					this.sprite.transform.localScale = new Vector3(1, 1, 1);
				}
				startPosition.x = this.transform.position.x;
				startPosition.y = this.transform.position.y;
				moveDistance = Mathf.Sqrt(distx*distx + disty*disty);
				travelledTime = 0;
				travelTime = moveDistance / this.RunSpeed;
				startMoving = true;
			} else {
				travelledTime = Mathf.Min(travelTime, travelledTime + Time.deltaTime);
				pxMove = travelledTime / travelTime;
				float newposX = startPosition.x + ((targetPosition.x - startPosition.x) * pxMove);
				float newposY = startPosition.y + ((targetPosition.y - startPosition.y) * pxMove);
				this.transform.position = new Vector3(newposX, newposY, newposY);
				bool finish = false;
				if(this.transform.position.x < this.unitBound.x) {
					finish = true;
				}
				if(this.transform.position.x > this.unitBound.width) {
					finish = true;
				}
				if(this.transform.position.y > this.unitBound.y) {
					finish = true;
				}
				if(this.transform.position.y < unitBound.height) {
					finish = true;
				}
				if(travelledTime >= travelTime || finish) {
					SetState(WAIT);
				}
			}
		} else {
			SetState(IDLE);
		}
	}
}
