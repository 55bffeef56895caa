/*
 * Drives a boss that either uses the base melee attack or casts a skill that fires one bullet
 * toward the player. StartMoving picks combo 1 or 2 at random. PrepareAttack turns combo 2 into
 * StartShoot unless the boss is cooling down, and ExecuteSkill turns the sprite toward the player
 * and calls Shoot.
 */
using UnityEngine;

public class BelviriaCactusBoss : BelviriaEnemy {
    public BelviriaBullet bullet;

    public AudioClip shootSfx;

    // Use this for initialization
    protected override void Start() {

		base.Start();

		audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    protected override void Update() {
        base.Update();
    }

    protected override void OnSpawned() {
        // Assigned before base.OnSpawned runs, so any read of it during base spawning sees 0.8.
        shadowScale = 0.8f;
        base.OnSpawned();

        SetSkillAttribute(1, 1, -2.3f, 4.2f, 100, 300, 15, .5f, 3, 1);

        unitMode = BOSS;
        randomMinDelay = 2000;
        randomMaxDelay = 3000;

        RunSpeed = 4;
        attackChance = 85;
        reachTargetAndAttackChance = 90;

        // Only slots 1 and 2 are set; slot 3 keeps the value left by the base spawn code.
        startAttackRange[1] = 5;
        startAttackRange[2] = 16;

        attackRange[1] = 3;
        attackRange[2] = 3f;
        attackRange[3] = 3;

        attackPowers[1] = (int)(attackPowers[1] * 1.3f);
        attackPowers[2] = (int)(attackPowers[2] * 0.7f);
        // Slot 3 doubles, e.g. 10 becomes 20; slot 2 is the power the bullet in Shoot uses.
        attackPowers[3] = (int)(attackPowers[3] * 2f);
		
        maxHP *= 8;

        Exp *= 5;

        InitDifficulty();
    }

    protected override void StartMoving() {
        base.StartMoving();
        // The int overload of Random.Range excludes the maximum, so only 1 or 2 can come out.
        attackCombo = Random.Range(1, 3);
    }

    protected void Shoot() {
        BelviriaBullet tempBullet = gamePool.Spawn(bullet.transform).GetComponent<BelviriaBullet>();
        tempBullet.transform.localScale = transform.localScale;

        //Shooting from the front of unit
        Vector3 pos = colTarget.transform.position;
        pos.z = -9;
        tempBullet.transform.position = pos;
        // The first argument follows the negated x scale: scale 1 gives -40.
        tempBullet.InitBullet(transform.localScale.x * -40, 2, attackPowers[2], this, targetUnit);

        audio.PlayOneShot(shootSfx);
    }

    protected void StartShoot() {
        attackCombo = 2;
        CastSkill(SHOOT_PROJECTILE);
    }

    protected override void ExecuteSkill() {
        base.ExecuteSkill();

        sprite.Play(SKILL);

        float diff = playerUnit.transform.position.x - transform.position.x;

        if (diff >= 0)
            sprite.transform.localScale = new Vector3(-1f, 1f, 1f);
        else
            sprite.transform.localScale = new Vector3(1f, 1f, 1f);

        // Every skill cast by this boss ends in a shot.
        Shoot();
    }

    protected override void PrepareAttack() {
        if (IsUsingSkill)
            return;

        // During cooldown, a rolled shot falls back to combo 1 and melee.
        if (attackCombo == 1 || IsCoolDown) {
            attackCombo = 1;
            base.PrepareAttack();
        } else {
            StartShoot();
        }
    }

    protected override bool FrameAttack() {
        return sprite.CurrentFrame == 1;
    }
}
