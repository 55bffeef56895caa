/*
 * Drives a boss that switches between a close melee attack and a dash skill that slides it a fixed
 * distance and stuns the target on a dash hit. StartMoving picks combo 1 or 2. PrepareAttack turns
 * combo 2 into StartDash unless the boss is cooling down. ExecuteSkill faces the player and fixes
 * the dash's start and end X, and ManageSkill moves the boss between them each frame while
 * attacking. AdditionalAttackEffect applies the stun when the current combo is the dash.
 */
using UnityEngine;

public class BelviriaKelinciBoss : BelviriaEnemy {

	public AudioClip beforeAttackSound1;
	public AudioClip beforeAttackSound2;
	public AudioClip beginSound;
	public AudioClip dieSound;
	public AudioClip hitGround;

    private bool hittingGround;
	
	private float startXDash;
	private float targetXDash;
	
    // Use this for initialization
    protected override void Start() {
		
		base.Start();
		
		audio = GetComponent<AudioSource>();
    }

    protected override void OnSpawned() {
		// Both shadow values are set before base.OnSpawned runs, so any read of them during base
		// spawning sees these values.
		shadowYOffset = -0.1f;
		shadowScale = 1f;
        base.OnSpawned();

        SetSkillAttribute(1, 0, -2.3f, 4.2f, 100, 300, 15, .5f, 3, 2);

        unitMode = BOSS;
        randomMinDelay = 2000;
        randomMaxDelay = 3000;

        RunSpeed = 4;
        attackChance = 85;
        reachTargetAndAttackChance = 85;

        // Only slots 1 and 2 are set; slot 3 keeps the value left by the base spawn code.
        startAttackRange[1] = 5;
        startAttackRange[2] = 10;

        attackRange[1] = 3;
        attackRange[2] = 3;
        attackRange[3] = 3;

        // The (int) cast truncates, e.g. a base power of 7 becomes 8.4, then 8.
        attackPowers[1] = (int)(attackPowers[1] * 1.2f);
        attackPowers[2] = (int)(attackPowers[2] * 1.2f);
        attackPowers[3] = (int)(attackPowers[3] * 1.2f);

        maxHP *= 7;

        Exp *= 5;

        InitDifficulty();

        // The spawn message appears only when the showLogs flag is on.
        if (BelviriaGameData.showLogs) Debug.Log("Spawned Kelinci Boss !!");
    }

    // Update is called once per frame
    protected override void Update() {
        base.Update();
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
        // AttackPlayer at most once per pass.
        if (isHitting != sprite.CurrentFrame) {
            if (sprite.CurrentFrame == 0 || sprite.CurrentFrame == 1) {
                isHitting = sprite.CurrentFrame;
                AttackPlayer(1.2f, -1);
            }
        }
    }

    protected void StartDash() {
        // Combo 2 is set before casting so that hits during the dash trigger the stun in
        // AdditionalAttackEffect.
        attackCombo = 2;
        CastSkill(DASH);
    }

    protected override void ExecuteSkill() {
        base.ExecuteSkill();

        sprite.Play(SKILL);

        float diff = playerUnit.transform.position.x - transform.position.x;

        if (diff >= 0)
            sprite.transform.localScale = new Vector3(-1f, 1f, 1f);
        else
            sprite.transform.localScale = new Vector3(1f, 1f, 1f);


        // The end point uses the unit's own transform scale. For example, x 4, scale -1 and
        // skillRange 6 give an end X of 4 + 6 = 10.
        targetXDash = transform.position.x + (-transform.localScale.x * skillRange);
        startXDash = transform.position.x;
    }

    protected override void ManageSkill() {
        base.ManageSkill();

        if (skillElapsed < skillDuration) {
            // AttackPlayer is called on every step of the dash, not on chosen frames.
            AttackPlayer(1.2f, -1);
            skillElapsed += Time.deltaTime;

            Vector3 newPos = transform.position;

            // Linear interpolation. With a duration of 0.5 and 0.25 elapsed, the fraction is 0.5,
            // putting the unit at 4 + 0.5 * 6 = 7.
            newPos.x = startXDash + ((targetXDash - startXDash) * (skillElapsed / skillDuration));

            // The last step can push elapsed past the duration, so X is snapped to the end, the
            // skill is marked done and idle resumes.
            if (skillElapsed >= skillDuration) {
                newPos.x = targetXDash;
                executeSkill = true;
                sprite.Play(IDLE);
            }

            transform.position = newPos;
        }
    }

    protected override void StartMoving() {
        base.StartMoving();
        // The int overload of Random.Range excludes the maximum, so only 1 or 2 can come out.
        attackCombo = Random.Range(1, 3);
    }

    protected override void AdditionalAttackEffect() {
        base.AdditionalAttackEffect();

        if (attackCombo == 2) {
            // Only hits made while the dash combo is active stun the target.
            InflictStun(targetUnit, 3);
        }
    }

    public override void Attack() {
        base.Attack();
    }

    protected override void PrepareAttack() {
        if (IsUsingSkill)
            return;

        // During cooldown, a rolled dash falls back to combo 1 and melee.
        if (attackCombo == 1 || IsCoolDown) {
            attackCombo = 1;
            base.PrepareAttack();
        } else {
            StartDash();
        }
    }
}
