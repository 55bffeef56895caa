/*
 * Drives a boss with a melee attack, a projectile skill, and a burrow skill that hides it, waits,
 * then reappears on the target's position. RandomAttack picks the combo each time the boss starts
 * moving, and PrepareAttack sends combo 2 to StartShoot and combo 3 to StartHide, with cooldown
 * forcing the base attack. For the burrow, ExecuteSkill calls Hide, and AnimationComplete sets
 * isHiding when the "hide" clip ends. ManageSkill then counts hideDelay seconds and calls Show.
 * The end of the "show" clip sets executeSkill, returns to idle and restores the shadow.
 * hitProtection stays on from Hide until Show.
 */
using UnityEngine;

public class BelviriaKalajengkingBoss : BelviriaEnemy {
    public BelviriaBullet bullet;
    public AudioClip shootSfx;

    private float showDistance = 4;
    /// <summary>
    /// Seconds the boss stays hidden, counted from the end of the hide clip.
    /// </summary>
    private float hideDelay = 3;
    private bool isHiding;
    /// <summary>
    /// Set by Show and cleared when the show clip ends; while set, ManageSkill deals damage on
    /// frames 2 and 3.
    /// </summary>
    private bool startHideAttack;
    private float hideElapsed;

    // Use this for initialization
    protected override void Start() {
		
		base.Start();
		
		audio = GetComponent<AudioSource>();
    }

    protected override void OnSpawned() {
        base.OnSpawned();

        SetSkillAttribute(1, 1, -2.3f, 4.2f, 100, 300, 15, .5f, 3, 1);
        unitMode = BOSS;
        randomMinDelay = 2000;
        randomMaxDelay = 3000;

        RunSpeed = 4;
        attackChance = 85;
        reachTargetAndAttackChance = 90;

        startAttackRange[1] = 5;
        startAttackRange[2] = 10;
        startAttackRange[3] = 10;

        attackRange[1] = 5.1f;
        attackRange[2] = 3;
        attackRange[3] = 2;

        attackPowers[1] = (int)(attackPowers[1] * 2f);
        attackPowers[2] = (int)(attackPowers[2] * 1f);
        attackPowers[3] = (int)(attackPowers[3] * 2f);

        maxHP *= 8;

        Exp *= 5;
		
		normal = sprite.Sprite.color;
		// Forces the stored color to full opacity whatever the sprite's alpha is at spawn.
		normal.a = 1f;
		
        InitDifficulty();
    }

    protected override void StartMoving() {
        base.StartMoving();
        RandomAttack();
    }

    protected override void RandomAttack() {
        base.RandomAttack();

        int rand = Random.Range(0, 100);
        // From 0 to 99: below 30 is the shot (30%), 30 to 49 is the burrow (20%), and the rest is
        // melee (50%).
        if (rand < 30) {
            attackCombo = 2;
        } else if(rand < 50){
			attackCombo = 3;
		} else {
            attackCombo = 1;
        }
    }

    /// <summary>
    /// The empty override suppresses the base attack animation for every combo.
    /// </summary>
    protected override void AnimateAttack(float dist) {

    }

    protected override void AnimationComplete(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
        base.AnimationComplete(animator, clip);

        // Branches on clip names, so the animation library needs clips named exactly "hide" and
        // "show".
        if (animator.CurrentClip.name == "hide") {
            // The hide timer starts only once the hide clip has finished, not when Hide is called.
            isHiding = true;
        } else if (animator.CurrentClip.name == "show") {
            // The skill is marked done only after the reappearance clip completes.
            executeSkill = true;
            startHideAttack = false;
            sprite.Play(IDLE);
			if(shadowGO != null) shadowGO.SetActive(true);
        }
    }

    protected void Hide() {
        hideElapsed = 0;
        startHideAttack = false;
        sprite.Play("hide");
		if(shadowGO != null) shadowGO.SetActive(false);
		// The boss is protected while burrowed; Show clears this.
		hitProtection = true;
    }

    protected override void ManageSkill() {
        base.ManageSkill();

        if (isHiding) {
            // Show runs on the first frame the elapsed time exceeds 3 seconds. Because Show clears
            // isHiding, counting stops after that.
            if (hideElapsed < hideDelay) {
                hideElapsed += Time.deltaTime;

                if (hideElapsed > hideDelay) {
                    Show();
                }
            }
        }

        if (startHideAttack) {
            // Nothing here tracks which frame already hit, so AttackPlayer is called on every
            // ManageSkill call while frame 2 or 3 is current.
            if (sprite.CurrentFrame == 2 || sprite.CurrentFrame == 3) {
                AttackPlayer(1.2f, -1);
            }
        }
    }

    protected void Show() {
        isHiding = false;
        // Teleports onto the target, so targetUnit must be set when the hide time runs out.
        transform.position = targetUnit.transform.position;
        sprite.Play("show");
        startHideAttack = true;
		
		BelviriaResource.instance.PlayExplosionSound();
		BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_earthHit, null, transform.position.x, transform.position.y, false, 0f, 0f, null, 0f, false, null, false, 1f, 1f, 0.4f * 30);
		BelviriaGamePlay.instance.ShakeCamera();
		hitProtection = false;
    }

    protected void Shoot() {
        BelviriaBullet tempBullet = gamePool.Spawn(bullet.transform).GetComponent<BelviriaBullet>();
        tempBullet.transform.localScale = transform.localScale;

        //Shooting from the front of unit
        Vector3 pos = colTarget.transform.position;
        pos.z = -9;
        tempBullet.transform.position = pos;
        // The first argument follows the negated x scale: scale 1 gives -30.
        tempBullet.InitBullet(transform.localScale.x * -30, 2, attackPowers[2], this, targetUnit);

        audio.PlayOneShot(shootSfx);
    }

    protected void StartHide() {
        attackCombo = 3;
        CastSkill(12);
    }

    protected void StartShoot() {
        attackCombo = 2;
        CastSkill(SHOOT_PROJECTILE);
    }

    protected override void ExecuteSkill() {
        base.ExecuteSkill();

        // Only the shot turns toward the player; the burrow keeps the current facing.
        if (attackCombo == 2) {
            sprite.Play(SKILL);

            float diff = playerUnit.transform.position.x - transform.position.x;

            if (diff >= 0)
                sprite.transform.localScale = new Vector3(-1f, 1f, 1f);
            else
                sprite.transform.localScale = new Vector3(1f, 1f, 1f);

            Shoot();
        } else if (attackCombo == 3) {
            Hide();
        }
    }

    protected override void PrepareAttack() {
        if (IsUsingSkill)
            return;

        // During cooldown, any rolled skill falls back to combo 1 and melee.
        if (attackCombo == 1 || IsCoolDown) {
            attackCombo = 1;
            base.PrepareAttack();
        } else if(attackCombo == 2){
            StartShoot();
        } else {
			StartHide();
		}
    }

    protected override bool FrameAttack() {
        return sprite.CurrentFrame == 2 || sprite.CurrentFrame == 3;
    }
}
