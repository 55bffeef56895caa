/*
 * Drives a large boss with three combos keyed to sprite frames: a ground strike, a mega strike
 * that stuns, and an ultimate that spawns the seismicStrain skill prefab loaded from Resources.
 * RandomAttack rolls the combo each time the boss starts moving. PrepareAttack routes combo 1 to
 * the base attack and combos 2 and 3 to CastSkill. ManageAttack deals damage over frame windows of
 * the normal attack, while ManageSkill does so for the skill swings. In both, the hittingGround
 * flag limits the camera shake and impact sound to once per swing; the flag is cleared on state
 * changes, on skill start and on moving.
 */
using UnityEngine;
using N_Skills;

public class BelviriaDesertGolem : BelviriaEnemy {

	public AudioClip beforeAttackSound1;
	public AudioClip beforeAttackSound2;
	public AudioClip beginSound;
	public AudioClip dieSound;
	public AudioClip hitGround;

    private bool hittingGround;
	
	/// <summary>
	/// Prefab component loaded on spawn; SeismicStrain spawns pooled copies of it.
	/// </summary>
	private BelviriaSkill earthSkill;
	
	/// <summary>
	/// Most recently spawned skill instance; cleared on death.
	/// </summary>
	private BelviriaSkill executedSkill;

    // Use this for initialization
    protected override void Start() {
		
		base.Start();
		
		audio = GetComponent<AudioSource>();
		
    }

    protected override void OnSpawned() {
		// Assigned before base.OnSpawned runs, so any read of it during base spawning sees 1.5.
		shadowScale = 1.5f;
        base.OnSpawned();

		SetSkillAttribute(1, 0, -2.3f, 4.2f, 100, 300, 15, .5f, 3, 2);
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

        // Integer multiplies, so nothing is truncated: 10 becomes 20, 30 and 20.
        attackPowers[1] *= 2;
        attackPowers[2] *= 3;
        attackPowers[3] *= 2;

        maxHP *= 8;

        Exp *= 5;

        normal = sprite.Sprite.color;

        InitDifficulty();
		
		InitEarthSkill();
    }
	
	private void InitEarthSkill(){
		// The prefab must exist under a Resources folder at "Skill/" followed by the enum's exact
		// name.
		GameObject skill = Resources.Load("Skill/" + Skill.seismicStrain.ToString()) as GameObject;
		earthSkill = skill.GetComponent<BelviriaSkill>();
	}

    public override void PlayStartSound() {
		audio.PlayOneShot(beginSound, 2f);
    }

    public override void SetState(string newState) {
        base.SetState(newState);
        hittingGround = false;
    }

    protected override void ManageAttack() {

        // The base ManageAttack is not called, so every hit for the normal attack is handled here.
        if (attackCombo == 1) {
            if (isHitting != sprite.CurrentFrame) {
                // Frames 8 to 10 each deal damage once, tracked by isHitting. Only frame 9 also
                // shakes the camera and plays hitGround, and hittingGround keeps that to once
                // until the next reset.
                if (sprite.CurrentFrame >= 8 && sprite.CurrentFrame <= 10) {
                    isHitting = sprite.CurrentFrame;
                    if (sprite.CurrentFrame == 9) {
                        if(hittingGround == false) {
							BelviriaGamePlay.instance.ShakeCamera();
							hittingGround = true;
							audio.PlayOneShot(hitGround);
						}
                    }
                    AttackPlayer(5, -1);
                }
            }
        } else if (attackCombo == 2) {
            if (isHitting != sprite.CurrentFrame) {
                // Same pattern moved to frames 11 to 13, with the impact on frame 12; ManageSkill
                // repeats this window for the mega skill.
                if (sprite.CurrentFrame >= 11 && sprite.CurrentFrame <= 13) {
                    isHitting = sprite.CurrentFrame;
                    if (sprite.CurrentFrame == 12) {
                        if(hittingGround == false) {
							BelviriaGamePlay.instance.ShakeCamera();
							hittingGround = true;
							audio.PlayOneShot(hitGround);
						}
                    }
                    AttackPlayer(5, -1);
                }
            }
        } else if(attackCombo == 3) {
			if (isHitting != sprite.CurrentFrame) {
                // The ultimate's window, frames 7 to 10, only deals damage, with no shake or
                // sound.
                if (sprite.CurrentFrame >= 7 && sprite.CurrentFrame <= 10) {
                    isHitting = sprite.CurrentFrame;
                    AttackPlayer(5, -1);
                }
            }
		}
    }

    protected override void AdditionalAttackEffect() {
        base.AdditionalAttackEffect();

        if (attackCombo == 2) {
            // Only mega-strike hits stun the target.
            InflictStun(targetUnit, 3);
        }
    }

    protected void MegaAttack() {
        attackCombo = 2;
        CastSkill(10 - 1); //Frame index start from 0
    }

    protected void UltimateAttack() {
        attackCombo = 3;
        CastSkill(6 - 1);//Frame index start from 0
    }

    protected override void ExecuteSkill() {
        base.ExecuteSkill();
        // Cleared on skill start so that this cast's impact frame can shake the camera and play
        // the sound again.
        hittingGround = false;

        string addName = string.Empty;
        if (attackCombo == 3) {
            // The ultimate plays the clip named SKILL followed by "2"; the mega strike plays SKILL
            // unchanged.
            addName = "2";
        }

        sprite.Play(SKILL + addName);

        float diff = playerUnit.transform.position.x - transform.position.x;

        if (diff >= 0)
            sprite.transform.localScale = new Vector3(-1f, 1f, 1f);
        else
            sprite.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    protected override void ManageSkill() {
        base.ManageSkill();

        // The else branch serves the ultimate, because this class casts skills only as combo 2 or
        // 3.
        if (attackCombo == 2) {
            if (isHitting != sprite.CurrentFrame) {
                if (sprite.CurrentFrame >= 11 && sprite.CurrentFrame <= 13) {
                    isHitting = sprite.CurrentFrame;
                    if (sprite.CurrentFrame == 12) {
                        if(hittingGround == false) {
							BelviriaGamePlay.instance.ShakeCamera();
							hittingGround = true;
							audio.PlayOneShot(hitGround);
						}
                    }
                    AttackPlayer(5, -1);
                }
            }
        } else {
        if(isHitting != sprite.CurrentFrame) {
            // On frame 8 the ultimate shakes the camera, plays hitGround and spawns SeismicStrain
            // once per cast. This branch calls AttackPlayer nowhere.
            if(sprite.CurrentFrame == 8) {
                isHitting = sprite.CurrentFrame;
                if(hittingGround == false) {
					BelviriaGamePlay.instance.ShakeCamera();
					hittingGround = true;
					audio.PlayOneShot(hitGround);
					
					SeismicStrain();
				}
            }
        }
		}
    }
	
	private void SeismicStrain(){		
		// If the prefab is missing, an error is logged and the skill is skipped.
		if(earthSkill == null){
			Debug.LogError("Earth Skill Data is Missing !!");
			return;
		}		
		
		executedSkill = gamePool.Spawn(earthSkill.transform).gameObject.GetComponent<BelviriaSkill>();
		
		executedSkill.SetIconMode(false);
		executedSkill.skillData = BelviriaSkill.GetSkillData(Skill.seismicStrain.ToString());
		// Level 2 and mode 1 are set before Execute, which gets this boss as the caster.
		executedSkill.Level = 2;
		executedSkill.skillMode = 1;
		executedSkill.Execute(this, executedSkill);
	}
	
	/// <summary>
	/// The empty override suppresses the base attack animation for every combo.
	/// </summary>
	protected override void AnimateAttack (float dist)
	{
		
	}

    protected override void StartMoving() {
        base.StartMoving();

        // Moving clears the flag so the next swing can shake the camera again.
        hittingGround = false;
        RandomAttack();
    }

    protected override void RandomAttack() {
        base.RandomAttack();

        // From 0 to 99: below 20 is mega (20%), 20 to 54 is ultimate (35%), and the rest is the
        // ground strike (45%).
        int rand = Random.Range(0, 100);
        if (rand < 20) {
            attackCombo = 2;
        } else if(rand < 55) {			
			attackCombo = 3;
		} else {
            attackCombo = 1;
        }
    }

    public override void Attack() {
        base.Attack();
    }

    protected override void PrepareAttack() {
        if (IsUsingSkill)
            return;

        // During cooldown, any rolled skill falls back to combo 1 and the base attack.
        if (attackCombo == 1 || IsCoolDown) {
            attackCombo = 1;
            base.PrepareAttack();
        } else if (attackCombo == 2) {
            //Use MegaSkill
            MegaAttack();
        } else {
			//Use UltimateSkill
			UltimateAttack();
        }
    }
	
	public override void Died ()
	{
		base.Died ();
		
		executedSkill = null;
		earthSkill = null;
		// Clearing both references first removes this object's hold on the loaded prefab before
		// the unload runs.
		Resources.UnloadUnusedAssets();
	}
}
