/*
 * Controls the player's sword heroine on top of BelviriaUnit. Update regenerates HP and MP on timers,
 * runs the active sword-skill callback, calls the base update, then switches between RUN and IDLE
 * from the controller. Attack starts a combo step or queues the next one. ManageAttack tweens a
 * short step and, on chosen animation frames, calls AttackEnemy to hit every enemy in reach.
 * AnimationComplete then moves attackCombo on through attackCombos or drops back to idle. Sword
 * skills jump attackCombo to a high step and install swordSkillFunction, while cast skills go
 * through ManageCast, ManageCastFinish and ExecuteCurrentSkill.
 */
using UnityEngine;
using System;
using System.Xml;

public class BelviriaElena : BelviriaUnit {
	
	//= Skill level
	public int curSkillLevel = 0;
	public int curSkillMana = 0;
	
	//= For Skill Effect
	public tk2dSprite castImg;
	public tk2dSprite castBG;
	
	
	//= AttackComos
	protected string[] attackCombos = new string[8]{ string.Empty, "attack1", "attack2", "attack3", "attack4", "attack5", "attack6", "attack7"};
	/// <summary>
	/// Identity table used after clamping to pick slash, voice and swing sounds by combo step.
	/// </summary>
	protected int[] attackIndex = new int[8] { 0, 1, 2, 3, 4, 5, 6, 7};
	
	/// <summary>
	/// Accumulates milliseconds (deltaTime × 1000) in Update; ResetUnit zeroes it.
	/// </summary>
	private float attackElapsed = 0f;
	
	//= Bool
	private bool animating = false;
	
	//= SwordSkillAttribute
	protected Action swordSkillFunction = null;
	protected float swordSkillDelay = 0f;
	protected float swordSkillElapsed = 0f;
	protected bool startSkillDamage = false;
	/// <summary>
	/// ManageShadowShift counts this up to 0.2 s after startSkillDamage turns on, and fires one hit
	/// when it crosses that mark.
	/// </summary>
	protected float damageOverTimeElapsed = 0f;
	protected float damageOverTimeDelay = 0f;
	/// <summary>
	/// Distance of the dash requested on frame 5 of combo step 6, covered over 0.1 s.
	/// </summary>
	protected float shiftSkillDistance = 20f;
	/// <summary>
	/// Taken in the same frame the dash tween is requested. The later shift hit uses the distance
	/// covered since then as its reach: a 12-unit move hits enemies up to 12 units away on x.
	/// </summary>
	private float startShiftX;
	/// <summary>
	/// Set by SetSwordSkill. Attack clears it when a fresh combo starts, and a shift hit clears it
	/// after striking.
	/// </summary>
	private BelviriaSkillData curSwordSkillData = null;
	
	//= Max critical count
	private int curMaxCrit = 0;
	
	//= Sharp bash in use
	private bool useSharpBash = false;
	
	
	//= for regeneration
	private float hpRegenElapsed = 0f;
	private float mpRegenElapsed = 0f;
	
	
	/// <summary>
	/// Each regen tick restores 1% of the maximum. With a maximum HP of 250 that gives (int)2.5 = 2
	/// HP every 3 s; a maximum under 100 restores nothing.
	/// </summary>
	private float hpPercentage = 0.01f;
	private float mpPercentage = 0.01f;
	private float hpRegenDelay = 3f;
	private float mpRegenDelay = 4f;
	
	//= Audio
	public AudioClip footStep;
	public AudioClip criticalSound;
	public AudioClip hitSound;
	public AudioClip flinchSound;
	public AudioClip dieSound;
	
	public AudioClip hitIceSound;
	public AudioClip hundredSlashSound;
	public AudioClip swordShiftSlashSound;
	public AudioClip sharpBashHitSound;
	public AudioClip iceSlashSound;
	
	//==================================================================================================//
	//================================== start, initialization =========================================//
	//==================================================================================================//
	protected override void Start() {
		shadowYOffset = -0.1f;
		
		base.Start();
		// Equals 7 because slot 0 is empty; AnimationComplete wraps attackCombo back to 1 once it
		// passes this.
		totalAttack = attackCombos.Length -1;
		RunSpeed = 15;
		unitClan = FRIEND;
			
		// Enable calls Start again, so these null checks keep references that are already set
		// instead of fetching them again.
		if(audio == null) {
			audio = GetComponent<AudioSource>();
		}
		
		// AttackEnemy needs this to report critical-streak achievements.
		if(acvController == null) {
			acvController = BelviriaAchievementController.core;
		}
	}
	
	//==================================================================================================//
	//================================== Abnormal Status ===============================================//
	//==================================================================================================//
	public override void SetAbnormal(BelviriaAbnormal abnormal) {
		base.SetAbnormal(abnormal);
		
		if(abnormalStatus != null) {
			if(abnormalStatus.aType == BelviriaAbnormal.STUNNED) {
				BelviriaGamePlay.instance.SetAbnormalInd("STUN");
			}
			else if(abnormalStatus.aType == BelviriaAbnormal.FREEZE) {
				BelviriaGamePlay.instance.SetAbnormalInd("FROZEN");
			}
			else if(abnormalStatus.aType == BelviriaAbnormal.POISONED) {
				BelviriaGamePlay.instance.SetAbnormalInd("POISON");
			}
			else if(abnormalStatus.aType == BelviriaAbnormal.SHOCKED) {
				BelviriaGamePlay.instance.SetAbnormalInd("PARALYZE");
			}
		}
	}
	
	/// <summary>
	/// Clears the HUD label, guarded because the gameplay instance may be absent.
	/// </summary>
	public override void FinishAbnormal() {
		base.FinishAbnormal();
		if(BelviriaGamePlay.instance != null) {
			BelviriaGamePlay.instance.SetAbnormalInd(string.Empty);
		}
	}
	
	/// <summary>
	/// When the new status immobilizes, the cast bar, the skill flags and the combo are all reset,
	/// so the next Attack starts again from step 1.
	/// </summary>
	protected override void GetAbnormal(BelviriaAbnormal abnormal) {
		base.GetAbnormal(abnormal);
		
		if(IsImmobilized()) {
			CastBarFinish();
			IsUsingSkill = false;
			IsUsingSpecialSkill = false;
			isHitting = 0;
			attackCombo = 1;
			isAttacking = false;
		}
	}
	
	//==================================================================================================//
	//================================== Destroy =======================================================//
	//==================================================================================================//
	public void Destroy() {
		if(weapon != null) {
			// The animator lives on the sword object, and InitEquipment rebuilds only when weapon
			// is null, so both references are dropped together.
			weaponAnim = null;
			Destroy(weapon.gameObject);
			weapon = null;
		}
		
		this.transform.localScale = Vector3.one;
		this.sprite.Sprite.color = normal;
		hitProtection = false;
		sprite.Stop();
		
		if(abnormalStatus != null) {
			abnormalStatus.Finish();
		}
		
		if(BelviriaSkillEffect.core.IsBlindShowing) {
			BelviriaSkillEffect.core.HideBlind();
		}
	}
	
	
	//==================================================================================================//
	//==================================Skill framework=================================================//
	//==================================================================================================//
	
	//= Skill
	public void SetSwordSkill(BelviriaSkillData swordSkill) {
		curSwordSkillData = swordSkill;
	}
	
	//==================================================================================================//
	//================================== Technical Function ============================================//
	//==================================================================================================//
	public override void InitEquipment() {
		if(weapon != null) {
			return;
		}
		// Requires an entry at index 0 of equipment.
		string id = equipment[0].id;
		
		tk2dSpriteAnimator swordAnimator = BelviriaResource.instance.GetSword().GetComponent<tk2dSpriteAnimator>();

		GameObject weaponSprite = new GameObject("Sword_"+id);
		weaponSprite.transform.parent = this.transform;
		weaponSprite.layer  = 8;
				
		weaponSprite.AddComponent<tk2dSprite>();
		weapon = weaponSprite.AddComponent<BelviriaSword>();
		weaponAnim = weaponSprite.AddComponent<tk2dSpriteAnimator>();
		weaponAnim.Library = swordAnimator.Library;
		int last = 14;
		for(int i = 0; i < last; i ++) {
			tk2dSpriteAnimationClip clip = weaponAnim.GetClipById(i);
			int length = clip.frames.Length;
			for(int j = 0; j < length; j++) {
				tk2dSpriteAnimationFrame frame = clip.GetFrame(j);
				string originalName = frame.spriteCollection.spriteDefinitions[frame.spriteId].name;
				// The sprite name is split on underscores, its first part is replaced by the id,
				// and only the first three parts are kept. For example, "a_attack_03" with id "s2"
				// becomes "s2_attack_03". Names with fewer than three parts would throw here.
				string[] names = originalName.Split(new char[] {'_'});
				names[0] = id;
				string joinedName = names[0] + "_" + names[1] + "_" + names[2];
				frame.spriteId = frame.spriteCollection.GetSpriteIdByName(joinedName);
			}
		}
		
		weapon.transform.localPosition = swordPosition;
		weapon.transform.localScale = this.transform.localScale;
		sprite.Stop();
		sprite.Play(IDLE);
		// Only the x scale takes the ratio from BelviriaGameData.
		weaponAnim.transform.localScale = new Vector3(BelviriaGameData.GetRatio(), 1, 1);
		
		CreateWeaponShadow(weaponAnim);
		weaponAnim.Play(IDLE);
	}
	
	/// <summary>
	/// At the end of an attack or special clip, a queued attack goes on to the next step, wrapping
	/// from 7 back to 1; otherwise the unit returns to idle with combo 1. A finished flinch also
	/// returns to idle and restores the normal colour.
	/// </summary>
	protected override void AnimationComplete(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
		if(arg1.CurrentClip.name.IndexOf(ATTACK) != -1 || arg1.CurrentClip.name.IndexOf("special") != -1) {
			if(executeNextAttack) {
				executeNextAttack = false;
				isAttacking = false;
				isHitting = 0;
				
				attackCombo++;
				if(attackCombo > totalAttack) {
					attackCombo = 1;
				}
				SetState(attackCombos[attackCombo]);
			} 
			else { 
				// Clearing the callback stops Update from running the skill manager after its
				// animation has ended.
				if(IsUsingSkill) {
					IsUsingSkill = false;
					swordSkillFunction = null;
				}
				isAttacking = false;
				lastAttackCombo = string.Empty;
				isHitting = 0;
				attackCombo = 1;
				SetState(IDLE);
			}
			
			if(weapon != null) {
				// Puts the sword back at z −1 after any attack clip, undoing the z 1 set during
				// combo step 5.
				swordPosition.z = -1f;
				weapon.transform.localPosition = swordPosition;
			}
		}
		else if(arg1.CurrentClip.name == FLINCH) {
			SetState(IDLE);
			sprite.Sprite.color = normal;
		}
	}
	
	protected override void GenerateSprite() {
		// Starts with x scale −1, the value the run code sets when moving right.
		sprite.transform.localScale = new Vector3(-1, 1, 1);
	}
	
	protected override void AdditionalObject() {
		castBG.gameObject.SetActive(false);
		castImg.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Parses the XML and walks the child nodes of its root element. Each node needs id, name,
	/// desc and type attributes; the skill object comes from BelviriaResource by id, is filled in and
	/// appended, so a repeated id is added twice.
	/// </summary>
	public override void LoadSkill(TextAsset skillXMLData) {
		XmlDocument xDoc = new XmlDocument();
		xDoc.LoadXml(skillXMLData.text);
		XmlNodeList nodes = xDoc.DocumentElement.ChildNodes;
		
		foreach(XmlNode nd in nodes) {
			string skillId = nd.Attributes["id"].Value;
			
			var skill = BelviriaResource.instance.GetSkill(skillId);
			
			skill.id = skillId;
			skill.entName = nd.Attributes["name"].Value;
			skill.desc = nd.Attributes["desc"].Value;
			skill.type = nd.Attributes["type"].Value;
			skills.Add(skill);
		}
	}
	
	/// <summary>
	/// Turns mastery skill levels into bonuses, using 0 for any skill not learned, then shows the
	/// object and runs Start again. AttackEnemy adds swordMasteryDamage as a flat amount.
	/// </summary>
	public void Enable() {
		var swordMasterySkillData = BelviriaSkill.GetSkillData(N_Skills.Skill.swordMastery.ToString());
		var forceMasterySkillData = BelviriaSkill.GetSkillData(N_Skills.Skill.forceMastery.ToString());
		
		if(swordMasterySkillData.Level > 0) {
			swordMasteryDamage = swordMasterySkillData.InitDamage();
		}
		else {
			swordMasteryDamage = 0;
		}
		if(forceMasterySkillData.Level > 0) {
			forceMasteryPercentageDamage = BelviriaSkill.GetSkillData(N_Skills.Skill.forceMastery.ToString()).InitDamage();
		}
		else {
			forceMasteryPercentageDamage = 0;
		}
		
		if(BelviriaGameData.showLogs) {
			Debug.Log("Buffed from Sword Mastery : " + swordMasteryDamage);
		}
		
		this.gameObject.SetActive(true);
		Start();
	}
	
	public void Disable() {
		this.gameObject.SetActive(false);
	}
	
	public override void LoadGameSkill() {
	}
	
	public override void LoadEquipment() {
		
	}
	
	public override void LoadAttributes() {
	}
	
	//==================================================================================================//
	//================================== Enhanced Framework ============================================//
	//==================================================================================================//
	public override BelviriaSkill GetSkill(string id) {
		int length = skills.Count;
		for(int i = 0; i < length; i ++) {
			if(skills[i].id == id) {
				return skills[i];
			}
		}
		return null;
	}
	
	public override void Attack() {
		// Attacks are accepted only from run, idle or an attack state, and never while immobilized
		// or using a sword skill.
		if(curState != RUN && curState != IDLE && curState.IndexOf(ATTACK) == -1) {
			return;
		}
		
		if(IsImmobilized() || IsUsingSkill)
			return;
		
		// Lets the first AttackEnemy of this press play a voice line.
		lockSound = false;
		if(!isAttacking) {
			curSwordSkillData = null;//given in skill it will reset by finish animation
			// With no attack running, combo step 1 starts unless a queued attack is pending.
			if(!executeNextAttack) {
				isHitting = 0;
				attackCombo = 1;
				SetState(attackCombos[attackCombo]);
			}
		}
		else {
			// Queuing works only once the current clip reaches frame 1 on steps 1 and 2, or frame
			// 3 on step 3. Step 4 and above cannot queue, so pressed combos chain at most 1 → 2 →
			// 3 → 4.
			if(attackCombo == 1) {
				if(sprite.CurrentFrame >= 1) {
					executeNextAttack = true;
				}
			}
			else if(attackCombo == 2) {
				if(sprite.CurrentFrame >= 1) {
					executeNextAttack = true;
				}
			}
			else if(attackCombo == 3) {
				if(sprite.CurrentFrame >= 3) {
					executeNextAttack = true;
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Shared setup for sword skills. IsUsingSkill blocks Attack and running and enables
	/// swordSkillFunction in Update. canBeInterupted false makes flinch and BreakAnySpell leave the
	/// skill alone.
	/// </summary>
	private void InitSwordSkillAttribute() {
		lockSound = false;
		swordSkillDelay = 0f;
		swordSkillElapsed = 0f;
		startSkillDamage = false;
		damageOverTimeElapsed = 0f;
		damageOverTimeDelay = 0f;
		
		// −1 never equals an animation frame, so the first hit frame of the skill clip always
		// fires.
		isHitting = -1;
		IsUsingSkill = true;
		canBeInterupted = false;
	}
	
	public void ShadowShift() {
		InitSwordSkillAttribute();
		
		attackCombo = 6;
		SetState(attackCombos[attackCombo]);
		
		swordSkillFunction = ManageShadowShift;
	}
	
	/// <summary>
	/// Uses the same clip and manager as ShadowShift; the ice behaviour comes from
	/// curSwordSkillData having the id "iceSlash" in ManageAttack and AttackEnemy.
	/// </summary>
	public void IceSlash() {
		InitSwordSkillAttribute();
		
		attackCombo = 6;
		SetState(attackCombos[attackCombo]);
		
		swordSkillFunction = ManageShadowShift;
	}
	
	/// <summary>
	/// Step 7 hits on the eight odd frames 1 to 15 of its clip.
	/// </summary>
	public void HundredSlash() {
		InitSwordSkillAttribute();
		
		attackCombo = 7;
		SetState(attackCombos[attackCombo]);
		
		swordSkillFunction = ManageHundredSlash; 
		
		audio.PlayOneShot(hundredSlashSound);
	}
	
	/// <summary>
	/// Step 5 hits once on frame 5, and useSharpBash makes that hit count as critical.
	/// </summary>
	public void SharpBash() {
		InitSwordSkillAttribute();
		
		attackCombo = 5;
		SetState(attackCombos[attackCombo]);
		
		swordSkillFunction = ManageSharpBash; 
		
		useSharpBash = true;
	}
	
	/// <summary>
	/// Only prepares the shared skill state and callback; the seven-sword cast itself runs through
	/// ManageCast and ExecuteCurrentSkill.
	/// </summary>
	public void SevenSword() {
		InitSwordSkillAttribute();
		
		swordSkillFunction = ManageSevenSword; 
	}
	
	
	private void ManageShadowShift() {
		// The guard stops counting at 0.2 s, so exactly one shift hit fires per skill use. Only
		// InitSwordSkillAttribute resets the timer.
		if(startSkillDamage && damageOverTimeElapsed < 0.2f) {
			damageOverTimeElapsed += Time.deltaTime;
			if(damageOverTimeElapsed >= 0.2f) {
				AttackEnemy(true, curSwordSkillData);
			}
		}
	}
	
	private void ManageHundredSlash() {
	}
	
	private void ManageSharpBash() {
		
	}
	
	private void ManageSevenSword() {
	}
	
	protected override void ManageAttack() {
		// Clamps the step to a table index; attackCombo 0, which ManageFlinch leaves behind, maps
		// to index 0.
		int which = attackCombo - 1;
		int length = attackIndex.Length;
		if(which < 0) which = 0; if(which >= length) which = length - 1;
		//Animate a HitCanvas
		swordSlash.Animate(attackIndex[which], sprite.CurrentFrame);
		
		// On the first frame of a step, the unit moves forward unless it stands at the horizontal
		// edge of unitBound in the direction it faces.
		if(!isAttacking) {
			isAttacking = true;
			bool possibleStep = true;
			if(this.transform.localScale.x < 0) {
				if(this.transform.position.x >= unitBound.width) {
					possibleStep = false;
				}
			}
			else {
				if(this.transform.position.x <= unitBound.x) {
					possibleStep = false;
				}
			}
			if(possibleStep) {
				//step
				float step = -sprite.transform.localScale.x * ATTACK_STEP;
				float inputDirX = BelviriaGamePlay.instance.gameController.distanceX;
				if(inputDirX != 0) {
					inputDirX = inputDirX > 0f ? 1 : -1;
					step = inputDirX * ATTACK_STEP;
					if(sprite.transform.localScale.x != -inputDirX) {
						sprite.transform.localScale = new Vector3(-inputDirX, 1, 1);
					}
				}
				
				// Steps 1 to 3 move one step, steps 4 and 5 move two, and step 6 moves one over
				// 0.2 s; step 7 does not move.
				if(attackCombo <= 3) {
					Tween(this.transform.position.x + step, .1f);
				}
				else if(attackCombo == 4) {
					Tween(this.transform.position.x + step * 2, .1f);
				}
				else if(attackCombo == 5) {
					// Step 5 moves the sword to z 1. Frame 5 sets it back to −1, other frames
					// return it to 1, and AnimationComplete ends at −1.
					swordPosition.z = 1f;
					weapon.transform.localPosition = swordPosition;
					
					Tween(this.transform.position.x + step * 2, .1f);
				}
				else if(attackCombo == 6) {
					
					Tween(this.transform.position.x + step, .2f);
				}
			}
		}
		
		// isHitting stores the frame that last hit, so each hit frame fires once even when
		// ManageAttack runs several times during the same animation frame.
		if(isHitting != sprite.CurrentFrame) {
			if(attackCombo == 1) {
				if(sprite.CurrentFrame == 3) {
					isHitting = sprite.CurrentFrame;
					lockSound = false;
					AttackEnemy();
				}
			}
			else if(attackCombo == 2) {
				if(sprite.CurrentFrame == 2) {
					isHitting = sprite.CurrentFrame;
					lockSound = false;
					AttackEnemy();
				}
			}
			else if(attackCombo == 3) {
				if(sprite.CurrentFrame == 1 || sprite.CurrentFrame == 3 || sprite.CurrentFrame == 5) {
					isHitting = sprite.CurrentFrame;
					lockSound = false;
					AttackEnemy();
				}
			}
			else if(attackCombo == 4) {
				if(sprite.CurrentFrame == 2) {
					isHitting = sprite.CurrentFrame;
					lockSound = false;
					AttackEnemy();
				}
			}
			else if(attackCombo == 5) {
				if(sprite.CurrentFrame == 5) {
					swordPosition.z = -1f;
					weapon.transform.localPosition = swordPosition;
				}
				else if(swordPosition.z == -1f) {
					swordPosition.z = 1f;
					weapon.transform.localPosition = swordPosition;
				}
				
				if(sprite.CurrentFrame == 5) {
					isHitting = sprite.CurrentFrame;
					lockSound = false;
					AttackEnemy(false, curSwordSkillData);
				}
			}
			else if(attackCombo == 6) {
				// On step 6, frame 2 deals the normal skill hit. Frame 5 starts the dash and the
				// damage window that ManageShadowShift ends with a shift hit 0.2 s later. Skill
				// sounds play only when skill data is set, and ice slash adds its own clip.
				if(sprite.CurrentFrame == 2 || sprite.CurrentFrame == 5) {
					isHitting = sprite.CurrentFrame;
					if(isHitting == 5) {
						startSkillDamage = true;
						Tween(this.transform.position.x + -sprite.transform.localScale.x * shiftSkillDistance, .1f);
						startShiftX = this.transform.position.x;
						
						if(curSwordSkillData != null) {
							
							if(curSwordSkillData.id == "iceSlash") {
								audio.PlayOneShot(iceSlashSound);
							}
							audio.PlayOneShot(swordShiftSlashSound);
						}
					}
					if(isHitting == 2) {
						AttackEnemy(false, curSwordSkillData);
					}
				}
			}
			else if(attackCombo == 7) {
				if(sprite.CurrentFrame == 1 || sprite.CurrentFrame == 3 || sprite.CurrentFrame == 5 || sprite.CurrentFrame == 7 || sprite.CurrentFrame == 9 || sprite.CurrentFrame == 11 || sprite.CurrentFrame == 13 || sprite.CurrentFrame == 15) {
					isHitting = sprite.CurrentFrame;
					lockSound = false;
					AttackEnemy(false, curSwordSkillData);
				}
			}
		}
	}
	
	/// <summary>
	/// Runs the base flinch first; the flinch sound and HUD notice are skipped while an
	/// uninterruptible skill is running.
	/// </summary>
	protected override void AdditionalFlinchAction() {
		base.AdditionalFlinchAction();
		if(IsUsingSkill && !canBeInterupted) {
			return;
		}
		
		audio.PlayOneShot(flinchSound);
		BelviriaGamePlay.instance.GetFlinch();
	}
	
	/// <summary>
	/// Trail particles follow the combo only when the user's sword-particle setting is on.
	/// </summary>
	public void TriggerCombo(int combo) {
		if(BelviriaUserData.core.swordParticle) {
			swordSlash.SetParticleBasedOnCombo(combo);
		}
	}
	
	//==================================================================================================//
	//===================================Override Function =============================================//
	//==================================================================================================//
	public override void GetDamage(int damage, BelviriaUnit _attackingUnit, int attackMode, bool crit, float targetX, float targetY, BelviriaSkillData skillData = null, float knockbackPower = 0) {
		
		int chanceHit = UnityEngine.Random.Range(0, 100);
		if(chanceHit < 10) {
			damage = 0;
		}
		
		base.GetDamage(damage, _attackingUnit, attackMode, crit, targetX, targetY, skillData, knockbackPower);
	}
	
	
	public override void Died() {
		base.Died();
		audio.PlayOneShot(dieSound);
		
		if(weapon != null) {
			swordPosition.z = 1f;
			weapon.transform.localPosition = swordPosition;
		}
		BelviriaGamePlay.instance.PlayerDied();
	}
	
	//==================================================================================================//
	//===================================Reset Unit=====================================================//
	//==================================================================================================//
	public override void ResetUnit() {
		base.ResetUnit();
		
		if(weapon != null) {
			swordPosition.z = -1f;
			weapon.transform.localPosition = swordPosition;
		}
		
		attackElapsed = 0f;
		
		executeNextAttack = false;
		attackCombo = 1;
		isHitting = 0;
		
		swordSkillElapsed = 0f;
		startSkillDamage = false;
		curCastSkill = null;
		IsUsingSkill = false;
		curSwordSkillData = null;
		lockSound = false;
		
		if(BelviriaGamePlay.instance != null) {
			BelviriaGamePlay.instance.SetAbnormalInd(string.Empty);
		}
	}
	
	/// <summary>
	/// Plays one voice line per lockSound cycle, then tests every object tagged Enemy. Each
	/// candidate gets rolled damage and a critical roll, and must be within 2 units vertically and
	/// on the allowed side to be hit. Afterwards the sound and the critical streak are updated.
	/// </summary>
	private void AttackEnemy(bool swordShift = false, BelviriaSkillData _swordSkill = null) {
		if(!lockSound) {
			lockSound = true;
			
			// Voice index is attackCombo − 1, or attackCombo − 3 for ice slash, clamped to
			// voiceSounds. Ice slash on step 6 gives 3.
			int voiceOffset = 1;
			if(curSwordSkillData != null) {
				if(curSwordSkillData.id == "iceSlash") {
					voiceOffset += 2;
				}
			}
			
			int which = attackCombo - voiceOffset;
			int length = voiceSounds.Count;
			if(which < 0) which = 0; if(which >= length) which = length - 1;
			if(voiceSounds[attackIndex[which]] != null) {
				audio.PlayOneShot(voiceSounds[attackIndex[which]]);
			}
		}
		
		bool critical = false;
		bool hitEnemy = false;
		
		bool playCritical = false;
		
		
		var enemies = GameObject.FindGameObjectsWithTag("Enemy");
		var enemyCount = enemies.Length;
		for(int i = 0; i < enemyCount; i ++) {
			BelviriaEnemy enemy = enemies[i].GetComponent<BelviriaEnemy>();
			float angleAccept = attackAngle[attackCombo];
			if(enemy != null && !enemy.isDied && !enemy.hitProtection) {
				float distX = enemy.transform.position.x - this.transform.position.x;
				float distY = enemy.transform.position.y - this.transform.position.y;
				float absX = distX > 0 ? distX : -distX;
				float absY = distY > 0 ? distY : -distY;
				
				// Grows the sword box by 2 on x and y; the extra 10 on z for both boxes keeps
				// depth differences from blocking the overlap.
				Bounds swordAnimBounds = weaponAnim.GetComponent<Renderer>().bounds;
				swordAnimBounds.Expand(new Vector3(2f, 2f, 10f));
				Bounds enemyAnimBounds = enemy.GetComponent<Renderer>().bounds;
				enemyAnimBounds.Expand(new Vector3(0, 0, 10f));
				
				// An enemy is a candidate when the boxes overlap, when its x distance is under
				// this step's attackRange, or when any enemy qualifies during a skill's damage
				// window.
				if(swordAnimBounds.Intersects(enemyAnimBounds) || absX < attackRange[attackCombo] || (IsUsingSkill && startSkillDamage)) {
					int damage = 0;
					
					// Example: attack 100 × modifier 1.2 = 120; skill curDamage 150 gives 180;
					// mastery 10 gives 190. The integer Random.Range between 95 and 285 excludes
					// the maximum. A critical multiplies by 1.5. A critical value of 20 gives a
					// 20% chance.
					damage = (int)(attributes[BelviriaAttribute.ATK].GetModifiedValue() * attackModifier[attackCombo]);
					if(_swordSkill != null) {
						damage = (int)(_swordSkill.curDamage * 0.01 * damage);
					}
					damage = damage + swordMasteryDamage;
					
					int damageMin = (int)(damage * 0.5f);
					int damageMax = (int)(damage * 1.5f);
					
					float finalDamage = UnityEngine.Random.Range(damageMin, damageMax);
					
					critical = UnityEngine.Random.Range(0, 100) < attributes[BelviriaAttribute.CRIT].GetModifiedValue();
					if(critical) 
						playCritical = true;
					if(critical)
						finalDamage *= 1.5f;
					
					if(absY < 2f) {
						if(!swordShift) {
							
							// Knockback is set per step; step 7 keeps 0.
							float knockbackPower = 0;
							
							if(attackCombo <= 2) {
								knockbackPower = 1.2f;
							}
							else if(attackCombo == 3) {
								knockbackPower = 0.5f;
							}
							else if(attackCombo == 4) {
								knockbackPower = 2.5f;
							}
							else if(attackCombo == 5) {
								knockbackPower = 3;
							}
							else if(attackCombo == 6) {
								knockbackPower = 2;
							}
							
							
							// An enemy to the left is hit only when the unit's x scale is at least
							// 1, and one to the right only when it is at most −1. An enemy at
							// exactly the same x is never hit here.
							if(distX < 0) {
								if(this.transform.localScale.x >= 1) {
									hitEnemy = true;
									
									enemy.GetDamage((int)finalDamage, this, -1, critical, 0f, 0f, _swordSkill, knockbackPower);
									
									BelviriaGamePlay.ShowCombo();
								}
							}
							else if(distX > 0) {
								if(this.transform.localScale.x <= -1) {
									hitEnemy = true;
									
									enemy.GetDamage((int)finalDamage, this, -1, critical, 0f, 0f, _swordSkill, knockbackPower);
									
									BelviriaGamePlay.ShowCombo();
								}
							}
						} else {
							// Skips an enemy when distX ≤ 0 with x scale ≥ 1, or distX ≥ 0 with x
							// scale ≤ −1. The rest must lie within the distance covered since
							// startShiftX.
							if(!(distX <= 0 && this.transform.localScale.x >= 1) && !(distX >= 0 && this.transform.localScale.x <= -1)) {
								float deltaX = this.transform.position.x - startShiftX;
								deltaX = deltaX > 0 ? deltaX : -deltaX;
								if(absX <= deltaX) {
									hitEnemy = true;
						
									// Only cleavySlash and iceSlash deal damage here; iceSlash
									// uses attack mode 2 and freezes for effectDuration. Any other
									// id, or null, marks a hit and shows a combo without calling
									// GetDamage.
									if(_swordSkill != null) {
										if(_swordSkill.id == "cleavySlash") {
											enemy.GetDamage((int)finalDamage, this, -1, critical, 0f, 0f, _swordSkill, 2.0f);
										}
										else if(_swordSkill.id == "iceSlash") {
											enemy.GetDamage((int)finalDamage, this, DMG_WATER, critical, 0f, 0f, _swordSkill, 2.0f);
											InflictFreeze(enemy, _swordSkill.effectDuration);
										}
									}
									// Later enemies in this loop still receive _swordSkill,
									// because only the field is cleared.
									curSwordSkillData = null;
									BelviriaGamePlay.ShowCombo();
								}
							}
						}
					}
				}
			}
		}
		
		if(hitEnemy) {
			// A landed critical or sharp bash extends the streak. Going past the stored
			// MaxCritical saves it and checks an achievement key: a streak of 5 over a stored 4
			// checks "crit5".
			if(playCritical || useSharpBash) {
				audio.PlayOneShot(criticalSound);
				curMaxCrit++;
				if(curMaxCrit > BelviriaUserData.core.MaxCritical) {
					BelviriaUserData.core.MaxCritical = curMaxCrit;
					
					acvController.CheckAchievement("crit"+curMaxCrit, "Critical");
				}
			}
			else {
				curMaxCrit = 0;//Set max critical to zero;
				audio.PlayOneShot(hitSound);
			}
		}
		else {
			// When nothing was hit, the step's swing sound plays instead; the index is clamped by
			// attackIndex but reads attackSounds.
			int which = attackCombo - 1;
			int length = attackIndex.Length;
			if(which < 0) which = 0; if(which >= length) which = length - 1;
			if(attackSounds[attackIndex[which]] != null) {
				audio.PlayOneShot(attackSounds[attackIndex[which]]);
			}
		}
		//================== End of angle hit enemy checking ====================
		
		useSharpBash = false;
	}
	
	protected override void ManageFlinch() {
		base.ManageFlinch();
		lastAttackCombo = string.Empty;
		// Leaves the step at 0; the next fresh Attack sets it to 1.
		attackCombo = 0;
		isHitting = 0;
		isAttacking = false;
	}
	
	protected override void ManageIdle() {
	}
	
	//==================================================================================================//
	//===================================Enhanced Technical Function====================================//
	//==================================================================================================//
	
	public override void SetState(string newState) {
		base.SetState(newState);
		
		if(curState.IndexOf(ATTACK) == -1) {
			swordSlash.DisableSlash();
			if(BelviriaUserData.core.swordParticle) {
				swordSlash.SetParticleToAnim();
				if(curState.IndexOf(CAST) == -1) {
					swordSlash.EnableParticle();
				}
				else {
					swordSlash.DisableParticle();
				}
			}
		}
		else {
			swordSlash.EnableSlash();
		}
	}
	
	protected override void ManageRun() {
		if(IsImmobilized() || IsUsingSkill || isDied)
			return;
		
		// Controller mode 0 uses the keyboard and returns before the footstep code. Otherwise the
		// stick moves the unit along radians at RunSpeed per second: an angle of π gives cos −1,
		// moving left and setting sprite scale 1.
		if(BelviriaGameController.instance.controllerMode == BelviriaGameController.KEYBOARD) {
			ManageKeyboardRun();
			return;
		}
		else { 
			if(BelviriaGameController.instance.IsActive()) {
				float beforeX = this.transform.position.x;
				float beforeY = this.transform.position.y;
				float angle = BelviriaGameController.instance.radians;
				float speed = RunSpeed * Time.deltaTime;
				this.transform.Translate(Mathf.Cos(angle) * speed,
					Mathf.Sin(angle) * speed, 0);
				movementXSpeed = this.transform.position.x - beforeX;
				movementYSpeed = this.transform.position.y - beforeY;
				
				if(movementXSpeed <= 0) {
					if(sprite.transform.localScale.x != 1) {
						sprite.transform.localScale = new Vector3(1, 1, 1);
					}
				}
				else {
					if(sprite.transform.localScale.x != -1) {
						sprite.transform.localScale = new Vector3(-1, 1, 1);
					}
				}
			}
		}
		
		// footStepFrame remembers the last frame that played a step, so frames 1 and 5 each sound
		// once per pass.
		if(sprite.CurrentFrame == 1 || sprite.CurrentFrame == 5) {
			if(footStepFrame != sprite.CurrentFrame) {
				footStepFrame = sprite.CurrentFrame;
				audio.PlayOneShot(footStep, 1.0f);
			}
		}
	}
	
	protected override void ManageSkill() {
		// Once the SKILL clip stops playing, the unit moves on to CAST.
		if(sprite.IsPlaying(SKILL) == false) SetState(CAST);
	}
	
	/// <summary>
	/// Clears attack flags before the base call; skillFrame −1 lets ManageCastFinish fire when
	/// executeSkillFrame is reached.
	/// </summary>
	public override void UseSkill(BelviriaSkill skill) {
		if(IsImmobilized() || isDied)
			return;
		
		isAttacking = false;
		isHitting = -1;
		
		base.UseSkill(skill);
		skillFrame = -1;
	}
	
	/// <summary>
	/// Uninterruptible skills keep running. Otherwise the cast bar is hidden, cast progress is
	/// cleared if the cast background is up, and skill state is dropped.
	/// </summary>
	protected override void BreakAnySpell() {
		if(IsUsingSpecialSkill && !canBeInterupted) {
			return;
		}
		if(IsUsingSkill && !canBeInterupted) {
			return;
		}
		
		if(castBar != null) {
			castBar.Disable();
		}
		if(castBG.gameObject.activeSelf) {
			curSkillLevel = 0;
			curSkillMana = 0;
			castElapsed = 0;
		}
		
		curCastSkill = null;
		IsUsingSkill = false;
		curSwordSkillData = null;
		lockSound = false;
	}
	
	protected override void ManageCast() {
		if(IsImmobilized())
			return;
		// Counts up to castDelay and clamps there, so the branch below fires once. sevenSword runs
		// straight away; other skills go to CAST_FINISH and run on executeSkillFrame.
		if(castElapsed < castDelay) {
			castElapsed += Time.deltaTime;
			if(castElapsed >= castDelay) {
				castElapsed = castDelay;
				string id = string.Empty;
				if(curCastSkill != null) {
					id = curCastSkill.id;
				}
				
				if(id != "sevenSword") {
					SetState(CAST_FINISH);
				}
				else {
					ExecuteCurrentSkill();
				}
			}
		}
	}
	
	/// <summary>
	/// Spawns the skill's prefab from gamePool and executes it. sevenSword sets the global and unit
	/// special-skill flags, which keep IsUsingSkill true; any other skill clears IsUsingSkill.
	/// </summary>
	private void ExecuteCurrentSkill() {
		if(curCastSkill != null) {
			BelviriaSkill belviriaSkill = gamePool.Spawn(curCastSkill.rootTransform).gameObject.GetComponent<BelviriaSkill>();
			belviriaSkill.SetIconMode(false);
			belviriaSkill.skillMode = 0;
			
			belviriaSkill.Execute(this, curCastSkill);
			
			if(curCastSkill.id == "sevenSword") {
				BelviriaGamePlay.UsingSpecialSkill = true;
				IsUsingSpecialSkill = true;
			}
			else {
				IsUsingSpecialSkill = false;
			}
		}
		curCastSkill = null;
		if(!IsUsingSpecialSkill) {
			IsUsingSkill = false;
		}
	}
	
	protected override void ManageCastFinish() {
		base.ManageCastFinish();
		// Setting skillFrame to executeSkillFrame makes this fire once per cast.
		if(sprite.CurrentFrame == executeSkillFrame && skillFrame != executeSkillFrame) {
			skillFrame = executeSkillFrame;
			if(!IsUsingSpecialSkill) {
				ExecuteCurrentSkill();
			}
		}
	}
	
	private void ManageKeyboardRun() {
		if(IsUsingSkill || isDied)
			return;
		
		bool startRun = false;
		float beforeX = this.transform.position.x;
		
		// W moves by −RunSpeed·dt on y and S by +; A and D move on x. Both axes can move in the
		// same frame, each at full speed.
		if(BelviriaGameController.instance.keyCode[BelviriaGameController.KEY_W]) {
			startRun = true;
			this.transform.Translate(0f
				, -(RunSpeed * Time.deltaTime), 0f);
		} else if(BelviriaGameController.instance.keyCode[BelviriaGameController.KEY_S]) {
			startRun = true;
			this.transform.Translate(0f
				, RunSpeed * Time.deltaTime, 0f);
		}
		if(BelviriaGameController.instance.keyCode[BelviriaGameController.KEY_A]) {
			startRun = true;
			this.transform.Translate(-(RunSpeed * Time.deltaTime)
				, 0f, 0f);
		} else if(BelviriaGameController.instance.keyCode[BelviriaGameController.KEY_D]) {
			startRun = true;
			this.transform.Translate(RunSpeed * Time.deltaTime
				, 0f, 0f);
		}
		
		if(startRun) {
			// A leftward change gives sprite scale 1; rightward or purely vertical movement gives
			// −1.
			if(this.transform.position.x - beforeX < 0) {
				if(sprite.transform.localScale.x != 1) {
					sprite.transform.localScale = Vector3.one;
				}
			}
			else {
				if(sprite.transform.localScale.x != -1) {
					sprite.transform.localScale = new Vector3(-1, 1, 1);
				}
			}
		}
	}
	
	
	//==================================================================================================//
	//==============================Update and HandleInput==============================================//
	//==================================================================================================//
	protected override void Update() {
		// Regeneration runs before the DEACTIVATE check and stops while dead or paused.
		if(BelviriaGamePlay.gamePaused) {
			return;
		}
		if(isDied) {
			if(BelviriaSkillEffect.core.IsBlindShowing) {
				BelviriaSkillEffect.core.HideBlind();
			}
		}
		else {//health regeneration
			if(hpRegenElapsed < hpRegenDelay) {
				hpRegenElapsed += Time.deltaTime;
				if(hpRegenElapsed >= hpRegenDelay) {
					hpRegenElapsed = 0;
					int HP = attributes[BelviriaAttribute.HP].GetModifiedValue();
					curHP += (int)(HP * hpPercentage);
					if(curHP > HP) {
						curHP = HP;
					}
				}
			}
			if(mpRegenElapsed < mpRegenDelay) {
				mpRegenElapsed += Time.deltaTime;
				if(mpRegenElapsed >= mpRegenDelay) {
					mpRegenElapsed = 0;
					int MP = attributes[BelviriaAttribute.MP].GetModifiedValue();
					curMana += (int)(MP * mpPercentage);
					if(curMana > MP) {
						curMana = MP;
					}
					BelviriaGamePlay.instance.gameController.CheckSkillUsage();
				}
			}
		}
		
		
		if(GetState() == DEACTIVATE) {
			return;
		}
		
		// The skill callback runs before base.Update in each frame.
		if(swordSkillFunction != null && IsUsingSkill) {
			swordSkillFunction();	
		}
		
		if(!BelviriaUserData.core.swordParticle || isDied) {
			swordSlash.DisableParticle();
		}
		
		base.Update();
		
		if(IsImmobilized() || isDied)
			return;
		
		attackElapsed += Time.deltaTime * 1000f;
		// Idle and run are chosen only from whether the controller is active.
		if(curState == IDLE || curState == RUN) {
			if(BelviriaGameController.instance == null) {
				return;
			}
			if(BelviriaGameController.instance.IsActive()) {
				SetState(RUN);
			}
			else {
				SetState(IDLE);
			}
		}
	}
}
