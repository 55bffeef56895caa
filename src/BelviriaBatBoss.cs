/*
 * Drives a boss that either uses the base melee attack or a dash skill that slides it
 * horizontally, and releases a short-delayed burst of soul bullets after a dash hit. OnSpawned
 * scales the stats set by the base spawn code. StartMoving rolls a combo, and PrepareAttack turns
 * combo 2 into StartDash unless the boss is cooling down. ExecuteSkill fixes the dash's start and
 * end X, and ManageSkill interpolates between them each frame. When a combo-2 hit lands,
 * AdditionalAttackEffect arms a timer that Update counts down before calling ProduceSoul.
 */
using UnityEngine;

public class BelviriaBatBoss : BelviriaEnemy {

	public AudioClip beforeAttackSound1;
	public AudioClip beforeAttackSound2;
	public AudioClip beginSound;
	public AudioClip dieSound;
	public AudioClip hitGround;

    private bool hittingGround;
	
	private float startXDash;
	private float targetXDash;
	
	public AudioClip hitSound;
	
	public BelviriaSoulAbsorb soul;
	
	private float produceSoulElapsed;
	private bool produceSoul;
	
	/// <summary>
	/// Number of soul bullets per burst; it also indexes the two-entry angle array in ProduceSoul,
	/// so it must stay at most 2.
	/// </summary>
	private int totalSoul = 2;
	
	/// <summary>
	/// Seconds between a dash hit landing and the soul burst; Update counts produceSoulElapsed up
	/// to this value.
	/// </summary>
	private float produceSoulDelay = 0.2f;
	
	public AudioClip produceSoulSFX;

    // Use this for initialization
    protected override void Start() {
		
		base.Start();

		// Cached AudioSource used for every PlayOneShot call in this class.
		audio = GetComponent<AudioSource>();
    }

    protected override void OnSpawned() {
        base.OnSpawned();

		SetSkillAttribute(1, 0, -2.3f, 4.2f, 100, 300, 22, .5f, 3, 1);

        unitMode = BOSS;
        randomMinDelay = 2000;
        randomMaxDelay = 3000;

        RunSpeed = 4;
        attackChance = 85;
        reachTargetAndAttackChance = 95;

        startAttackRange[1] = 8;
        startAttackRange[2] = 17;
        startAttackRange[3] = 10;

        attackRange[1] = 8.2f;
        attackRange[2] = 3f;
        attackRange[3] = 3;

        // Results are truncated to int, e.g. a base power of 10 becomes 20, 22 and 20 for slots 1
        // to 3.
        attackPowers[1] = (int)(attackPowers[1] * 2f);
        attackPowers[2] = (int)(attackPowers[2] * 2.2f);
        attackPowers[3] = (int)(attackPowers[3] * 2f);

        maxHP *= 7;

        Exp *= 5;

        InitDifficulty();

        normal = sprite.Sprite.color;
    }

	protected void ProduceSoul() {
		
		// Without a target there is no aim point, so nothing spawns and no sound plays.
		if(targetUnit == null) return;
		
		// The defaults apply when x scale is below 1; a scale of 1 or more swaps them to 120 and
		// -120. With scale 1 the loop adds 180, giving 300 and 60 degrees; with scale -1 the raw
		// -60 and 60 are used.
		float[] angle = {-60f, 60f};
		
		if(transform.localScale.x >= 1) {
			angle[0] = 120;
			angle[1] = -120;
		}
		
		for(int i = 0; i < totalSoul; i++) {
			BelviriaBullet bullet = gamePool.Spawn(soul.transform).GetComponent<BelviriaBullet>();
			bullet.transform.localScale = transform.localScale;
			
			Vector3 pos = targetUnit.transform.position;
			// Souls appear on the target's position, with z forced to -9 like the other bullets
			// these bosses spawn.
			pos.z = -9;
			
			if(transform.localScale.x > 0)
				bullet.transform.eulerAngles = new Vector3(0, 0, 180 + angle[i]);
			else
				bullet.transform.eulerAngles = new Vector3(0, 0, angle[i]);
			
			bullet.transform.position = pos;
			bullet.InitBullet(15, 5, attackPowers[2], this, targetUnit);
			
			// Replaces the damage set by InitBullet with a random value; the int overload of
			// Random.Range excludes the upper bound, so the result is 1000 to 1799.
			bullet.damage = Random.Range(1000, 1800);
			
		}	
		
		// One sound per burst, not one per bullet.
		audio.PlayOneShot(produceSoulSFX);
	}

    // Update is called once per frame
    protected override void Update() {
        base.Update();
		
		// The timer runs only while produceSoul is set. Clearing the flag before calling
		// ProduceSoul makes each armed trigger fire exactly once.
		if(produceSoul && produceSoulElapsed < produceSoulDelay) {
			produceSoulElapsed += Time.deltaTime;
			if(produceSoulElapsed >= produceSoulDelay) {
				produceSoul = false;
				ProduceSoul();
			}
		}
		
    }

    public override void PlayStartSound() {
		audio.PlayOneShot(beginSound, 2f);
    }

    public override void SetState(string newState) {
        base.SetState(newState);
        hittingGround = false;
    }

    protected override void ManageAttack() {
        base.ManageAttack();

        // isHitting holds the last frame that dealt damage, so frames 0 and 1 each call
        // AttackPlayer at most once per pass instead of on every call while that frame stays
        // current.
        if (isHitting != sprite.CurrentFrame) {
            if (sprite.CurrentFrame == 0 || sprite.CurrentFrame == 1) {
                isHitting = sprite.CurrentFrame;
                AttackPlayer(1.2f, -1);
            }
        }
    }

    protected void StartDash() {
        // Combo 2 is set before casting so that AdditionalAttackEffect treats hits during the dash
        // as dash hits.
        attackCombo = 2;
        CastSkill(DASH);
    }

    protected override void ExecuteSkill() {
        base.ExecuteSkill();
        sprite.Play(SKILL);

        float diff = playerUnit.transform.position.x - transform.position.x;

        // Faces the sprite toward the player; a player to the right (diff >= 0) gives x scale -1.
        if (diff >= 0)
            sprite.transform.localScale = new Vector3(-1f, 1f, 1f);
        else
            sprite.transform.localScale = new Vector3(1f, 1f, 1f);


        // The end point uses the unit's own transform scale. For example, x 2, scale 1 and
        // skillRange 5 give an end X of 2 - 5 = -3.
        targetXDash = transform.position.x + (-transform.localScale.x * skillRange);
        startXDash = transform.position.x;
    }

    protected override void ManageSkill() {
        base.ManageSkill();

        // Once elapsed reaches the duration, this block stops moving the unit.
        if (skillElapsed < skillDuration) {
            AttackPlayer(0, 2);
            skillElapsed += Time.deltaTime;

            Vector3 newPos = transform.position;

            // Linear interpolation. Halfway through the dash (fraction 0.5) the unit sits at 2 +
            // 0.5 * (-3 - 2) = -0.5.
            newPos.x = startXDash + ((targetXDash - startXDash) * (skillElapsed / skillDuration));

            // The last step can push elapsed past the duration, so X is snapped to the end.
            // executeSkill is then set and idle resumes.
            if (skillElapsed >= skillDuration) {
                newPos.x = targetXDash;
                executeSkill = true;
                sprite.Play(IDLE);
            }

            transform.position = newPos;
        }
    }

    protected override void RandomAttack() {
        base.RandomAttack();

        // Values run from 0 to 99: 40% give combo 1 and 60% give the dash.
        int rand = Random.Range(0, 100);
        if (rand < 40) {
            attackCombo = 1;
        } else {
            attackCombo = 2;
        }
    }

    protected override void StartMoving() {
        base.StartMoving();
        RandomAttack();
    }

    protected override void AdditionalAttackEffect() {
        base.AdditionalAttackEffect();

        // Only dash hits play hitSound, through the root controller's AudioSource, and arm the
        // soul burst. Zeroing the elapsed time restarts the delay for a new hit.
        if (attackCombo == 2) {
            if (hitSound != null) {
                BelviriaRootController.instance.GetComponent<AudioSource>().PlayOneShot(hitSound);
            }

			produceSoul = true;
			produceSoulElapsed = 0;
        }
    }

    public override void Attack() {
        base.Attack();
    }

    protected override void PrepareAttack() {
        // No new attack starts while a skill is running.
        if (IsUsingSkill)
            return;

        // During cooldown, a rolled dash falls back to combo 1 and the base attack.
        if (attackCombo == 1 || IsCoolDown) {
            attackCombo = 1;
            base.PrepareAttack();
        } else {
            StartDash();
        }
    }
}
